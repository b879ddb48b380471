/*
 * Serves employee records. The list call returns the repository's filtered results for the key and
 * token, and the single call searches that same set by EmployeeID.
 */
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using ALSARA.ORM;
using ALSARA.Data.Contracts;

namespace ALSARA.Web.Controllers
{
    public class EmployeesController : ApiControllerBase
    {
        public EmployeesController(IDMDBUow uow)
        {
            this.Uow = uow;
            this.Init();
        }

        public IEnumerable<Data_Employee_T> Get(string key, string token)
        {
            return Uow.Employees.GetFilteredResults(key, token);
        }

        public Data_Employee_T Get(string id, string key, string token)
        {
            // The lookup runs over the same filtered set the list call returns, so an id outside
            // that set gives null, just as no match does.
            return Uow.Employees.GetFilteredResults(key, token).FirstOrDefault(x => x.EmployeeID == id);
        }
    }
}
