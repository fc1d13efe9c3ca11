/*
 * Validates an ImportCertificateAuthorityRequest and, when it is valid, hands its certificate
 * authority to the connection configuration repository, returning an
 * ImportCertificateAuthorityResult. Invalid input yields InvalidArguments with the validator's
 * error dictionary and no import. Exceptions thrown by validation or by the import are logged and
 * turned into UnexpectedError with the exception message instead of propagating.
 */
using FluentValidation;
using Microsoft.Extensions.Logging;
using Runtime.API.Commands;
using Runtime.API.Data;

namespace Runtime.API.Commands;

public class ImportCertificateAuthorityCommand : ICommandHandler<ImportCertificateAuthorityRequest, ImportCertificateAuthorityResult>
{
	private ConnectionConfigurationRepository configurationRepository;
	private IValidator<ImportCertificateAuthorityRequest> validator;
	private ILogger<ImportCertificateAuthorityCommand> logger;

	public ImportCertificateAuthorityCommand(ConnectionConfigurationRepository configurationRepository, IValidator<ImportCertificateAuthorityRequest> validator, ILogger<ImportCertificateAuthorityCommand> logger)
	{
		this.configurationRepository = configurationRepository;
		this.validator = validator;
		this.logger = logger;
	}

	public async Task<ImportCertificateAuthorityResult> HandleAsync(ImportCertificateAuthorityRequest request)
	{
		ImportCertificateAuthorityResult result;

		try
		{
			var validationResult = await validator.ValidateAsync(request);
			if (!validationResult.IsValid)
			{
				result = new ImportCertificateAuthorityResult.InvalidArguments(validationResult.ToDictionary());
				return result;
			}

			configurationRepository.ImportCertificateAuthority(request.CertificateAuthority);
			// Awaiting Task.FromResult completes at once, so the result is simply the Succeeded
			// case.
			result = await Task.FromResult(new ImportCertificateAuthorityResult.Succeeded());
		}
		catch (Exception err)
		{
			logger.LogError(err, err.Message);
			result = await Task.FromResult(new ImportCertificateAuthorityResult.UnexpectedError(err.Message));
		}

		return result;

	}
}
