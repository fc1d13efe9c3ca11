/*
 * Handles an input-free request by asking the certificate generator to make and store a localhost
 * certificate, then answers with a single success flag. Exceptions thrown during generation are
 * logged and answered with false rather than rethrown.
 */
using System;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using Runtime.CoreOperationProcessors;
using Runtime.CoreOperations.InProcessCore.Requests;

namespace Runtime.CoreOperations.InProcessCore.Processors;

/// <summary>
/// Same shape as the local connection processor, but for the localhost certificate.
/// </summary>
public class GenerateLocalhostCertificateProcessor : InProcessCoreRequestProcessor<EmptyMessageRequest, GenerateLocalhostCertificateRequestMessage, GenerateCertificateResponse>
{
    /// <summary>
    /// Injected once and reused, so every request calls the same generator's generate-and-store
    /// method again.
    /// </summary>
    private readonly ICertificateGenerator _certificateGenerator;
    private readonly ILogger<GenerateLocalhostCertificateProcessor> _logger;

    public GenerateLocalhostCertificateProcessor(ICertificateGenerator certificateGenerator, ILogger<GenerateLocalhostCertificateProcessor> logger) : base(logger)
    {
        _certificateGenerator = certificateGenerator;
        _logger = logger;
    }
    
    /// <summary>
    /// The payload is never read; the outcome depends only on the generator.
    /// </summary>
    protected override Task<GenerateCertificateResponse> ProcessMessageAsync(EmptyMessageRequest payload)
    {
        try
        {
            _logger.LogInformation("Generating local host certificate");

            System.Security.Cryptography.X509Certificates.X509Certificate2? result = _certificateGenerator.GenerateAndStoreLocalhostCertificate();
            // Success means only that a non-null certificate came back; a null or an exception
            // both answer false.
            return Task.FromResult(new GenerateCertificateResponse(result != null));
        }
        catch (Exception ex)
        {
            // The response is a bare boolean, so this log entry is the only record of why
            // generation failed.
            _logger.LogError(ex, "Error occurred while generating localhost certificate.");
            return Task.FromResult(new GenerateCertificateResponse(false));
        }
    }
}
