/*
 * Extension methods that open an X509Store and look up, add or remove certificates. Each opens the
 * store itself, read-only for lookups and read-write for changes, and catches every exception, so
 * failure shows only in the return value: null, an empty or partial list, false, or the count
 * removed so far.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography.X509Certificates;

namespace Brarelio.Common.Crypto
{
    public static class X509StoreExt
    {
        public static X509Certificate2 GetCertificate(this X509Store store, string subject, X509FindType findType = X509FindType.FindBySubjectName)
        {
            try
            {
                store.Open(OpenFlags.ReadOnly);
                // Passing false for validOnly means expired or otherwise invalid certificates are
                // returned too.
                var certificates = store.Certificates.Find(findType, subject, false);

                X509Certificate2 certificate = null;

                // With several matches the latest NotBefore wins; certificates valid from day 10
                // and day 20 give the day-20 one, and on a tie the first one found stays because
                // the comparison is strict.
                switch (certificates.Count)
                {
                    case 1:
                        certificate = certificates[0];
                        break;
                    case 0:
                        break;
                    default:
                        foreach (var cert in certificates)
                        {
                            if (certificate == null || certificate.NotBefore < cert.NotBefore)
                            {
                                certificate = cert;
                            }
                        }
                        break;
                }

                return certificate;
            }
            catch (Exception)
            {
            }

            return null;
        }

        public static List<X509Certificate2> GetCertificates(this X509Store store, string subject, X509FindType findType = X509FindType.FindBySubjectName)
        {
            List<X509Certificate2> certificates = new List<X509Certificate2>();
            try
            {
                store.Open(OpenFlags.ReadOnly);
                foreach (var certificate in store.Certificates.Find(findType, subject, false))
                {
                    certificates.Add(certificate);
                }
            }
            catch (Exception)
            {
            }
            // If an exception occurs partway, the certificates collected before it are still
            // returned.
            return certificates;
        }

        public static bool RemoveCertificate(this X509Store store, X509Certificate2 certificate)
        {
            bool removed = false;
            try
            {
                store.Open(OpenFlags.ReadWrite);
                foreach (var cert in store.Certificates)
                {
                    // Matches by thumbprint rather than by reference, so a separately loaded copy
                    // still finds the stored certificate; only the first match is removed, and a
                    // null argument throws here and ends as false.
                    if (cert.Thumbprint == certificate.Thumbprint)
                    {
                        store.Remove(cert);
                        removed = true;
                        break;
                    }
                }
            }
            catch (Exception)
            {
            }
            return removed;
        }

        public static int RemoveCertificates(this X509Store store, string subject, X509FindType findType = X509FindType.FindBySubjectName)
        {
            int removedCount = 0;
            try
            {
                store.Open(OpenFlags.ReadWrite);
                // Find returns a separate collection, so removing from the store inside this loop
                // is possible; a failure midway returns the number removed before it.
                foreach (var certificate in store.Certificates.Find(findType, subject, false))
                {
                    store.Remove(certificate);
                    removedCount++;
                }
            }
            catch (Exception)
            {
            }
            return removedCount;
        }

        public static bool AddCertificate(this X509Store store, X509Certificate2 certificate)
        {
            try
            {
                store.Open(OpenFlags.ReadWrite);
                store.Add(certificate);
                return true;
            }
            catch (Exception) { }
            return false;
        }
    }
}
