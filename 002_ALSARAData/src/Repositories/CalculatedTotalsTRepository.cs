/*
 * Reads calculated totals for a time-card filter window in two passes: a wide date query run in
 * the database, then an exact in-memory check on punch time and employee.
 */
using System.Collections.Generic;
using System.Linq;
using ALSARA.Data.Contracts.Repositories;
using ALSARA.ORM;
using ALSARA.Data.Helpers;
using ALSARA.Data.Models;

namespace ALSARA.Data.Repositories
{
    /// <summary>
    /// Calls to the Calculated_Totals_T table
    /// </summary>
    public class CalculatedTotalsTRepository : Repository<CalculatedTotals_T>, ICalculatedTotalsTRepository
    {
        public CalculatedTotalsTRepository(RequirementHelpers requirement)
            : base(requirement)
        {
        }        

        public IEnumerable<CalculatedTotals_T> GetFilteredCalculatedTotals(TimeCardFilters filters)
        {
            // The database pass widens the window by two days on each side. For example, a period
            // from the 10th to the 17th queries the 8th to the 19th. A row matches if either
            // DateIn or DateOut is on or after begin, and either is on or before end. ToList loads
            // those rows, and then the exact PunchTimestamp bounds and employee list are applied.
            // An empty EmployeeIds list keeps every employee.
            var begin = filters.PeriodBegin.Date.AddDays(-2);
            var end = filters.PeriodEnd.Date.AddDays(2);
            return DbContext.CalculatedTotals_T.Where(x => ((x.DateIn.HasValue && x.DateIn >= begin) || (x.DateOut.HasValue && x.DateOut >= begin)) && ((x.DateIn.HasValue && x.DateIn <= end) || (x.DateOut.HasValue && x.DateOut <= end))).ToList().Where
                (
                    x =>
                    x.PunchTimestamp >= filters.PeriodBegin && x.PunchTimestamp <= filters.PeriodEnd && (filters.EmployeeIds.Contains(x.EmployeeID) || filters.EmployeeIds.Count == 0)
                );
        }
    }
}
