/*
 * Adds an employee count, a filtered query, and material and equipment queries that also return
 * employee rows. Also adds a single lookup by string employee ID.
 */
using System.Linq;
using ALSARA.Data.Models.Results;
using ALSARA.ORM;

namespace ALSARA.Data.Contracts.Repositories
{
    public interface IDataEmployeeTRepository : IRepository<Data_Employee_T>
    {
        int GetEmployeeCount();
        IQueryable<Data_Employee_T> GetFilteredResults(string key, string token);
        IQueryable<Data_Employee_T> GetMaterials(string key, string token);
        IQueryable<Data_Employee_T> GetEquipment(string key, string token);
        Data_Employee_T GetByEmployeeID(string key, string token, string id);
    }
}
