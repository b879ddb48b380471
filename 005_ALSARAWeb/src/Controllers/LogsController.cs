/*
 * Read-only API over mobile log entries, with each action passing key and token through to the
 * Logs repository.
 */
using ALSARA.Data.Contracts;
using ALSARA.ORM;
using System.Collections.Generic;
using System.Linq;
using System.Web.Http;

namespace ALSARA.Web.Controllers
{
    public class LogsController : ApiControllerBase
    {
        public LogsController(IDMDBUow uow)
        {
            Uow = uow;
            Init();
        }

        public IEnumerable<Data_MobileLogs_T> Get(string key, string token)
        {
            // Newest first by CreateDate, capped at the 1000 most recent entries.
            return Uow.Logs.GetAll(key, token).OrderByDescending(x => x.CreateDate).Take(1000);
        }

        public Data_MobileLogs_T Get(int id, string key, string token)
        {
            return Uow.Logs.GetById(id, key, token);
        }

        public IEnumerable<Data_MobileLogs_T> Get(int take, int skip, string key, string token)
        {
            // Pages over the same newest-first order; skip 0 and take 50 gives the 50 most recent
            // entries.
            return Uow.Logs.GetAll(key, token).OrderByDescending(x => x.CreateDate).Skip(skip).Take(take);
        }
    }
}
