/*
 * Hashes strings with SHA-256: the input, optionally followed by the Salt string, is UTF-8 encoded
 * and hashed, and GetStringFromHash renders the digest as uppercase hexadecimal, two characters
 * per byte, so a 32-byte digest becomes 64 characters.
 */
using System.Security.Cryptography;
using System.Text;

namespace Brarelio.Common.Crypto
{
    public static class Hash
    {
        public static readonly string Salt = "SALT_PLACEHOLDER";

        public static string HashSha256(this string inputString, bool useSalt = false)
        {
            using (SHA256 sha256Hash = SHA256.Create())
            {
                byte[] bytes = Encoding.UTF8.GetBytes(inputString + (useSalt ? Salt : ""));

                return GetStringFromHash(sha256Hash.ComputeHash(bytes));
            }
        }

        public static string GetStringFromHash(byte[] hash)
        {
            var hashString = new StringBuilder();

            foreach (var hashByte in hash)
            {
                hashString.Append(hashByte.ToString("X2"));
            }

            return hashString.ToString();
        }
    }
}
