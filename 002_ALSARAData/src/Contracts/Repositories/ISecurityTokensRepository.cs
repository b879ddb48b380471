/*
 * Declares token creation from a user name, key and token checks, and lookup of the authenticated
 * employee.
 */
using ALSARA.ORM;

namespace ALSARA.Data.Contracts.Repositories
{
    public interface ISecurityTokensRepository
    {
        string CreateNewToken(string userName);
        bool Authenticate(string key, string token); 
        Data_Employee_T AuthenticatedUser(string key, string token);
    }
}
