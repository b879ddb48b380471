/*
 * Adds to the generic repository a filtered cost code query that takes the key and token.
 */
using System.Linq;
using ALSARA.Data.Models.Results;
using ALSARA.ORM;

namespace ALSARA.Data.Contracts.Repositories
{
    public interface IDataCostCodeTRepository : IRepository<Data_CostCode_T>
    {
        IQueryable<Data_CostCode_T> GetFilteredResults(string key, string token);
    }
}
