/*
 * Copies a string character by character into a new SecureString, which the caller then owns and
 * must dispose.
 */
using System.Security;

namespace Brarelio.Common.Crypto
{
    public static class Password
    {
        public static SecureString ToSecureString(this string passwordString)
        {
            var pwd = new SecureString();

            foreach (var c in passwordString)
                pwd.AppendChar(c);

            return pwd;
        }
    }
}
