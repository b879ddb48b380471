/*
 * Builds material lookups from Uow.Employees.GetMaterials. One call returns a full list sorted by
 * InventoryID, and the other is a paged search that returns LevelItem pairs.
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
    public class MaterialController : ApiControllerBase
    {
        public MaterialController(IDMDBUow uow)
        {
            this.Uow = uow;
            this.Init();
        }

        public IEnumerable<Material> Get(string key, string token)
        {
            // Each record's EmployeeID becomes InventoryID, LastName becomes Description, and
            // HomeDivision carries over; sorting is on InventoryID after projection.
            return Uow.Employees.GetMaterials(key, token).Select(c => new Material()
            {
                InventoryID = c.EmployeeID,
                Description = c.LastName,
                HomeDivision = c.HomeDivision
            }).OrderBy(x => x.InventoryID);
        }

        [ActionName("search")]
        public IEnumerable<LevelItem> GetSearch(string text, int take, int skip, string key, string token)
        {
            IEnumerable<Data_Employee_T> results;

            // Null or empty text skips filtering; otherwise EmployeeID or LastName must contain
            // the text. Paging comes after projection with no sort, so skip 0 and take 10 return
            // the first ten in source order.
            if (String.IsNullOrEmpty(text))
            {
                //get all
                results = Uow.Employees.GetMaterials(key, token);
            }
            else
            {
                //get filtered result
                results = Uow.Employees.GetMaterials(key, token).Where(x => x.EmployeeID.Contains(text) || x.LastName.Contains(text));
            }

            //return transformed
            return results.Select(c => new LevelItem() { Code = c.EmployeeID, Description = c.LastName }).Skip(skip).Take(take);
        }
    }
}
