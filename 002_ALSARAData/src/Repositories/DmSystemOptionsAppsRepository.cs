using System.Collections.Generic;
using System.Linq;
using ALSARA.Data.Contracts.Repositories;
using ALSARA.ORM;
using ALSARA.Data.Helpers;

namespace ALSARA.Data.Repositories
{
    /// <summary>
    /// Calls to the DMSystem_Options_Apps table.
    /// </summary>
    public class DmSystemOptionsAppsRepository : Repository<DMSystem_Options_Apps>, IDmSystemOptionsAppsRepository
    {
        public DmSystemOptionsAppsRepository(RequirementHelpers requirement)
            : base(requirement)
        {
        }

        /// <summary>
        /// Returns the master settings if they exist, else returns the app options for the token's device.
        /// </summary>
        /// <param name="key"></param>
        /// <param name="token"></param>
        /// <returns></returns>
        public IQueryable<DMSystem_Options_Apps> GetFilteredResults(string key, string token)
        {
            Logger.AddEntry("GetFilteredResults", key, token, Type);
            if (SecurityHelper.Authenticate(key, token))
            {
                string deviceCode = SecurityTokenHelpers.GetTokenDeviceCode(token);
                // A MASTER row takes over for every device, so device-specific rows are ignored
                // while it exists.
                if (GetAll(key, token).Any(x => x.DeviceCode == "MASTER"))
                {
                    deviceCode = "MASTER";
                }

                // May return several rows if more than one shares the chosen device code.
                return
                    GetAll(key, token).Where(x => x.DeviceCode == deviceCode);


            }
            return new List<DMSystem_Options_Apps>().AsQueryable();
        }

        /// <summary>
        /// Returns the app options for the token's device.
        /// </summary>
        /// <param name="key"></param>
        /// <param name="token"></param>
        /// <returns></returns>
        public IEnumerable<DMSystem_Options_Apps> GetFilteredList(string key, string token)
        {
            Logger.AddEntry("GetFilteredList", key, token, Type);
            if (SecurityHelper.Authenticate(key, token))
            {
                string deviceCode = SecurityTokenHelpers.GetTokenDeviceCode(token);

                return
                   GetAll(key, token).Where(x => x.DeviceCode == deviceCode).ToList();
            }
            // Empty, not null, when authentication fails.
            return new List<DMSystem_Options_Apps>().AsEnumerable();
        }
    }
}
