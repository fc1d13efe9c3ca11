/*
 * Handles a request to import a certificate authority: the request is validated first, and only a
 * valid one is passed to the connection configuration repository. Every outcome, including a
 * thrown exception, becomes a result variant and is never propagated to the caller.
 */
using Microsoft.Extensions.Logging;

internal sealed class ImportCertificateAuthorityHandler : Runtime.API.ICommandHandler<Runtime.API.Commands.ImportCertificateAuthorityRequest, Runtime.API.Commands.ImportCertificateAuthorityResult>
{
	private Runtime.API.ConnectionConfigurationRepository settingsMapper;

	private FluentValidation.IValidator<Runtime.API.Commands.ImportCertificateAuthorityRequest> validator;

	private Microsoft.Extensions.Logging.ILogger<ImportCertificateAuthorityHandler> logger;

	public ImportCertificateAuthorityHandler(Runtime.API.ConnectionConfigurationRepository settingsMapper, FluentValidation.IValidator<Runtime.API.Commands.ImportCertificateAuthorityRequest> validator, Microsoft.Extensions.Logging.ILogger<ImportCertificateAuthorityHandler> logger)
	{
		this.settingsMapper = settingsMapper;
		this.validator = validator;
		this.logger = logger;
	}

	public async System.Threading.Tasks.Task<Runtime.API.Commands.ImportCertificateAuthorityResult> HandleAsync(Runtime.API.Commands.ImportCertificateAuthorityRequest request)
	{
		try
		{
			// No cancellation token is passed, so validation runs to completion once started.
			FluentValidation.Results.ValidationResult validationResult = await validator.ValidateAsync(request, default(System.Threading.CancellationToken));
			if (!validationResult.IsValid)
			{
				// ToDictionary groups the validation failures by property name, so the caller gets
				// each failing field with its messages.
				return new Runtime.API.Commands.ImportCertificateAuthorityResult.InvalidArguments(validationResult.ToDictionary());
			}
			settingsMapper.ImportCertificateAuthority(request.CertificateAuthority);
			return await System.Threading.Tasks.Task.FromResult<Runtime.API.Commands.ImportCertificateAuthorityResult.Succeeded>(new Runtime.API.Commands.ImportCertificateAuthorityResult.Succeeded());
		}
		catch (System.Exception exception)
		{
			// Exceptions from either the validator or the repository land here. The message is
			// logged with the full exception and also returned to the caller.
			logger.LogError(exception, exception.Message);
			return await System.Threading.Tasks.Task.FromResult<Runtime.API.Commands.ImportCertificateAuthorityResult.UnexpectedError>(new Runtime.API.Commands.ImportCertificateAuthorityResult.UnexpectedError(exception.Message));
		}
	}
}
