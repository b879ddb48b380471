/*
 * Adds two filtered reads of app option rows by key and token: one as an extendable query and one
 * as an enumerable list.
 */
using System.Collections.Generic;
using System.Linq;
using ALSARA.Data.Models.Results;
using ALSARA.ORM;

namespace ALSARA.Data.Contracts.Repositories
{
    public interface IDmSystemOptionsAppsRepository : IRepository<DMSystem_Options_Apps>
    {
        IQueryable<DMSystem_Options_Apps> GetFilteredResults(string key, string token); 
        IEnumerable<DMSystem_Options_Apps> GetFilteredList(string key, string token);
    }
}
