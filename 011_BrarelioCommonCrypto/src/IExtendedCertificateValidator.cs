/*
 * Extends the validator contract with an overload that also hands back the chain problems behind a
 * rejection.
 */
using System.Collections.Generic;
using System.Security.Cryptography.X509Certificates;

namespace Brarelio.Common.Crypto
{
    public interface IExtendedCertificateValidator : ICertificateValidator
    {
        bool Validate(X509Certificate2 clientCertificate,
            out List<X509ChainStatus> chainIssues, params X509Certificate2[] additionalCertificates);
    }
}
