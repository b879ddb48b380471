/*
 * Serves jobs for an authenticated token. FiltersHelpers narrows them by the settings of the
 * token's device. A rejected key or token yields an empty queryable, so callers never receive null
 * here.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ALSARA.Data.Helpers;
using ALSARA.ORM;

namespace ALSARA.Data.Repositories {
	public class DataJobTRepository : Repository<Data_Job_T>, ALSARA.Data.Contracts.Repositories.IDataJobTRepository {

		public DataJobTRepository(RequirementHelpers requirements)
			: base(requirements) {
		}

		public IQueryable<Data_Job_T> GetFilteredResults(String key, String token) {
			Logger.AddEntry("GetFilteredResults", key, token, Type);
            if (SecurityHelper.Authenticate(key, token)) {
				var settings = SecurityTokenHelpers.GetTokenDeviceSettings(token);
				return FiltersHelpers.FilterJobs(settings);
			}
            return new List<Data_Job_T>().AsQueryable();
		}
	}
}
