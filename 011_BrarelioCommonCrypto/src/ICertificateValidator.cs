/*
 * Contract for deciding whether a client certificate is accepted, given optional additional
 * certificates.
 */
using System.Security.Cryptography.X509Certificates;

namespace Brarelio.Common.Crypto
{
    public interface ICertificateValidator
    {
        bool Validate(X509Certificate2 clientCertificate, params X509Certificate2[] additionalCertificates);
    }
}
