/*
 * Validates a connection configuration and, if it passes, patches it into the connection
 * configuration repository, reporting the outcome as an EditConnectionConfigurationResult.
 * Validation failures come back as InvalidArguments carrying the validator's error dictionary. Any
 * exception from validation or the patch is logged and returned as UnexpectedError with its
 * message, so HandleAsync does not throw for those.
 */
using FluentValidation;
using Microsoft.Extensions.Logging;
using Runtime.API.Data;

namespace Runtime.API.Commands;

public class EditConnectionConfigurationHandler : ICommandHandler<ConnectionConfiguration, EditConnectionConfigurationResult>
{
    private ConnectionConfigurationRepository configurationRepository;
    private IValidator<ConnectionConfiguration> validator;
    private ILogger<EditConnectionConfigurationHandler> logger;

    public EditConnectionConfigurationHandler(ConnectionConfigurationRepository configurationRepository, IValidator<ConnectionConfiguration> validator, ILogger<EditConnectionConfigurationHandler> logger)
    {
        this.configurationRepository = configurationRepository;
        this.validator = validator;
        this.logger = logger;
    }

    public async Task<EditConnectionConfigurationResult> HandleAsync(ConnectionConfiguration request)
    {
        EditConnectionConfigurationResult result;

        try
        {
            var validationResult = await validator.ValidateAsync(request);
            // Returning here skips the patch, so an invalid request leaves the repository
            // untouched.
            if (!validationResult.IsValid)
            {
                result = new EditConnectionConfigurationResult.InvalidArguments(validationResult.ToDictionary());
                return result;
            }

            configurationRepository.Patch(request);
            result = await Task.FromResult(new EditConnectionConfigurationResult.Succeeded());
        }
        catch (Exception err)
        {
            logger.LogError(err, err.Message);
            result = await Task.FromResult(new EditConnectionConfigurationResult.UnexpectedError(err.Message));
        }

        return result;

    }

}
