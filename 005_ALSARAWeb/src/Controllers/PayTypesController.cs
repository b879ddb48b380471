/*
 * Lists pay types from Uow.PayTypes.GetAll, mapping each to a PayTypeItem that keeps only PayType
 * and Description.
 */
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using ALSARA.ORM;
using ALSARA.Data.Contracts;
using ALSARA.Data.Models;

namespace ALSARA.Web.Controllers
{
    public class PayTypesController : ApiControllerBase
    {
        public PayTypesController(IDMDBUow uow)
        {
            this.Uow = uow;
            this.Init();
        }

        public IEnumerable<PayTypeItem> Get(string key, string token)
        {
            // No ordering is applied, so items keep repository order.
            return Uow.PayTypes.GetAll(key, token).Select(c => new PayTypeItem() { PayType = c.PayType, Description = c.Description });
        }
    }
}
