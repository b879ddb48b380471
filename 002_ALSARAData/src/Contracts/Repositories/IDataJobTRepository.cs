/*
 * Adds to the generic repository a filtered job query that takes the key and token.
 */
using System.Linq;
using ALSARA.Data.Models.Results;
using ALSARA.ORM;

namespace ALSARA.Data.Contracts.Repositories
{
    public interface IDataJobTRepository : IRepository<Data_Job_T>
    {
        IQueryable<Data_Job_T> GetFilteredResults(string key, string token);
    }
}
