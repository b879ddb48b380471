/*
 * Employee-set repository whose reads pass through three steps. First the key and token are
 * authenticated. Next the device settings are looked up from the token. Finally those settings go
 * to a FiltersHelpers method that shapes the returned query. When authentication fails, the list
 * methods return an empty queryable and GetByEmployeeID returns a new blank entity, while an
 * authenticated lookup that finds nothing yields null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using ALSARA.Data.Contracts;
using ALSARA.Data.Contracts.Repositories;
using ALSARA.Data.Helpers;
using ALSARA.ORM;
using ALSARA.Data.Models;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.Dynamic;
using System.Data.Entity;

namespace ALSARA.Data.Repositories
{
    public class DataEmployeeTRepository : Repository<Data_Employee_T>,IDataEmployeeTRepository
    {
        public DataEmployeeTRepository(RequirementHelpers requirementHelpers) : base(requirementHelpers)
        {
        }

        public int GetEmployeeCount()
        {
            Logger.AddEntry("GetEmployeeCount");
            // Counts distinct EmployeeID values without any key or token check; for example, rows
            // A, A and B count as 2.
            var query = DbContext.Data_Employee_T.Select(t => t.EmployeeID).Distinct();
            return query.Count();
        }

        public IQueryable<Data_Employee_T> GetFilteredResults(string key, string token)
        {
            Logger.AddEntry("GetFilteredResults", key, token, Type);
            if (SecurityHelper.Authenticate(key, token))
            {
                // The settings come from the token alone and are passed whole to the filter, which
                // decides which employees are visible.
                Data_MobileDevice_T settings = SecurityTokenHelpers.GetTokenDeviceSettings(token);
                return FiltersHelpers.FilterEmployees(settings);
            }
            return new List<Data_Employee_T>().AsQueryable();
        }

        /// <summary>
        /// Follows the same authenticate, settings and filter path as GetFilteredResults, using
        /// FilterMaterials as the filter.
        /// </summary>
        public IQueryable<Data_Employee_T> GetMaterials(string key, string token)
        {
            Logger.AddEntry("GetFilteredResults", key, token, Type);
            if (SecurityHelper.Authenticate(key, token))
            {
                Data_MobileDevice_T settings = SecurityTokenHelpers.GetTokenDeviceSettings(token);
                return FiltersHelpers.FilterMaterials(settings);
            }
            return new List<Data_Employee_T>().AsQueryable();
        }

        /// <summary>
        /// Follows the same authenticate, settings and filter path as GetFilteredResults, using
        /// FilterEquipment as the filter.
        /// </summary>
        public IQueryable<Data_Employee_T> GetEquipment(string key, string token)
        {
            Logger.AddEntry("GetFilteredResults", key, token, Type);
            if (SecurityHelper.Authenticate(key, token))
            {
                Data_MobileDevice_T settings = SecurityTokenHelpers.GetTokenDeviceSettings(token);
                return FiltersHelpers.FilterEquipment(settings);
            }
            return new List<Data_Employee_T>().AsQueryable();
        }

        public Data_Employee_T GetByEmployeeID(string key, string token, string id)
        {
            Logger.AddEntry("GetFilteredResults", key, token, Type);
            if (SecurityHelper.Authenticate(key, token))
            {
                Data_MobileDevice_T settings = SecurityTokenHelpers.GetTokenDeviceSettings(token);
                // Filtering happens before the ID match, so an employee that the device settings
                // exclude is not found even though the row exists.
                return FiltersHelpers.FilterEmployees(settings).FirstOrDefault(x => x.EmployeeID == id);
            }
            // A refused call yields an empty new entity rather than null.
            return new Data_Employee_T();
        }
    }
}
