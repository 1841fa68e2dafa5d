/*
 * Checks a client certificate in three stages: an optional subject-name filter, an X509Chain build
 * whose extra store gets the client, the caller's additional certificates and the configured root,
 * and, when a root is configured, a thumbprint check that the chain ends at it. Each problem
 * becomes an X509ChainStatus that is both logged and collected, and validation passes only when
 * none were collected. The root is never put in a trusted store, so UntrustedRoot statuses from
 * the platform are dropped and the thumbprint check takes their place.
 */
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Logging.Abstractions;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography.X509Certificates;

namespace Brarelio.Common.Crypto
{
    public class CertificateValidator : IExtendedCertificateValidator
    {
        private readonly X509Certificate2 _rootCertificate;
        private readonly string[] _subjectNames;
        private readonly ILogger _logger;

        public CertificateValidator(X509Certificate2 rootCertificate, params string[] subjectNames) : this(rootCertificate, true, null, subjectNames) { }

        public CertificateValidator(X509Certificate2 rootCertificate, ILogger logger, params string[] subjectNames) : this(rootCertificate, true, logger, subjectNames) { }

        public CertificateValidator(X509Certificate2 rootCertificate, bool searchInCommonNameOnly, params string[] subjectNames) : this(rootCertificate, searchInCommonNameOnly, null, subjectNames) { }

        public CertificateValidator(X509Certificate2 rootCertificate, bool searchInCommonNameOnly, ILogger logger, params string[] subjectNames)
        {
            _rootCertificate = rootCertificate;
            // In common-name mode "BRARELIO Machine" becomes "CN=BRARELIO Machine,", which,
            // matched against the subject plus a trailing comma, finds "CN=BRARELIO Machine, O=X"
            // but not "CN=BRARELIO Machine2, O=X". Otherwise names are raw substrings of the
            // subject. A null list stays null.
            _subjectNames = searchInCommonNameOnly ? subjectNames?.Select(subjectName => $"CN={subjectName},").ToArray() : subjectNames;
            _logger = logger ?? NullLogger.Instance;
        }

        private void LogChainStatus(X509ChainStatus chainStatus) { _logger.LogWarning("Certificate chain issue '{IssueStatus}': {IssueMessage}", chainStatus.Status.ToString(), chainStatus.StatusInformation); }

        public bool Validate(X509Certificate2 clientCertificate, params X509Certificate2[] additionalCertificates)
        {
            return Validate(clientCertificate, out _, additionalCertificates);
        }

        public bool Validate(X509Certificate2 clientCertificate, out List<X509ChainStatus> chainIssues, params X509Certificate2[] additionalCertificates)
        {
            chainIssues = new List<X509ChainStatus>();

            if (clientCertificate == null)
            {
                var chainStatus = new X509ChainStatus { Status = X509ChainStatusFlags.PartialChain, StatusInformation = "Missing Client Certificate!" };
                chainIssues.Add(chainStatus);
                LogChainStatus(chainStatus);
                return false;
            }

            // Rejects only when names are configured and none of them occurs in the subject; a
            // null or empty list skips this filter.
            if ((_subjectNames?.Any() ?? false) && _subjectNames.All(subjectName => !(clientCertificate.Subject + ",").Contains(subjectName)))
            {
                var chainStatus = new X509ChainStatus { Status = X509ChainStatusFlags.ExplicitDistrust, StatusInformation = $"Client Certificate is not '{string.Join("', '", _subjectNames)}'!" };
                chainIssues.Add(chainStatus);
                LogChainStatus(chainStatus);
                return false;
            }

            var chain = new X509Chain { ChainPolicy = { RevocationMode = X509RevocationMode.NoCheck, RevocationFlag = X509RevocationFlag.EntireChain } };

            chain.ChainPolicy.ExtraStore.Add(clientCertificate);

            foreach (var additionalCertificate in additionalCertificates)
            {
                chain.ChainPolicy.ExtraStore.Add(additionalCertificate);
            }

            if (_rootCertificate != null)
            {
                chain.ChainPolicy.ExtraStore.Add(_rootCertificate);
            }

            // The boolean returned by Build is not used; the outcome rests only on the per-element
            // statuses gathered below.
            chain.Build(clientCertificate);

            string rootCertificateThumbprint = null;

            foreach (var chainElement in chain.ChainElements)
            {
                var issues = chainElement.ChainElementStatus.Where(x => x.Status != X509ChainStatusFlags.UntrustedRoot).ToList();
                // Chain elements run from the leaf toward the top, so after the loop this holds
                // the thumbprint of the last element, the top of the built chain.
                rootCertificateThumbprint = chainElement.Certificate.Thumbprint;
                chainIssues.AddRange(issues);

                foreach (var issue in issues)
                {
                    LogChainStatus(issue);
                }
            }

            // If the chain stopped short of the configured root or ended at another certificate,
            // the thumbprints differ and an UntrustedRoot issue is recorded.
            if (_rootCertificate != null && rootCertificateThumbprint != _rootCertificate.Thumbprint)
            {
                var chainStatus = new X509ChainStatus { Status = X509ChainStatusFlags.UntrustedRoot, StatusInformation = $"Root Certificate has invalid thumbprint '{rootCertificateThumbprint}'!" };
                chainIssues.Add(chainStatus);
                LogChainStatus(chainStatus);
            }

            return !chainIssues.Any();
        }
    }
}
