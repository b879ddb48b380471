/*
 * Serves employees as Level1 items: a list sorted by EmployeeID, a lookup by id, and a paged
 * search that returns LevelItem entries. All three read Uow.Employees.GetFilteredResults with the
 * caller's key and token, and build the display name as last name, comma, first name.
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
    public class Level1Controller : ApiControllerBase
    {
        public Level1Controller(IDMDBUow uow)
        {
            this.Uow = uow;
            this.Init();
        }

        public IEnumerable<Level1> Get(string key, string token)
        {
            // FullName joins LastName, a comma and a space, and FirstName, so LastName "B" with
            // FirstName "A" gives "B, A"; sorting is on EmployeeID after projection.
            return Uow.Employees.GetFilteredResults(key, token).Select(c => new Level1() { 
                EmployeeID = c.EmployeeID, 
                FirstName = c.FirstName, 
                LastName = c.LastName,
                FullName = c.LastName + ", " + c.FirstName,
                IsSupervisor = c.IsSupervisor
            }).OrderBy(x => x.EmployeeID);
        }

        public Level1 Get(string id, string key, string token)
        {
            // The filter runs before projection, so only the matching record is mapped, and no
            // match returns null.
            return Uow.Employees.GetFilteredResults(key, token).Where(x => x.EmployeeID == id).Select(c => new Level1()
            {
                EmployeeID = c.EmployeeID,
                FirstName = c.FirstName,
                LastName = c.LastName,
                FullName = c.LastName + ", " + c.FirstName,
                IsSupervisor = c.IsSupervisor
            }).FirstOrDefault();
        }

        [ActionName("search")]
        public IEnumerable<LevelItem> GetSearch(string text, int take, int skip, string key, string token)
        {
            IEnumerable<Data_Employee_T> results;

            // Text is matched against EmployeeID, LastName and FirstName, and null or empty text
            // returns everything. The page is taken after projection without sorting, so skip 0
            // and take 25 return the first 25 in source order.
            if (String.IsNullOrEmpty(text))
            {
                //get all
                results = Uow.Employees.GetFilteredResults(key, token);
            }
            else
            {
                //get filtered results
                results = Uow.Employees.GetFilteredResults(key, token).Where(x => x.EmployeeID.Contains(text) || x.LastName.Contains(text) || x.FirstName.Contains(text));
            }

            //return transformed
            return results.Select(c => new LevelItem() { Code = c.EmployeeID, Description = c.LastName + ", " + c.FirstName }).Skip(skip).Take(take);
        }
    }
}
