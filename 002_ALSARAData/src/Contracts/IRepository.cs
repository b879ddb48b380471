/*
 * Declares generic table access in which every call except Delete by ID takes a key and token
 * pair. GetAll returns a query that callers can extend, and List returns an enumerable.
 */
using System.Collections.Generic;
using System.Linq;

namespace ALSARA.Data.Contracts
{
    public interface IRepository<T> where T : class
    {
        IQueryable<T> GetAll(string key, string token);
        T GetById(int id, string key, string token);
        void Add(T entity, string key, string token);
        void Update(T entity, string key, string token);
        void Delete(T entity, string key, string token);
        void Delete(int id);
        IEnumerable<T> List(string key, string token);
    }
}
