/*
 * Returns the Labels object that Uow.Labels.GetLabels builds for the caller's key and token, with
 * no further changes.
 */
using System.Web;
using System.Web.Mvc;
using ALSARA.ORM;
using ALSARA.Data.Contracts;
using ALSARA.Data.Models;

namespace ALSARA.Web.Controllers
{
    public class LabelsController : ApiControllerBase
    {
        public LabelsController(IDMDBUow uow)
        {
            this.Uow = uow;
            this.Init();
        }

        public Labels Get(string key, string token)
        {
            return Uow.Labels.GetLabels(key, token);
        }
    }
}
