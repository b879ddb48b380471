/*
 * Exposes cost codes to a caller holding a key and token. The call is logged and authenticated,
 * and the token's device settings then drive FiltersHelpers. A failed check gives an empty
 * queryable rather than null or an exception.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ALSARA.Data.Helpers;
using ALSARA.ORM;

namespace ALSARA.Data.Repositories {
	public class DataCostCodeTRepository : Repository<Data_CostCode_T>, ALSARA.Data.Contracts.Repositories.IDataCostCodeTRepository {

		public DataCostCodeTRepository(RequirementHelpers requirement)
			: base(requirement) {
		}

		public IQueryable<Data_CostCode_T> GetFilteredResults(String key, String token) {
			Logger.AddEntry("GetFilteredResults", key, token, Type);
            if (SecurityHelper.Authenticate(key, token)) {
				var settings = SecurityTokenHelpers.GetTokenDeviceSettings(token);
				return FiltersHelpers.FilterCostCodes(settings);
			}
            // Callers can enumerate this result without a null check.
            return new List<Data_CostCode_T>().AsQueryable();
		}
	}
}
