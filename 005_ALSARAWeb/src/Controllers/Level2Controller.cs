/*
 * Serves departments as Level2 items. There is a full list sorted by code, and a paged search
 * returning LevelItem pairs; both read Uow.Departments.GetFilteredResults with the caller's key
 * and token.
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
    public class Level2Controller : ApiControllerBase
    {
        public Level2Controller(IDMDBUow uow)
        {
            this.Uow = uow;
            this.Init();
        }

        public IEnumerable<Level2> Get(string key, string token)
        {
            // DeptartmentID maps to ID, DepartmentCode to Code and Description as is; the ordering
            // uses Code after projection.
            return Uow.Departments.GetFilteredResults(key, token).Select(c => new Level2() { ID = c.DeptartmentID, Code = c.DepartmentCode, Description = c.Description }).OrderBy(x => x.Code);
        }

        [ActionName("search")]
        public IEnumerable<LevelItem> GetSearch(string text, int take, int skip, string key, string token)
        {
            IEnumerable<Data_Department_T> results;

            // Null or empty text returns every department; otherwise DepartmentCode or Description
            // must contain the text. Skip and take apply after projection with no sort, so skip 10
            // and take 5 give items 11 to 15.
            if (String.IsNullOrEmpty(text))
            {
                //get all
                results = Uow.Departments.GetFilteredResults(key, token);
            }
            else
            {
                //get filtered results
                results = Uow.Departments.GetFilteredResults(key, token).Where(x => x.DepartmentCode.Contains(text) || x.Description.Contains(text));
            }

            //return transformed
            return results.Select(c => new LevelItem() { Code = c.DepartmentCode, Description = c.Description }).Skip(skip).Take(take);
        }
    }
}
