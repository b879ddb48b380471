/*
 * Returns request detail entities from Uow.WorkOrderDetails without mapping them, either the
 * filtered set for key and token or one row by id.
 */
using System.Collections.Generic;
using System.Net.Http;
using System.Web.Http;
using ALSARA.ORM;
using ALSARA.Data.Contracts;

namespace ALSARA.Web.Controllers
{
    public class WorkOrderDetailsController : ApiControllerBase
    {
        public WorkOrderDetailsController(IDMDBUow uow)
        {
            this.Uow = uow;
            this.Init();
        }

        public IEnumerable<Data_ReqDetail_T> Get(string key, string token)
        {
            return Uow.WorkOrderDetails.GetFilteredResults(key, token);
        }

        /// <summary>
        /// Reached through the route whose id segment must be all digits.
        /// </summary>
        public Data_ReqDetail_T Get(int id, string key, string token)
        {
            return Uow.WorkOrderDetails.GetById(id, key, token);
        }
    }
}
