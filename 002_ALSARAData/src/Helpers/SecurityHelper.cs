/*
 * Checks request credentials: a caller sends a token and a key, and Authenticate recomputes the
 * expected key from the token and a stored password, then compares the two. The token helper
 * supplies token validity, the user ID, the device code and the stored password. HashPassword
 * turns that password into a hash, which the two-argument Hash_SHA256 then mixes with the token.
 * Encode and Decode are a matching pair that shift characters by a repeating key, and Decode
 * recovers stored user passwords before hashing.
 */
using ALSARA.Data.Contracts.Helpers;
using ALSARA.ORM;
using System;
using System.Security.Cryptography;
using System.Text;
using System.Web;

namespace ALSARA.Data.Helpers
{
    public class SecurityHelper : ISecurityHelper
    {
        private readonly ALSARAContext _dbContext;
        private readonly ISecurityTokenHelpers _securityTokenHelpers;
        private readonly ILogger _logger;

        public SecurityHelper(ALSARAContext dbContext,
            ISecurityTokenHelpers securityTokenHelpers,
            ILogger logger)
        {
            _dbContext = dbContext;
            _securityTokenHelpers = securityTokenHelpers;
            _logger = logger;
        }

        public bool Authenticate(string key, string token)
        {

            // Requests from the IPv6 loopback address on one named machine are accepted without
            // checking the token or key.
            if (HttpContext.Current != null &&
                HttpContext.Current.Request.UserHostAddress != null &&
                HttpContext.Current.Request.UserHostAddress.ToString() == "::1" &&
                 Environment.MachineName.ToUpper() == "DEVHOST.EXAMPLE")
            {
                return true;
            }



            // CHECK IF TOKEN EXISTS //
            if (!_securityTokenHelpers.IsValidToken(token))
            {
                _logger.AddEntry("Authentication Failed. Invalid Token.");
                return false;
            }
            var userId = _securityTokenHelpers.GetTokenUserID(token);
            // A user ID of -1 from GetTokenUserID means the token has no usable user, and
            // authentication fails.
            if (userId == -1)
            {
                _logger.AddEntry("Authentication Failed. Invalid User ID.");
                return false;
            }
            // AUTHENTICATE KEY //
            var password = "";
            string hashPassword = "";
            if (userId == -314) // TIME CLOCK //
            {
                // Time-clock tokens look up their password by device code. Spaces are stripped and
                // the result is hashed without Decode.
                var device = _securityTokenHelpers.GetTokenDeviceCode(token);
                password = _securityTokenHelpers.GetPassword(device);
                if (password == null)
                {
                    return false;
                }
                password = password.Replace(" ", "");
                hashPassword = HashPassword(password);
            }
            else
            {
                // Ordinary users' stored passwords go through Decode before hashing; only an empty
                // stored value is treated as missing here.
                password = _securityTokenHelpers.GetPassword(userId);
                if (password == "")
                {
                    _logger.AddEntry("Authentication Failed. Invalid User Password.");
                    return false;
                }
                var decodedPassword = Decode(password);
                hashPassword = HashPassword(decodedPassword);
            }

            // The key matches only if the caller built the same hash chain from the token and the
            // twelve-round password hash. The comparison is case-sensitive against uppercase hex.
            return key == Hash_SHA256(token, hashPassword);
        }





        public string Hash_SHA256(string token, string password)
        {
            // Computes H(token + H(token+password) + H(H(H(token+token))) +
            // H(token+token+password)). Each H is deterministic, so both sides reach the same
            // 64-character string.
            return Hash_SHA256(token + Hash_SHA256(token + password) + Hash_SHA256(Hash_SHA256(Hash_SHA256(token + token))) + Hash_SHA256(token + token + password));
        }

