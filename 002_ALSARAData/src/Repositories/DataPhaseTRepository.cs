/*
 * Lists the phases available to a token's device. An authenticated call passes the device settings
 * from the token to FiltersHelpers.FilterPhases. Otherwise it returns an empty queryable.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ALSARA.Data.Helpers;
using ALSARA.ORM;

namespace ALSARA.Data.Repositories {
	public class DataPhaseTRepository : Repository<Data_Phase_T>, ALSARA.Data.Contracts.Repositories.IDataPhaseTRepository {

		public DataPhaseTRepository(RequirementHelpers requirement)
			: base(requirement) {
		}

		public IQueryable<Data_Phase_T> GetFilteredResults(String key, String token) {
			Logger.AddEntry("GetFilteredResults", key, token, Type);
            if (SecurityHelper.Authenticate(key, token)) {
				var settings = SecurityTokenHelpers.GetTokenDeviceSettings(token);
				return FiltersHelpers.FilterPhases(settings);
			}
            return new List<Data_Phase_T>().AsQueryable();
		}
	}
}
