/*
 * Builds equipment lookups from Uow.Employees.GetEquipment. One call returns a full list sorted by
 * EquipmentID, and the other is a paged text search that returns LevelItem code and description
 * pairs.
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
    public class EquipmentController : ApiControllerBase
    {
        public EquipmentController(IDMDBUow uow)
        {
            this.Uow = uow;
            this.Init();
        }

        public IEnumerable<Equipment> Get(string key, string token)
        {
            // Each record's EmployeeID becomes EquipmentID and its FirstName becomes Description;
            // sorting happens after projection, on EquipmentID.
            return Uow.Employees.GetEquipment(key, token).Select(c => new Equipment()
            {
                EquipmentID = c.EmployeeID,
                Description = c.FirstName
             }).OrderBy(x => x.EquipmentID);
        }

        [ActionName("search")]
        public IEnumerable<LevelItem> GetSearch(string text, int take, int skip, string key, string token)
        {
            IEnumerable<Data_Employee_T> results;

            // Null or empty text skips filtering; otherwise a record matches when its EmployeeID
            // or FirstName contains the text. Paging comes after projection with no sort, so skip
            // 20 and take 10 return the 21st to 30th items in source order.
            if (String.IsNullOrEmpty(text))
            {
                //get all
                results = Uow.Employees.GetEquipment(key, token);
            }
            else
            {
                //get filtered result
                results = Uow.Employees.GetEquipment(key, token).Where(x => x.EmployeeID.Contains(text) || x.FirstName.Contains(text));
            }

            //return transformed
            return results.Select(c => new LevelItem() { Code = c.EmployeeID, Description = c.FirstName }).Skip(skip).Take(take);
        }
    }
}
