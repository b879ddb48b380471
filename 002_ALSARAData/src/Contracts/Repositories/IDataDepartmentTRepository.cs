/*
 * Adds to the generic repository a filtered department query that takes the key and token.
 */
using System.Linq;
using ALSARA.Data.Models.Results;
using ALSARA.ORM;

namespace ALSARA.Data.Contracts.Repositories
{
    public interface IDataDepartmentTRepository : IRepository<Data_Department_T>
    {
        IQueryable<Data_Department_T> GetFilteredResults(string key, string token);
    }
}
