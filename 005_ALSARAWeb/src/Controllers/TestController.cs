/*
 * Offers two checks. "program" returns true without touching the unit of work, while "conn" asks
 * the token repository to create a token.
 */
using System.Web;
using System.Web.Http;
using ALSARA.ORM;
using ALSARA.Web.Models;
using ALSARA.Data.Models;
using ALSARA.Data.Contracts;

namespace ALSARA.Web.Controllers
{
    public class TestController : ApiControllerBase
    {
        public TestController(IDMDBUow uow)
        {
            this.Uow = uow;
            this.Init();
        }

        [ActionName("program")]
        public bool GetProgram()
        {
            return true;
        }

        [ActionName("conn")]
        public bool GetConn()
        {
            // Success means CreateNewToken returned something other than an empty string; any
            // exception it throws is not caught here.
            if (Uow.SecurityTokens.CreateNewToken("test") != "")
            {
                return true;
            }
            else 
            {
                return false;
            }
        }
    }
}
