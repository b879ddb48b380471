/*
 * Returns the SettingsItem that Uow.UserSettings.GetLevelSettings builds for the caller's key and
 * token, unchanged.
 */
using System.Web;
using System.Web.Mvc;
using ALSARA.ORM;
using ALSARA.Data.Contracts;
using ALSARA.Data.Models;

namespace ALSARA.Web.Controllers
{
    public class SettingsController : ApiControllerBase
    {
        public SettingsController(IDMDBUow uow)
        {
            this.Uow = uow;
            this.Init();
        }

        public SettingsItem Get(string key, string token)
        {
            return Uow.UserSettings.GetLevelSettings(key, token);
        }
    }
}
