using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;

namespace Runtime.Certificates;

public interface ICertificatePersistenceStrategy
{
    /// <summary>
    /// Makes a self-signed TLS server certificate for the host and stores it.
    /// </summary>
    X509Certificate2 GenerateAndStoreTLSServerCertificate(string host);

    /// <summary>
    /// The stored certificate with its private key, or null when none is stored.
    /// </summary>
    X509Certificate2 LoadCertificate();
}

public interface ICertificatePersistenceStrategyFactory
{
    ICertificatePersistenceStrategy MakeLocalConnectionCertificatePersistenceStrategy();
    ICertificatePersistenceStrategy MakeLocalhostCertificatePersistenceStrategy();
}

/// <summary>
/// Keeps a certificate as a PEM certificate file and a PEM private-key file.
/// </summary>
public sealed class PemFileCertificatePersistenceStrategy(string certificatePath, string privateKeyPath)
    : ICertificatePersistenceStrategy
{
    public X509Certificate2 GenerateAndStoreTLSServerCertificate(string host)
    {
        using RSA key = RSA.Create(2048);
        var request = new CertificateRequest($"CN={host}", key, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
        var names = new SubjectAlternativeNameBuilder();
        names.AddDnsName(host);
        request.CertificateExtensions.Add(names.Build());
        request.CertificateExtensions.Add(new X509BasicConstraintsExtension(false, false, 0, false));
        request.CertificateExtensions.Add(new X509KeyUsageExtension(
            X509KeyUsageFlags.DigitalSignature | X509KeyUsageFlags.KeyEncipherment, true));
        request.CertificateExtensions.Add(new X509EnhancedKeyUsageExtension(
            [new Oid("1.3.6.1.5.5.7.3.1")], false)); // server authentication
        X509Certificate2 certificate = request.CreateSelfSigned(DateTimeOffset.Now.AddDays(-1), DateTimeOffset.Now.AddYears(1));

        Directory.CreateDirectory(Path.GetDirectoryName(certificatePath)!);
        File.WriteAllText(certificatePath, certificate.ExportCertificatePem());
        File.WriteAllText(privateKeyPath, key.ExportPkcs8PrivateKeyPem());
        return certificate;
    }

    public X509Certificate2 LoadCertificate() =>
        File.Exists(certificatePath) && File.Exists(privateKeyPath)
            ? X509Certificate2.CreateFromPemFile(certificatePath, privateKeyPath)
            : null;
}

/// <summary>
/// Both certificates live as PEM files in the trust-store folder.
/// </summary>
public sealed class CertificatePersistenceStrategyFactory : ICertificatePersistenceStrategyFactory
{
    public ICertificatePersistenceStrategy MakeLocalConnectionCertificatePersistenceStrategy() =>
        new PemFileCertificatePersistenceStrategy(LinuxLocalConnectionCertificatePersistencePaths.CertificatePath,
            LinuxLocalConnectionCertificatePersistencePaths.PrivateKeyPath);

    public ICertificatePersistenceStrategy MakeLocalhostCertificatePersistenceStrategy() =>
        new PemFileCertificatePersistenceStrategy(Path.Combine(AppPaths.TrustStorePath, "localhost.crt"),
            Path.Combine(AppPaths.TrustStorePath, "localhost.key"));
}

/// <summary>
/// Where the local connection certificate and its key are kept.
/// </summary>
public static class LinuxLocalConnectionCertificatePersistencePaths
{
    public static string CertificatePath => Path.Combine(AppPaths.TrustStorePath, "localconnection.crt");
    public static string PrivateKeyPath => Path.Combine(AppPaths.TrustStorePath, "localconnection.key");
}

/// <summary>
/// Reads the certificate a persistence strategy stored, for both signing and encryption.
/// </summary>
internal sealed class StoredCertificateProvider(ICertificatePersistenceStrategy strategy) : ICertificateProvider
{
    public X509Certificate2 GetSigningCertificate() => strategy.LoadCertificate();
    public X509Certificate2 GetEncryptionCertificate() => strategy.LoadCertificate();
}
