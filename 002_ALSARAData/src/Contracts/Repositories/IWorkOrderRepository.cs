/*
 * Adds to the generic repository a filtered work order header query that takes the key and token.
 */
using System.Linq;
using ALSARA.Data.Models.Results;
using ALSARA.ORM;

namespace ALSARA.Data.Contracts.Repositories
{
    public interface IWorkOrderRepository : IRepository<Data_ReqHeader_T>
    {
        IQueryable<Data_ReqHeader_T> GetFilteredResults(string key, string token);
    }
}
