/*
 * Reads per-device settings for the device named in a token. GetSettings returns the device row
 * itself. GetLevelSettings builds a SettingsItem: every level code flagged "S" for the device
 * switches on the SettingsItem field of that name. The token's employee and the global signature
 * text are then added.
 */
using System;
using System.Linq;
using ALSARA.ORM;
using ALSARA.Data.Helpers;

namespace ALSARA.Data.Repositories {
	public class DataMobileDeviceTRepository : Repository<Data_MobileDevice_T>, ALSARA.Data.Contracts.Repositories.IDataMobileDeviceTRepository {

		public DataMobileDeviceTRepository(RequirementHelpers requirement)
			: base(requirement) {
		}

		public Data_MobileDevice_T GetSettings(String key, String token) {
			Logger.AddEntry("GetSettings");
			if (SecurityHelper.Authenticate(key, token)) {
				String deviceCode = SecurityTokenHelpers.GetTokenDeviceCode(token);
				// A token without a device code skips the lookup and yields null, the same as a
				// failed authentication.
				if (deviceCode != "") {
					return DbContext.Data_MobileDevice_T.FirstOrDefault(x => x.DeviceCode == deviceCode);
				}
			}
			return null;
		}

		public ALSARA.Data.Models.SettingsItem GetLevelSettings(String key, String token) {
			ALSARA.Data.Models.SettingsItem settings = new ALSARA.Data.Models.SettingsItem();
			Logger.AddEntry("GetLevelSettings");
			try {
				if (SecurityHelper.Authenticate(key, token)) {
					String deviceCode = SecurityTokenHelpers.GetTokenDeviceCode(token);
					if (deviceCode != "") {
						// Each LevelCode is treated as the name of a boolean field on
						// SettingsItem.
						var fieldNames = DbContext.Data_MobileLevels_T.Where(x => x.LevelID == "S" && x.DeviceCode == deviceCode).Select(x => x.LevelCode).ToList();
						foreach (var field in fieldNames) {
							try {
								if (String.IsNullOrEmpty(field)) continue;
								// GetField finds only public fields, not properties. A name that
								// matches nothing is skipped silently.
								if (settings.GetType().GetField(field) == null) continue;
								settings.GetType().GetField(field).SetValue(settings, true);
							} catch (Exception ex) {
								Logger.AddEntry("GetLevelSettings", ex);
							}
						}
                        var employee = SecurityTokenHelpers.GetTokenEmployee(token);
                        settings.DefaultEmployeeID = employee.EmployeeID;
                        settings.IsSupervisor = employee.IsSupervisor;
						// First throws when no CustomSigText row exists. The outer catch then
						// returns the settings with levels and employee already filled in.
						settings.SignatureText = DbContext.Data_GlobalOptions_T.First(x => x.KeyField == "CustomSigText").ValueField;
					}
				}
			} catch (Exception ex) {
				Logger.AddEntry("GetLevelSettings", ex);
			}
			return settings;
		}
	}
}
