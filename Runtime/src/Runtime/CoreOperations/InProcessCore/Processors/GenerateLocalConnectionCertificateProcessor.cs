/*
 * Creates the certificate used for local connections through the certificate generator and reports
 * only whether that worked. The certificate object itself stays inside this processor; the
 * response carries a single boolean, and an informational entry is logged before the attempt.
 */
using System;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using Runtime.CoreOperationProcessors;
using Runtime.CoreOperations.InProcessCore.Requests;

namespace Runtime.CoreOperations.InProcessCore.Processors;

public class GenerateLocalConnectionCertificateProcessor : InProcessCoreRequestProcessor<EmptyMessageRequest, GenerateLocalConnectionCertificateRequestMessage, GenerateCertificateResponse>
{
    private readonly ICertificateGenerator _certificateGenerator;
    private readonly ILogger<GenerateLocalConnectionCertificateProcessor> _logger;

    public GenerateLocalConnectionCertificateProcessor(ICertificateGenerator certificateGenerator, ILogger<GenerateLocalConnectionCertificateProcessor> logger) : base(logger)
    {
        _certificateGenerator = certificateGenerator;
        _logger = logger;
    }
    
    protected override Task<GenerateCertificateResponse> ProcessMessageAsync(EmptyMessageRequest payload)
    {
        try
        {
            _logger.LogInformation("Generating local connection certificate");

            // Success is judged by a non-null return. A null certificate and a thrown exception
            // both yield false, but only the exception produces an error log entry.
            System.Security.Cryptography.X509Certificates.X509Certificate2? result = _certificateGenerator.GenerateAndStoreLocalConnectionCertificate();
            return Task.FromResult(new GenerateCertificateResponse(result != null));
        }
        catch (Exception e)
        {
            _logger.LogError(e, "Error occurred while generating local connection certificate.");
            return Task.FromResult(new GenerateCertificateResponse(false));
        }
    }
}
