/*
 * Serves phase records over HTTP. The list call and the by-id call both hand the caller's key and
 * token to the Phases repository of the injected unit of work and return its result unchanged.
 */
using System.Collections.Generic;
using System.Web;
using System.Web.Mvc;
using ALSARA.ORM;
using ALSARA.Data.Contracts;
using ALSARA.Data.Models;

namespace ALSARA.Web.Controllers
{
    public class PhasesController : ApiControllerBase
    {
        public PhasesController(IDMDBUow uow)
        {
            this.Uow = uow;
            this.Init();
        }

        public IEnumerable<Data_Phase_T> Get(string key, string token)
        {
            return Uow.Phases.GetFilteredResults(key, token);
        }

        public Data_Phase_T Get(int id, string key, string token)
        {
            return Uow.Phases.GetById(id, key, token);
        }
    }
}
