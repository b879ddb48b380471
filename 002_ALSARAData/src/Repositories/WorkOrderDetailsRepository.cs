/*
 * Gives work order detail rows for the employee tied to the token; failed authentication and a
 * token with no employee both yield an empty queryable, so callers cannot tell them apart.
 */
using System.Collections.Generic;
using System.Linq;
using ALSARA.Data.Contracts.Repositories;
using ALSARA.ORM;
using ALSARA.Data.Helpers;

namespace ALSARA.Data.Repositories
{
    /// <summary>
    /// WorkOrderDetails Repository
    /// </summary>
    public class WorkOrderDetailsRepository : Repository<Data_ReqDetail_T>, IWorkOrderDetailsRepository
    {
        public WorkOrderDetailsRepository(RequirementHelpers requirement)
            : base(requirement)
        {

        }

        public IQueryable<Data_ReqDetail_T> GetFilteredResults(string key, string token)
        {
            // The call is logged before authentication, so failed attempts are recorded too.
            Logger.AddEntry("GetFilteredResults", key, token, Type);
            if (SecurityHelper.Authenticate(key, token))
            {
                var employee = SecurityTokenHelpers.GetTokenEmployee(token);
                if (employee != null)
                {
                    // Which rows belong to the employee is decided by FiltersHelpers, given only
                    // the employee ID.
                    return FiltersHelpers.FilterWorkOrderDetails(employee.EmployeeID);
                }
            }
            return new List<Data_ReqDetail_T>().AsQueryable();
        }
    }
}
