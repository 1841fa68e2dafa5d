/*
 * Fixed subject names for certificates, given without a "CN=" prefix; CertificateValidator's
 * default common-name mode wraps each one as "CN=name," before looking for it in a certificate's
 * subject.
 */
namespace Brarelio.Common.Crypto
{
    public static class CertificateSubjects
    {
        public const string ROOT_CA = "BRARELIO Root CA";
        public const string INTERMEDIATE_CA = "BRARELIO Intermediate CA";
        public const string ROOT_CERTIFICATE_PROVIDER = "BRARELIO Certificate Provider";
        public const string ERP_CONNECTOR = "BRARELIO ERP Connector";
        public const string DEVICE_REGISTRATION = "BRARELIO Device Registration";
        public const string TOOGLE_INTERMEDIATE_CA = "Toogle Intermediate CA";
        public const string TOOGLE_SERVER = "Toogle Server";
        public const string BRARELIO_DATA_PROVIDER = "BRARELIO DataProvider";
        public const string BRARELIO_MACHINE = "BRARELIO Machine";
    }
}
