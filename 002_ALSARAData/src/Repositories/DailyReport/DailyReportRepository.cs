/*
 * Generic Entity Framework repository over one entity set of DMDailyReportContext; it logs each
 * call and takes no key or token. Its methods only change entity states in the context's change
 * tracker. None of them calls SaveChanges, so nothing reaches the database until the caller saves
 * the shared context.
 */
using System;
using ALSARA.Data.Contracts;
using ALSARA.Data.Contracts.Helpers;
using ALSARA.ORM;
using System.Data.Entity;
using System.Linq;
using System.Web.Helpers;

namespace ALSARA.Data.Repositories.DailyReport
{
    public class DailyReportRepository<T> : IDailyReportRepository<T> where T : class
    {
        private readonly Type _type;
        private readonly ILogger _logger;
        private readonly DMDailyReportContext _dbContext;

        #region interface

        public DailyReportRepository(DMDailyReportContext dbContext, ILogger logger)
        {
            _dbContext = dbContext;
            _logger = logger;
            _type = typeof(T);
        }

        public IQueryable<T> GetAll()
        {
            _logger.AddEntry("GetAll", _type);
            // Returns the set itself as a deferred query; filters added by the caller run in the
            // database when the result is enumerated.
            return _dbContext.Set<T>();
        }

        public T GetById(int id)
        {
            // Find looks among tracked entities before querying and yields null when no row has
            // that key.
            return _dbContext.Set<T>().Find(id);
        }


        public void Add(T entity)
        {
            try
            {
                _logger.AddEntry("Add", _type);
                // The whole entity is serialized to JSON and written to the log.
                _logger.AddEntry(Json.Encode(entity));
                var dbEntityEntry = _dbContext.Entry(entity);
                // An entity the context already tracks, in any state, is switched to Added; a
                // detached one starts being tracked as Added through the set.
                if (dbEntityEntry.State != EntityState.Detached)
                {
                    dbEntityEntry.State = EntityState.Added;
                }
                else
                {
                    _dbContext.Set<T>().Add(entity);
                }
            }
            catch (Exception e)
            {
                _logger.AddEntry("Commit Error", e);
                // Callers receive a plain Exception carrying the original message and inner
                // exception.
                throw new Exception(e.Message,e.InnerException);
            }

        }

        public void Update(T entity)
        {
            _logger.AddEntry("Update", _type);
            _logger.AddEntry(Json.Encode(entity));
            var dbEntityEntry = _dbContext.Entry(entity);
            // The entity is attached first so that it is tracked. Setting Modified then marks
            // every property as changed, so the whole row is written on save.
            if (dbEntityEntry.State == EntityState.Detached)
                _dbContext.Set<T>().Attach(entity);
            dbEntityEntry.State = EntityState.Modified;
        }

        public void Delete(T entity)
        {
            _logger.AddEntry("DeleteByEntity", _type);
            var dbEntityEntry = _dbContext.Entry(entity);
            // Any state other than Deleted is switched to Deleted; setting that state on a
            // detached entry also attaches it.
            if (dbEntityEntry.State != EntityState.Deleted)
            {
                dbEntityEntry.State = EntityState.Deleted;
            }
            else
            {
                _dbContext.Set<T>().Attach(entity);
                _dbContext.Set<T>().Remove(entity);
            }
        }

        public void Delete(int id)
        {
            // An id with no matching row leaves the context unchanged.
            var entity = _dbContext.Set<T>().Find(id);
            if (entity != null)
                Delete(entity);
        }

        public int Count()
        {
            // Runs a COUNT query over the whole set.
            return _dbContext.Set<T>().Count();
        }

        #endregion
    }
}
