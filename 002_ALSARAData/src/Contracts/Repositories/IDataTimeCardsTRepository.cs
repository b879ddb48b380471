/*
 * Extends the generic time card repository with filtered, work-order and sync queries, a submitted
 * check and a count. It also adds blank-entry and level-matching calls that take a card and return
 * nothing, plus a filter setter.
 */
using System.Collections.Generic;
using ALSARA.Data.Models;
using ALSARA.ORM;

namespace ALSARA.Data.Contracts.Repositories
{
    public interface IDataTimeCardsTRepository : IRepository<Data_TimeCards_T>
    {
        IEnumerable<Data_TimeCards_T> GetFilteredTimeCards(TimeCardFilters filters);
        bool IsAlreadySubmitted(Data_TimeCards_T tc);
        void NullifyBlankEntries(Data_TimeCards_T tc);
        void FindLevelMatches(Data_TimeCards_T tc);
        int GetCount();
        IEnumerable<Data_TimeCards_T> GetWorkOrderTimeCards(string key, string token);
        IEnumerable<Data_TimeCards_T> GetSyncTimeCards(string key, string token);
        void SetTimeCardFilters(TimeCardFilters filters);
    }
}
