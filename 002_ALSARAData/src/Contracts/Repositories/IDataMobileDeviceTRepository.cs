/*
 * Declares device settings lookups by key and token, returning either the device row or a
 * SettingsItem.
 */
using ALSARA.Data.Models;
using ALSARA.Data.Models.Results;
using ALSARA.ORM;

namespace ALSARA.Data.Contracts.Repositories
{
    public interface IDataMobileDeviceTRepository
    {
        Data_MobileDevice_T GetSettings(string key, string token);
        SettingsItem GetLevelSettings(string key, string token);
    }
}
