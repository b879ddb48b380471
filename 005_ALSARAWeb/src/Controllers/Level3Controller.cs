/*
 * Serves jobs as Level3 items. There is a full list sorted by code, and a paged search returning
 * LevelItem pairs; both read Uow.Jobs.GetFilteredResults with the caller's key and token.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Http;
using ALSARA.ORM;
using ALSARA.Web.Models;
using ALSARA.Data.Models;
using ALSARA.Data.Contracts;

namespace ALSARA.Web.Controllers
{
    public class Level3Controller : ApiControllerBase
    {
        public Level3Controller(IDMDBUow uow)
        {
            this.Uow = uow;
            this.Init();
        }

        public IEnumerable<Level3> Get(string key, string token)
        {
            // JobID maps to ID, JobCode to Code and Description as is; the sort runs on Code after
            // projection.
            return Uow.Jobs.GetFilteredResults(key, token).Select(c => new Level3() { ID = c.JobID, Code = c.JobCode, Description = c.Description }).OrderBy(x => x.Code);
        }

        [ActionName("search")]
        public IEnumerable<LevelItem> GetSearch(string text, int take, int skip, string key, string token)
        {
            IEnumerable<Data_Job_T> results;

            // Null or empty text returns every job; otherwise JobCode or Description must contain
            // the text. Paging follows projection without sorting, so skip 5 and take 5 return the
            // sixth to tenth items in source order.
            if (String.IsNullOrEmpty(text))
            {
                //get all
                results = Uow.Jobs.GetFilteredResults(key, token);
            }
            else
            {
                //get filtered results
                results = Uow.Jobs.GetFilteredResults(key, token).Where(x => x.JobCode.Contains(text) || x.Description.Contains(text));
            }

            //return transformed
            return results.Select(c => new LevelItem() { Code = c.JobCode, Description = c.Description }).Skip(skip).Take(take);
        }
    }
}
