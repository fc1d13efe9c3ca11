using System.Net;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;

namespace Runtime.Security;

/// <summary>
/// The TLS certificate of the local connector endpoint (port 5931): a self-signed certificate for
/// localhost and the loopback address, created on first use and kept in the data directory (on Linux: the working directory), so
/// the same certificate is served after a restart.
/// </summary>
public static class CertificateProvider
{
    private const string FileName = "runtime-connector.pfx";

    public static X509Certificate2 LoadOrCreateCertificate()
    {
        var path = Path.GetFullPath(Path.Combine(AppConfiguration.GetInstance().GetDataDirectory(), FileName));
        if (File.Exists(path))
        {
            return X509CertificateLoader.LoadPkcs12FromFile(path, null);
        }

        using var key = RSA.Create(2048);
        var request = new CertificateRequest("CN=localhost", key, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
        var names = new SubjectAlternativeNameBuilder();
        names.AddDnsName("localhost");
        names.AddIpAddress(IPAddress.Loopback);
        request.CertificateExtensions.Add(names.Build());
        request.CertificateExtensions.Add(new X509EnhancedKeyUsageExtension(new OidCollection { new Oid("1.3.6.1.5.5.7.3.1") }, false));
        using var certificate = request.CreateSelfSigned(DateTimeOffset.UtcNow.AddDays(-1), DateTimeOffset.UtcNow.AddYears(10));
        var pfx = certificate.Export(X509ContentType.Pkcs12);
        Directory.CreateDirectory(Path.GetDirectoryName(path)!);
        File.WriteAllBytes(path, pfx);
        return X509CertificateLoader.LoadPkcs12(pfx, null);
    }
}
