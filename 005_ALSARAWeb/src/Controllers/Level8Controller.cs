/*
 * Serves Level8 codes from Uow.Level8s. Get returns every row mapped to Level8 and sorted by code.
 * GetSearch filters by text, maps rows to LevelItem and pages the result. Key and token go to the
 * repository unchanged.
 */
using ALSARA.Data.Contracts;
using ALSARA.Data.Models;
using ALSARA.ORM;
using System.Linq;
using System.Web.Http;

namespace ALSARA.Web.Controllers
{
    public class Level8Controller : ApiControllerBase
    {
        public Level8Controller(IDMDBUow uow)
        {
            this.Uow = uow;
            this.Init();

        }

        public System.Collections.Generic.IEnumerable<Level8> Get(string key, string token)
        {
            // Code is taken from the row's Level8 column, and sorting runs on that value.
            return Uow.Level8s.GetAll(key, token).Select(c => new Level8()
            {
                ID = c.ID,
                Code = c.Level8,
                Description = c.Description
            }).OrderBy(x => x.Code);
        }

        [ActionName("search")]
        public System.Collections.Generic.IEnumerable<LevelItem> GetSearch(string text, int take, int skip, string key, string token)
        {
            System.Collections.Generic.IEnumerable<Data_Level8_T> results;

            // Null or empty text skips filtering, so paging covers every row.
            if (string.IsNullOrEmpty(text))
            {
                results = Uow.Level8s.GetAll(key, token);
            }
            else
            {
                // A row matches when either its Level8 code or its description contains the text.
                results = Uow.Level8s.GetAll(key, token).Where(x => x.Level8.Contains(text) || x.Description.Contains(text));
            }
            // No sort comes before Skip and Take, so pages follow the repository's order; skip=0
            // and take=5 give the first five.
            return results.Select(c => new LevelItem() { Code = c.Level8, Description = c.Description })
                .Skip(skip)
                .Take(take);
        }
    }
}
