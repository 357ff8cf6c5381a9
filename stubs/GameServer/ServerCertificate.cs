// Stand-in for the game's server: its TLS certificate, self-signed for localhost, made at the first start and written as PEM for the client to trust (kept with its key beside it, so a restarted server keeps the certificate the client trusts).
using System;
using System.IO;
using System.Net;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;

namespace GameServer
{
    public static class ServerCertificate
    {
        static X509Certificate2 certificate;
        static readonly object sync = new object();

        public static X509Certificate2 Get()
        {
            return certificate;
        }

        // Loads the certificate kept in the file (and its key in file.key) when it is still good, else makes one and writes both
        public static void Load(string file)
        {
            lock (sync)
            {
                string keyFile = file + ".key";
                if (certificate == null && File.Exists(file) && File.Exists(keyFile))
                {
                    try
                    {
                        using (X509Certificate2 kept = X509Certificate2.CreateFromPemFile(file, keyFile))
                        {
                            if (kept.NotAfter > DateTime.Now.AddDays(1))
                            {
                                certificate = X509CertificateLoader.LoadPkcs12(kept.Export(X509ContentType.Pkcs12), null);
                            }
                        }
                    }
                    catch (CryptographicException)
                    {
                    }
                }
                if (certificate == null)
                {
                    certificate = Make();
                }
                File.WriteAllText(file, certificate.ExportCertificatePem() + "\n");
                using (RSA key = certificate.GetRSAPrivateKey())
                {
                    File.WriteAllText(keyFile, key.ExportPkcs8PrivateKeyPem() + "\n");
                }
            }
        }

        static X509Certificate2 Make()
        {
            using (RSA key = RSA.Create(2048))
            {
                CertificateRequest request = new CertificateRequest("CN=localhost", key, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
                SubjectAlternativeNameBuilder names = new SubjectAlternativeNameBuilder();
                names.AddDnsName("localhost");
                names.AddIpAddress(IPAddress.Loopback);
                names.AddIpAddress(IPAddress.IPv6Loopback);
                request.CertificateExtensions.Add(names.Build());
                request.CertificateExtensions.Add(new X509BasicConstraintsExtension(true, false, 0, true));
                request.CertificateExtensions.Add(new X509KeyUsageExtension(X509KeyUsageFlags.DigitalSignature | X509KeyUsageFlags.KeyEncipherment | X509KeyUsageFlags.KeyCertSign, false));
                request.CertificateExtensions.Add(new X509EnhancedKeyUsageExtension(new OidCollection { new Oid("1.3.6.1.5.5.7.3.1") }, false));
                using (X509Certificate2 made = request.CreateSelfSigned(DateTimeOffset.UtcNow.AddDays(-1), DateTimeOffset.UtcNow.AddYears(1)))
                {
                    return X509CertificateLoader.LoadPkcs12(made.Export(X509ContentType.Pkcs12), null);
                }
            }
        }
    }
}
