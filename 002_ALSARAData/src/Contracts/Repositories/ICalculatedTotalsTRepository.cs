/*
 * Adds to the generic repository a calculated-totals lookup narrowed by the same TimeCardFilters
 * model used for time cards.
 */
using System.Collections.Generic;
using ALSARA.Data.Models;
using ALSARA.ORM;

namespace ALSARA.Data.Contracts.Repositories
{
    public interface ICalculatedTotalsTRepository : IRepository<CalculatedTotals_T>
    {
        IEnumerable<CalculatedTotals_T> GetFilteredCalculatedTotals(TimeCardFilters filters);
    }
}
