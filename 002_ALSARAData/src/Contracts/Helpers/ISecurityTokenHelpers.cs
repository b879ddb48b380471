/*
 * Declares lookups from a token string to its validity, user ID, device code, employee and device
 * settings, plus password lookups by user ID or device code.
 */
using ALSARA.ORM;

namespace ALSARA.Data.Contracts.Helpers
{
    public interface ISecurityTokenHelpers
    {
        bool IsValidToken(string token);
        int GetTokenUserID(string token);
        string GetPassword(int userId);
        string GetPassword(string deviceCode);
        string GetTokenDeviceCode(string token);
        Data_Employee_T GetTokenEmployee(string token);
        Data_MobileDevice_T GetTokenDeviceSettings(string token);
    }
}