        public string Hash_SHA256(string plainText)
        {
            // Null or empty input returns "" instead of a digest, and HashPassword carries that ""
            // through all twelve rounds.
            if (string.IsNullOrEmpty(plainText))
            {
                return "";
            }

            // slt has length zero, so GetNonZeroBytes fills nothing. The combined bytes then equal
            // the UTF-8 text, and the output is the plain SHA-256 digest of that text.
            byte[] slt = new byte[0];
            new RNGCryptoServiceProvider().GetNonZeroBytes(slt);

            byte[] ba = Encoding.UTF8.GetBytes(plainText);
            byte[] combined_bytes = new byte[ba.Length + slt.Length];
            for (int i = 0; i < ba.Length; i++)
            {
                combined_bytes[i] = ba[i];
            }
            for (int i = 0; i < slt.Length; i++)
            {
                combined_bytes[ba.Length + i] = slt[i];
            }
            var sha256 = new SHA256Managed();
            byte[] hash = sha256.ComputeHash(combined_bytes);
            var sha256Bytes = new byte[hash.Length + slt.Length];
            for (int i = 0; i < hash.Length; i++)
            {
                sha256Bytes[i] = hash[i];
            }
            for (int i = 0; i < slt.Length; i++)
            {
                sha256Bytes[hash.Length + i] = slt[i];
            }

            // BitConverter writes uppercase byte pairs separated by dashes; dropping the dashes
            // leaves 64 hex characters for the 32-byte digest.
            return BitConverter.ToString(sha256Bytes).Replace("-", "");
        }

        public string HashPassword(string password)
        {
            // Twelve rounds, each hashing the previous round's hex string.
            for (int i = 0; i < 12; i++)
            {
                
                password = Hash_SHA256(password);
                
            }
            return password;
        }

        public string Decode(string enctext)
        {
            string encodeStrKey = "DMV6";




            int lenEncodeStrKey, tempKeyChar = 0, enctextChar = 0, optionalKeyIndex = 0, encTextLen = 0;
            string templateText = "";
            optionalKeyIndex = 0;
            enctextChar = 0;
            tempKeyChar = 0;
            lenEncodeStrKey = 0;
            encTextLen = enctext.Length;
            optionalKeyIndex = -1;
            for (int cnt = 0; cnt < encTextLen; cnt++)
            {

                try
                {
                    // The key index starts at -1 and is incremented before use, so it cycles 0, 1,
                    // 2, 3, 0 over the four key characters.
                    if ((++optionalKeyIndex) >= encodeStrKey.Length)
                    {
                        optionalKeyIndex = 0;
                    }
                    tempKeyChar = encodeStrKey.Substring(optionalKeyIndex, 1).ToCharArray()[0];
                    enctextChar = enctext.Substring(cnt, 1).ToCharArray()[0] - tempKeyChar;
                    // The subtraction wraps into 0–255: an input code of 4 with a key code of 10
                    // gives -6, then 250.
                    if (enctextChar < 0)
                    {
                        enctextChar += 256;
                    }
                    templateText = templateText + ((char)enctextChar);
                }
                catch (Exception)
                {

                }
            }
            return templateText;
        }

        public string Encode(string plaintext)
        {
            string encodeStrKey = "DMV6";

            int lenEncodeStrKey, tempKeyChar = 0, plaintextChar = 0, optionalKeyIndex = 0, lenPlainText = 0;
            string encryptedText = "";
            optionalKeyIndex = 0;
            plaintextChar = 0;
            tempKeyChar = 0;
            lenEncodeStrKey = 0;
            lenPlainText = plaintext.Length;
            optionalKeyIndex = -1;
            for (int cnt = 0; cnt < lenPlainText; cnt++)
            {

                try
                {
                    if ((++optionalKeyIndex) >= encodeStrKey.Length)
                    {
                        optionalKeyIndex = 0;
                    }
                    tempKeyChar = encodeStrKey.Substring(optionalKeyIndex, 1).ToCharArray()[0];
                    plaintextChar = plaintext.Substring(cnt, 1).ToCharArray()[0] + tempKeyChar;
                    // The addition wraps the other way: 250 plus 10 gives 260, then 4, which
                    // Decode maps back to 250.
                    if (plaintextChar > 255)
                    {
                        plaintextChar -= 256;
                    }
                    encryptedText = encryptedText + ((char)plaintextChar);
                }
                catch (Exception)
                {

                }
            }
            return encryptedText;
        }

    }
}
