/*
 * Adds to the generic repository a filtered work order detail query that takes the key and token.
 */
using System.Linq;
using ALSARA.Data.Models.Results;
using ALSARA.ORM;

namespace ALSARA.Data.Contracts.Repositories
{
    public interface IWorkOrderDetailsRepository : IRepository<Data_ReqDetail_T>
    {
        IQueryable<Data_ReqDetail_T> GetFilteredResults(string key, string token);
    }
}
