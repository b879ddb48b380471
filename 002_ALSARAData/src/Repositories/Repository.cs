/*
 * Base repository that DataEmployeeTRepository and DataTimeCardsTRepository build on. The
 * constructor copies the context and helper services from one RequirementHelpers bundle into
 * protected properties, which subclasses use directly. Write methods only set Entity Framework
 * entry states and none of them saves, so changes reach the database when the shared context is
 * saved elsewhere. Each method writes its log entry before the authentication check, so refused
 * calls are logged too.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data.Entity;
using System.Data.Entity.Infrastructure;
using System.Linq;
using System.Linq.Expressions;
using System.Web.Helpers;
using ALSARA.Data.Contracts;
using ALSARA.Data.Contracts.Helpers;
using ALSARA.Data.Helpers;
using ALSARA.ORM;

namespace ALSARA.Data.Repositories
{
    /// <summary>
    /// Generic repository over one entity set of ALSARAContext. Each public method checks the key
    /// and token first and returns an empty or default result when the check fails, so callers
    /// cannot tell a refused call from an empty table.
    /// </summary>
    public class Repository<T> : IRepository<T>
        where T : class
    {
        protected Type Type { get; set; }
        protected ILogger Logger { get; set; }
        protected ISecurityHelper SecurityHelper { get; set; }
        protected ISecurityTokenHelpers SecurityTokenHelpers { get; set; }
        protected IFilterHelpers FiltersHelpers { get; set; }
        protected ISettingsHelpers SettingsHelpers { get; set; }
        protected INotificationHelpers NotificationHelpers { get; set; }
        /// <summary>
        /// All repositories built from the same RequirementHelpers share this context and its
        /// pending changes.
        /// </summary>
        protected ALSARAContext DbContext { get; set; }

        public Repository(RequirementHelpers requirements)
        {
            // Only the context is required; the helpers are copied as given, whether null or not.
            if (requirements.ALSARAContext == null)
                throw new ArgumentNullException("requirements");
            DbContext = requirements.ALSARAContext;
            Logger = requirements.Logger;
            SecurityHelper = requirements.SecurityHelper;
            SecurityTokenHelpers = requirements.SecurityTokenHelper;
            FiltersHelpers = requirements.FiltersHelpers;
            SettingsHelpers = requirements.SettingsHelper;
            NotificationHelpers = requirements.NotificationHelpers;
            
            Type = typeof(T);
        }

        public virtual IQueryable<T> GetAll(string key, string token)
        {
            Logger.AddEntry("GetAll", key, token, Type);
            if (!SecurityHelper.Authenticate(key, token))
                return new List<T>().AsQueryable();
            // Returns a deferred query, so callers can add conditions that run in the database, as
            // DataTimeCardsTRepository.Add does when it filters by Job and PunchType.
            IQueryable<T> query = DbContext.Set<T>();
            return query;
        }

        public virtual T GetById(int id, string key, string token)
        {
            Logger.AddEntry("GetById(" + id + ")", Type);
            if (!SecurityHelper.Authenticate(key, token))
                return default(T);
            // Find checks tracked entities first and yields null when no row has that key.
            return DbContext.Set<T>().Find(id);
        }

        public virtual void Add(T entity, string key, string token)
        {
            try
            {
                Logger.AddEntry("Add", Type);
                if (!SecurityHelper.Authenticate(key, token))
                    return;
                var dbEntityEntry = DbContext.Entry<T>(entity);
                // An entity the context already tracks, in any state, is switched to Added; a
                // detached one starts being tracked as Added through the set.
                if (dbEntityEntry.State != EntityState.Detached)
                {
                    dbEntityEntry.State = EntityState.Added;
                }
                else
                {
                    DbContext.Set<T>().Add(entity);
                }
            }
            catch (Exception e)
            {
                Logger.AddEntry("Commit Error",e);
                // Callers receive a plain Exception carrying the original message and inner
                // exception.
                throw new Exception(e.Message,e.InnerException);
            }
        }

        public virtual void Update(T entity, string key, string token)
        {
            Logger.AddEntry("Update", Type);
            // The full entity is written to the log as JSON before the check runs.
            Logger.AddEntry(Json.Encode(entity));
            if (!SecurityHelper.Authenticate(key, token))
                return;
            var dbEntityEntry = DbContext.Entry<T>(entity);
            // The entity is attached first so that it is tracked. Setting Modified then marks
            // every property as changed, so the whole row is written on save.
            if (dbEntityEntry.State == EntityState.Detached)
                DbContext.Set<T>().Attach(entity);
            dbEntityEntry.State = EntityState.Modified;
        }

        public virtual void Delete(T entity, string key, string token)
        {
            Logger.AddEntry("DeleteByEntity", Type);
            if (!SecurityHelper.Authenticate(key, token))
                return;
            var dbEntityEntry = DbContext.Entry<T>(entity);
            // Any state other than Deleted is switched to Deleted; setting that state on a
            // detached entry also attaches it.
            if (dbEntityEntry.State != EntityState.Deleted)
            {
                dbEntityEntry.State = EntityState.Deleted;
            }
            else
            {
                DbContext.Set<T>().Attach(entity);
                DbContext.Set<T>().Remove(entity);
            }
        }

        /// <summary>
        /// Takes no key or token. It marks the row found by Find as Deleted and does nothing for an
        /// unknown id.
        /// </summary>
        public virtual void Delete(int id)
        {
            var entity = DbContext.Set<T>().Find(id);
            if (entity != null)
                DbContext.Entry<T>(entity).State = EntityState.Deleted;
        }

        public IEnumerable<T> List(string key, string token)
        {
            Logger.AddEntry("List", key, token, Type);
            if (!SecurityHelper.Authenticate(key, token))
                return new List<T>();
            // ToList runs the query at once and returns a list, unlike GetAll's deferred query.
            return DbContext.Set<T>().ToList();
        }
    }
}
