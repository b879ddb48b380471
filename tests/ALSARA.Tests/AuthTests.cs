/*
 * Signs a user in through the in-memory service and checks that a key/token pair verifies only
 * when both halves match, then uses it to fetch the user's employee.
 */
using ALSARA.Data.Models;
using ALSARA.ORM;
using Xunit;

namespace ALSARA.Tests
{
    public class AuthTests
    {
        [Fact]
        public void SignInGivesATokenThatVerifiesOnlyWithTheRightKey()
        {
            using (var api = new Api())
            {
                // Stored before the user so that the user's EmployeeID of E1 has an employee to
                // point to.
                api.Add(new Data_Employee_T { EmployeeID = "E1", FirstName = "Ann", LastName = "Lee", IsSupervisor = true });
                var auth = api.SignIn("ann", "pw1", "E1");
                var token = auth.Split('/')[1];

                Assert.True(api.Get<bool>("api/auth/verify/" + auth));
                Assert.False(api.Get<bool>("api/auth/verify/WRONGKEY/" + token));
                Assert.False(api.Get<bool>("api/auth/verify/" + auth.Split('/')[0] + "/unknown-token"));

                var emp = api.Get<Level1>("api/auth/emp/" + auth);
                Assert.Equal("E1", emp.EmployeeID);
                // The full name comes back as last name, comma, first name.
                Assert.Equal("Lee, Ann", emp.FullName);
                Assert.True(emp.IsSupervisor);
            }
        }

        [Fact]
        public void UnknownUserTokenIsRefused()
        {
            using (var api = new Api())
            {
                // A token is issued even for a name with no stored user, yet the key built from an
                // empty password does not verify it.
                var token = api.Get<string>("api2/auth?user=nobody");
                var security = new ALSARA.Data.Helpers.SecurityHelper(null, null, null);

                Assert.False(api.Get<bool>("api/auth/verify/" + security.Hash_SHA256(token, security.HashPassword("")) + "/" + token));
            }
        }
    }
}
