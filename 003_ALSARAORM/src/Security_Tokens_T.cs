using System;

namespace ALSARA.ORM
{
    /// <summary>
    /// A sign-in token, keyed by the token text. UserID is -314 for a device token and -1 for an unknown user.
    /// </summary>
    public class Security_Tokens_T
    {

        public string Token { get; set; }
        public int? UserID { get; set; }
        public string DeviceCode { get; set; }
        public DateTime? CreateDate { get; set; }
        public DateTime ModDate { get; set; }

    }
}
