/*
 * Carries a certificate authority, passed as a string, for import.
 */
namespace Runtime.API.Commands;

public class ImportCertificateAuthorityRequest(string certificateAuthority)
{
    public string CertificateAuthority => certificateAuthority;
}
