/*
 * Returns request header entities from Uow.WorkOrders without mapping them, either the filtered
 * set for key and token or one row by id.
 */
using System.Collections.Generic;
using System.Net.Http;
using System.Web.Http;
using ALSARA.ORM;
using ALSARA.Data.Contracts;

namespace ALSARA.Web.Controllers
{
    public class WorkOrdersController : ApiControllerBase
    {
        public WorkOrdersController(IDMDBUow uow)
        {
            this.Uow = uow;
            this.Init();
        }

        public IEnumerable<Data_ReqHeader_T> Get(string key, string token)
        {
            return Uow.WorkOrders.GetFilteredResults(key, token);
        }

        /// <summary>
        /// Reached through the route whose id segment must be all digits.
        /// </summary>
        public Data_ReqHeader_T Get(int id, string key, string token)
        {
            return Uow.WorkOrders.GetById(id, key, token);
        }
    }
}
