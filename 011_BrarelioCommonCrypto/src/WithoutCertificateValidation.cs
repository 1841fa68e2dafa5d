/*
 * Validator that runs no chain or subject checks: it returns the callback's verdict on the client
 * certificate, or true when no callback was given, and ignores any additional certificates.
 */
using System;
using System.Security.Cryptography.X509Certificates;

namespace Brarelio.Common.Crypto
{
    public class WithoutCertificateValidation : ICertificateValidator
    {
        private readonly Func<X509Certificate2, bool> _validationCallback;

        public WithoutCertificateValidation(Func<X509Certificate2, bool> validationCallback = null)
        {
            _validationCallback = validationCallback;
        }
        public bool Validate(X509Certificate2 clientCertificate, params X509Certificate2[] additionalCertificates) { return _validationCallback?.Invoke(clientCertificate) ?? true; }
    }
}
