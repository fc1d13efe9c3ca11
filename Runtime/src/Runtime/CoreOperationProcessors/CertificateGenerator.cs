/*
 * Creates TLS server certificates for two uses by asking the injected factory for a persistence
 * strategy and having that strategy generate and store the certificate. The local-connection
 * certificate is requested with the machine's name, the localhost one with the literal
 * "localhost".
 */
using Runtime.Certificates;
using System;
using System.Security.Cryptography.X509Certificates;

namespace Runtime.CoreOperationProcessors
{
	public class CertificateGenerator : ICertificateGenerator
	{
		private ICertificatePersistenceStrategyFactory _certificatePersistenceStrategyFactory;

		public CertificateGenerator(ICertificatePersistenceStrategyFactory certificatePersistenceStrategyFactory)
		{
			_certificatePersistenceStrategyFactory = certificatePersistenceStrategyFactory;
		}

		public X509Certificate2 GenerateAndStoreLocalConnectionCertificate()
		{
			return _certificatePersistenceStrategyFactory.MakeLocalConnectionCertificatePersistenceStrategy().GenerateAndStoreTLSServerCertificate(Environment.MachineName);
		}

		public X509Certificate2 GenerateAndStoreLocalhostCertificate()
		{
			return _certificatePersistenceStrategyFactory.MakeLocalhostCertificatePersistenceStrategy().GenerateAndStoreTLSServerCertificate("localhost");
		}
	}

}
