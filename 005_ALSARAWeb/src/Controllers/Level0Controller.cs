/*
 * Returns every Level0 row from Uow.Level0s, mapped to the API model and sorted by ID.
 */
using ALSARA.Data.Contracts;
using ALSARA.Data.Models;
using ALSARA.ORM;
using System.Linq;

namespace ALSARA.Web.Controllers
{
    public class Level0Controller : ApiControllerBase
    {
        public Level0Controller(IDMDBUow uow)
        {
            this.Uow = uow;
            this.Init();
        }

        public System.Collections.Generic.IEnumerable<Level0> Get(string key, string token)
        {
            // Null LevelID, Number0 and Number1 become 0, so a client sees no difference between a
            // stored 0 and a missing value.
            return Uow.Level0s.GetAll(key, token).Select(c => new Level0()
            {
                ID = c.ID,
                LevelID = c.LevelID ?? 0,
                LevelCode = c.LevelCode,
                Description = c.Description,
                Text0 = c.Text0,
                Text1 = c.Text1,
                Number0 = c.Number0 ?? 0,
                Number1 = c.Number1 ?? 0
            }).OrderBy(x => x.ID);
        }
    }
}
