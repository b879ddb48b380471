/*
 * Declares a generic repository for daily reports. Unlike IRepository, its calls take no key or
 * token.
 */
using System.Linq;

namespace ALSARA.Data.Contracts
{
    public interface IDailyReportRepository<T> where T : class
    {
        IQueryable<T> GetAll();
        T GetById(int id);
        void Add(T entity);
        void Update(T entity);
        void Delete(T entity);
        void Delete(int id);
        int Count();
    }
}
