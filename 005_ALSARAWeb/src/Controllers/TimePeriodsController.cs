/*
 * Lists time periods and adds new ones through Uow.TimePeriods, committing after each add.
 */
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Http;
using ALSARA.ORM;
using ALSARA.Data.Contracts;

namespace ALSARA.Web.Controllers
{
    public class TimePeriodsController : ApiControllerBase
    {
        public TimePeriodsController(IDMDBUow uow)
        {
            this.Uow = uow;
            this.Init();
        }

        public IEnumerable<TimeSup_Period_T> Get(string key, string token)
        {
            // The newest StartDate comes first.
            return Uow.TimePeriods.GetAll(key, token).OrderByDescending(x => x.StartDate);
        }

        [ActionName("add")]
        public bool Put(TimeSup_Period_T period, string key, string token)
        {
            // The period is stored as received, with no field changes; Commit saves it, and true
            // is returned whenever no exception is thrown.
            Uow.TimePeriods.Add(period, key, token);
            Uow.Commit();

            return true;
        }
    }
}
