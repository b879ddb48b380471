/*
 * Declares key and token authentication, SHA-256 hashing of plain text or of a token with a
 * password, password hashing, and an Encode and Decode pair.
 */
namespace ALSARA.Data.Contracts.Helpers
{
    public interface ISecurityHelper
    {
        bool Authenticate(string key, string token);
        string Hash_SHA256(string plainText); 
        string Hash_SHA256(string token, string password); 
        string HashPassword(string password);
        string Decode(string enctext);
        string Encode(string plaintext);
    }
}
