/*
 * Returns schedule assignments dated no more than three days before the current server-local time.
 */
using ALSARA.Data.Contracts;
using ALSARA.ORM;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.Http;

namespace ALSARA.Web.Controllers
{
    public class ScheduleAssignmentsController : ApiControllerBase
    {
        public ScheduleAssignmentsController(IDMDBUow uow)
        {
            Uow = uow;
            Init();
        }

        // GET api/scheduleassignments
        public IEnumerable<ALSARA.ORM.Data_ScheduleAssignments_T> Get(string key, string token)
        {
            // The cutoff keeps the time of day: called Friday at 10:00, it keeps assignments from
            // Tuesday 10:00 on.
            DateTime threeDaysAgo = DateTime.Now.AddDays(-3);
            return Uow.ScheduleAssignments.GetAll(key, token).Where(x => x.Date >= threeDaysAgo);
        }        
    }
}
