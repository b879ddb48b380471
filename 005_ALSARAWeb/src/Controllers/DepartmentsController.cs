/*
 * Serves department records over HTTP. The list call and the by-id call both pass the caller's key
 * and token unchanged to the Departments repository of the injected unit of work, and return its
 * result as is.
 */
using System.Collections.Generic;
using System.Web;
using System.Web.Mvc;
using ALSARA.ORM;
using ALSARA.Data.Contracts;

namespace ALSARA.Web.Controllers
{
    public class DepartmentsController : ApiControllerBase
    {
        public DepartmentsController(IDMDBUow uow)
        {
            this.Uow = uow;
            this.Init();
        }

        public IEnumerable<Data_Department_T> Get(string key, string token)
        {
            return Uow.Departments.GetFilteredResults(key, token);
        }

        public Data_Department_T Get(int id, string key, string token)
        {
            return Uow.Departments.GetById(id, key, token);
        }
    }
}
