using System.Security.Cryptography.X509Certificates;

namespace Runtime.CoreOperationProcessors
{
	/// <summary>
	/// Makes the TLS server certificates the core hands out and stores them.
	/// </summary>
	public interface ICertificateGenerator
	{
		X509Certificate2 GenerateAndStoreLocalConnectionCertificate();
		X509Certificate2 GenerateAndStoreLocalhostCertificate();
	}
}
