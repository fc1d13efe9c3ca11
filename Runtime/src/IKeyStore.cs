using System.Security.Cryptography.X509Certificates;

/// <summary>
/// Holds the certificate a TLS server presents.
/// </summary>
internal interface IKeyStore
{
    bool HasCertificate();
    X509Certificate2 GetCertificate();
}
