/*
 * Issues GUID tokens and resolves them back to employees. CreateNewToken stores one token row,
 * bound either to a mobile device when the user name has a DEVICE prefix or to a named user.
 * Authenticate and AuthenticatedUser delegate the check to SecurityHelper.
 */
using System;
using System.Linq;
using ALSARA.Data.Helpers;
using ALSARA.ORM;

namespace ALSARA.Data.Repositories {
	public class SecurityTokensRepository : Repository<Security_Tokens_T>, ALSARA.Data.Contracts.Repositories.ISecurityTokensRepository {

		public SecurityTokensRepository(RequirementHelpers requirement)
			: base(requirement) {
		}

		public String CreateNewToken(String userName) {
			Logger.AddEntry("CreateNewToken");
			String tokenId = Guid.NewGuid().ToString();
			try {
				Security_Tokens_T tokenRecord = new Security_Tokens_T();
				tokenRecord.CreateDate = DateTime.Now;
				tokenRecord.Token = tokenId;
				// ToUpper makes the prefix test case-insensitive. The code is cut from the
				// original string, so "device42" gives "42". An unknown device still saves the
				// token, with a null DeviceCode.
				if (userName.ToUpper().StartsWith("DEVICE")) {
					String deviceCode = userName.Substring("DEVICE".Length);
					var device = DbContext.Set<Data_MobileDevice_T>().FirstOrDefault(x => x.DeviceCode == deviceCode);
					tokenRecord.DeviceCode = device != null ? device.DeviceCode : null;
					// Device tokens carry the fixed UserID -314 instead of a real user id.
					tokenRecord.UserID = -314;
				} else {
					var user = (from x in DbContext.Set<Settings_Users_T>()
								where x.Name == userName
								select x).FirstOrDefault();
					// An unmatched name is still stored, with UserID -1.
					tokenRecord.UserID = user != null ? user.UserID : -1;
				}
				tokenRecord.ModDate = DateTime.Now;
				DbContext.Set<Security_Tokens_T>().Add(tokenRecord);
				DbContext.SaveChanges();
			} catch (Exception ex) {
				// On failure the return value is not a token but HTML paragraphs holding each
				// nested exception message. Callers must tell the two apart.
				tokenId = "<p>" + ex.Message + "</p>";
				while (ex.InnerException != null) {
					ex = ex.InnerException;
					tokenId += "<p>" + ex.Message + "</p>";
				}
			}
			return tokenId;
		}

		public Boolean Authenticate(String key, String token) {
			return SecurityHelper.Authenticate(key, token);
		}

		public Data_Employee_T AuthenticatedUser(String key, String token) {
			Logger.AddEntry("AuthenticatedUser", key, token, typeof(ALSARA.Data.Repositories.SecurityTokensRepository));
			if (Authenticate(key, token)) {
				return SecurityTokenHelpers.GetTokenEmployee(token);
			} else {
				// A rejected key or token yields a blank employee rather than null.
				return new Data_Employee_T();
			}
		}
	}
}
