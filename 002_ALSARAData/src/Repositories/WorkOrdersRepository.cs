/*
 * Gives work order header rows for the employee tied to the token; failed authentication and a
 * token with no employee both produce the same empty queryable.
 */
using System.Collections.Generic;
using System.Linq;
using ALSARA.Data.Contracts.Repositories;
using ALSARA.ORM;
using ALSARA.Data.Helpers;

namespace ALSARA.Data.Repositories
{
    /// <summary>
    /// WorkOrders Repository.
    /// </summary>
    public class WorkOrdersRepository : Repository<Data_ReqHeader_T>, IWorkOrderRepository
    {
        public WorkOrdersRepository(RequirementHelpers requirement)
            : base(requirement)
        {

        }

        public IQueryable<Data_ReqHeader_T> GetFilteredResults(string key, string token)
        {
            // Logged before authentication, so rejected calls are recorded as well.
            Logger.AddEntry("GetFilteredResults", key, token, Type);
            if (SecurityHelper.Authenticate(key, token))
            {
                var employee = SecurityTokenHelpers.GetTokenEmployee(token);
                if (employee != null)
                {
                    // Which headers belong to the employee is decided by FiltersHelpers from the
                    // employee ID.
                    return FiltersHelpers.FilterWorkOrders(employee.EmployeeID);
                }
            }
            return new List<Data_ReqHeader_T>().AsQueryable();
        }
    }
}
