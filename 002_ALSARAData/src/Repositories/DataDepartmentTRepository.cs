/*
 * Returns the departments visible to the device behind a token. The key and token are logged and
 * then authenticated. The device settings read from the token pick the rows through
 * FiltersHelpers.FilterDepartments. An unauthenticated call gets an empty in-memory queryable
 * instead of null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ALSARA.Data.Helpers;
using ALSARA.ORM;

namespace ALSARA.Data.Repositories {
	public class DataDepartmentTRepository : Repository<Data_Department_T>, ALSARA.Data.Contracts.Repositories.IDataDepartmentTRepository {

		public DataDepartmentTRepository(RequirementHelpers requirements)
			: base(requirements) {
		}

		public IQueryable<Data_Department_T> GetFilteredResults(String key, String token) {
			Logger.AddEntry("GetFilteredResults", key, token, Type);
            if (SecurityHelper.Authenticate(key, token)) {
				var settings = SecurityTokenHelpers.GetTokenDeviceSettings(token);
				return FiltersHelpers.FilterDepartments(settings);
			}
            return new List<Data_Department_T>().AsQueryable();
		}
	}
}
