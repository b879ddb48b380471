/*
 * Serves cost code records over HTTP. The list call and the by-id call both pass the caller's key
 * and token unchanged to the CostCodes repository of the injected unit of work, and return its
 * result as is.
 */
using System.Collections.Generic;
using System.Web;
using System.Web.Mvc;
using ALSARA.ORM;
using ALSARA.Data.Contracts;

namespace ALSARA.Web.Controllers
{
    public class CostCodesController : ApiControllerBase
    {
        public CostCodesController(IDMDBUow uow)
        {
            this.Uow = uow;
            this.Init();
        }

        public IEnumerable<Data_CostCode_T> Get(string key, string token)
        {
            return Uow.CostCodes.GetFilteredResults(key, token);
        }

        public Data_CostCode_T Get(int id, string key, string token)
        {
            return Uow.CostCodes.GetById(id, key, token);
        }
    }
}
