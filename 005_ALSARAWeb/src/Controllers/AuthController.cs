/*
 * Issues tokens, checks a key and token pair, and returns the employee the pair belongs to, all
 * through Uow.SecurityTokens.
 */
using ALSARA.Data.Contracts;
using ALSARA.Data.Models;
using System.Web.Http;

namespace ALSARA.Web.Controllers
{
    public class AuthController : ApiControllerBase
    {
        public AuthController(IDMDBUow uow)
        {
            this.Uow = uow;
            this.Init();
        }

        public string Get(string user)
        {
            return Uow.SecurityTokens.CreateNewToken(user);
        }

        /// <summary>
        /// Chosen when the route's action segment is verify, for example
        /// api/auth/verify/{key}/{token}; the bool comes straight from Authenticate.
        /// </summary>
        [ActionName("verify")]
        public bool Get(string key, string token)
        {
            return Uow.SecurityTokens.Authenticate(key, token);
        }
        [ActionName("emp")]
        public Level1 GetEmp(string key, string token)
        {
            var result = Uow.SecurityTokens.AuthenticatedUser(key, token);
            // FullName is last name, a comma and a space, then first name; LastName B and
            // FirstName A give "B, A".
            return new Level1
            {
                EmployeeID = result.EmployeeID,
                FirstName = result.FirstName,
                LastName = result.LastName,
                FullName = result.LastName + ", " + result.FirstName,
                IsSupervisor = result.IsSupervisor
            };
        }
    }
}
