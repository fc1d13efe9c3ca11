using System.Security.Cryptography.X509Certificates;
using Runtime.CoreOperations;

/// <summary>
/// The web UI's HTTPS certificate: the core generates and stores the localhost certificate, then
/// the provider reads the stored one back.
/// </summary>
internal sealed class LocalhostCertificateSource(ICoreCertificateGenerator certGen, ICertificateProvider options)
    : CertificateRenewalBase(certGen, options)
{
    protected override X509Certificate2 CreateCertificate() =>
        CertificateGenerator.GenerateAndStoreLocalhostCertificateAsync().GetAwaiter().GetResult()
            ? Options.GetSigningCertificate()
            : null;

    protected override bool IsGeneratorReady() => CertificateGenerator != null;
}

/// <summary>
/// The local connection server's certificate, issued for the machine name, made the same way.
/// </summary>
internal sealed class LocalConnectionCertificateSource(ICoreCertificateGenerator certGen, ICertificateProvider options)
    : CertificateRenewalBase(certGen, options)
{
    protected override X509Certificate2 CreateCertificate() =>
        CertificateGenerator.GenerateAndStoreLocalConnectionCertificateAsync().GetAwaiter().GetResult()
            ? Options.GetSigningCertificate()
            : null;

    protected override bool IsGeneratorReady() => CertificateGenerator != null;
}
