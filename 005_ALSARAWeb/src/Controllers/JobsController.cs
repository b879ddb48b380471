/*
 * Serves job records over HTTP. The list and by-id calls pass the key and token straight to the
 * Jobs repository of the injected unit of work.
 */
using System.Collections.Generic;
using System.Web;
using System.Web.Mvc;
using ALSARA.ORM;
using ALSARA.Data.Contracts;

namespace ALSARA.Web.Controllers
{
    public class JobsController : ApiControllerBase
    {
        public JobsController(IDMDBUow uow)
        {
            this.Uow = uow;
            this.Init();
        }

        public IEnumerable<Data_Job_T> Get(string key, string token)
        {
            return Uow.Jobs.GetFilteredResults(key, token);
        }

        public Data_Job_T Get(int id, string key, string token)
        {
            return Uow.Jobs.GetById(id, key, token);
        }
    }
}
