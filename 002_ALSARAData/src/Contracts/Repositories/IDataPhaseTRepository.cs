/*
 * Adds to the generic repository a filtered phase query that takes the key and token.
 */
using System.Linq;
using ALSARA.Data.Models.Results;
using ALSARA.ORM;

namespace ALSARA.Data.Contracts.Repositories
{
    public interface IDataPhaseTRepository : IRepository<Data_Phase_T>
    {
        IQueryable<Data_Phase_T> GetFilteredResults(string key, string token); 
    }
}
