/*
 * Serves divisions from Uow.Divisions, passing key and token through to the repository. Get
 * returns every division mapped to Division and sorted by code. GetSearch filters by text, maps
 * rows to LevelItem and pages the result.
 */
using ALSARA.Data.Contracts;
using ALSARA.Data.Models;
using ALSARA.ORM;
using System.Linq;
using System.Web.Http;

namespace ALSARA.Web.Controllers
{
    public class DivisionController : ApiControllerBase
    {
        public DivisionController(IDMDBUow uow)
        {
            this.Uow = uow;
            this.Init();
        }

        public System.Collections.Generic.IEnumerable<Division> Get(string key, string token)
        {
            // Sorting runs after mapping, on Code, which is copied from DivisionCode.
            return Uow.Divisions.GetAll(key, token).Select(c => new Division()
            {
                ID = c.DivisionID,
                Code = c.DivisionCode,
                Description = c.Description
            }).OrderBy(x => x.Code);
        }

        [ActionName("search")]
        public System.Collections.Generic.IEnumerable<LevelItem> GetSearch(string text, int take, int skip, string key, string token)
        {
            System.Collections.Generic.IEnumerable<Data_Division_T> results;
            
            // Null or empty text means no filter, so paging then runs over all divisions.
            if (string.IsNullOrEmpty(text))
            {
                results = Uow.Divisions.GetAll(key, token);
            }
            else
            {
                // A row matches when either its code or its description contains the text.
                results = Uow.Divisions.GetAll(key, token).Where(x => x.DivisionCode.Contains(text) || x.Description.Contains(text));
            }
            // Skip runs before Take, so skip=20 and take=10 give items 21 to 30 in the
            // repository's order, since no sort is applied here.
            return results.Select(c => new LevelItem() { Code = c.DivisionCode, Description = c.Description })
                .Skip(skip)
                .Take(take);
        }
    }
}
