using System;
using System.Linq;
using ALSARA.Data.Contracts.Helpers;
using ALSARA.ORM;

namespace ALSARA.Data.Helpers
{
    /// <summary>
    /// Looks up sign-in tokens and resolves the user, employee and mobile device behind them,
    /// reading the database on each call.
    /// </summary>
    public class SecurityTokenHelpers : ISecurityTokenHelpers
    {
        private readonly ALSARAContext _dbContext;
        /// <summary>
        /// Set while GetTokenDeviceCode looks up the device through the token's employee, so that
        /// the nested call back from GetTokenEmployee returns an empty string. It is cleared after.
        /// </summary>
        private bool _tokenHasNoDeviceCode;

        public SecurityTokenHelpers(ALSARAContext context)
        {
            _dbContext = context;
            _tokenHasNoDeviceCode = false;
        }

        /// <summary>
        /// A token is valid from five minutes before its CreateDate until one hour after it, both
        /// ends included, judged by server local time. A missing token or a null CreateDate is
        /// invalid.
        /// </summary>
        public bool IsValidToken(string token)
        {
            bool result = false;
            Security_Tokens_T stoken = _dbContext.Security_Tokens_T.FirstOrDefault(x => x.Token == token);
            if (stoken != null)
            {
                if (stoken.CreateDate != null)
                {
                    // The five-minute lead allows a CreateDate a little ahead of this server's
                    // clock.
                    if (((DateTime)stoken.CreateDate).AddMinutes(-5) <= DateTime.Now)
                    {
                        if (((DateTime)stoken.CreateDate).AddHours(1) >= DateTime.Now)
                        {
                            result = true;
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Returns -1 when the token is unknown or has no UserID. Callers test for -1, not zero.
        /// </summary>
        public int GetTokenUserID(string token)
        {
            var st = _dbContext.Security_Tokens_T.FirstOrDefault(x => x.Token == token);
            if (st != null)
            {
                if (st.UserID != null)
                {
                    return (int)st.UserID;
                }
            }
            return -1;
        }

        /// <summary>
        /// Returns the token's own device code if it has one. Otherwise it falls back to the device
        /// registered to the token's employee, and returns an empty string when nothing is found.
        /// </summary>
        public string GetTokenDeviceCode(string token)
        {
            if (_tokenHasNoDeviceCode)
            {
                return "";
            }

            var st = _dbContext.Security_Tokens_T.FirstOrDefault(x => x.Token == token);
            if (st != null)
            {
                if (st.DeviceCode != null)
                {
                    return st.DeviceCode;
                }
            }
            // This flag must be set before GetTokenEmployee is called. That method calls back into
            // this one, and the flag makes that nested call return an empty string instead of
            // recursing forever. It is cleared afterwards, so later calls look up again.
            _tokenHasNoDeviceCode = true;

            // If no device code we can get a user and then get the device code from that
            var emp = GetTokenEmployee(token);
            _tokenHasNoDeviceCode = false;
            if (emp != null)
            {
                // If an employee has several devices, whichever row the query returns first is
                // used.
                var de = _dbContext.Data_MobileDevice_T.FirstOrDefault(x => x.EmployeeID == emp.EmployeeID);
                if (de != null)
                {
                    return de.DeviceCode;
                }
            }
            return "";
        }

        /// <summary>
        /// Resolves the employee through the user's settings row first, then through the device
        /// code. Returns null when neither path finds one.
        /// </summary>
        public Data_Employee_T GetTokenEmployee(string token)
        {
            var userId = GetTokenUserID(token);
            if (userId != -1)
            {
                var settings = _dbContext.Settings_Users_T.FirstOrDefault(x => x.UserID == userId);
                if (settings != null)
                {
                    return _dbContext.Data_Employee_T.FirstOrDefault(x => x.EmployeeID == settings.EmployeeID);
                }
            }
            // GetTokenDeviceCode never returns null, so this branch always runs. An empty code is
            // looked up like any other value.
            var deviceCode = GetTokenDeviceCode(token);
            if (deviceCode != null)
            {
                var mobileDevice = _dbContext.Data_MobileDevice_T.FirstOrDefault(x => x.DeviceCode == deviceCode);
                if (mobileDevice != null)
                {
                    return _dbContext.Data_Employee_T.FirstOrDefault(x => x.EmployeeID == mobileDevice.EmployeeID);
                }
            }
            return null;
        }

        /// <summary>
        /// Returns null when no device has the resolved code, including the empty code.
        /// </summary>
        public Data_MobileDevice_T GetTokenDeviceSettings(string token)
        {
            var deviceCode = GetTokenDeviceCode(token);
            return _dbContext.Data_MobileDevice_T.FirstOrDefault(x => x.DeviceCode == deviceCode);
        }

        public string GetPassword(int userId)
        {
            var settings = _dbContext.Settings_Users_T.FirstOrDefault(x => x.UserID == userId);
            if (settings != null)
            {
                return settings.Password;
            }
            return "";
        }

        /// <summary>
        /// For a device, the stored DeviceToken is returned in place of a password. An unknown
        /// device gives an empty string.
        /// </summary>
        public string GetPassword(string deviceCode)
        {
            var md = _dbContext.Data_MobileDevice_T.FirstOrDefault(x => x.DeviceCode == deviceCode);
            if (md != null)
            {
                return md.DeviceToken;
            }
            return "";
        }
    }
}
