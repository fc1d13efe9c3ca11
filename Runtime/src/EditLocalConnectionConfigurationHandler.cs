/*
 * Applies a patch that enables or disables the local connection and sets its password, and reports
 * the outcome as a result variant instead of throwing. HandleAsync validates the patch first, then
 * picks one of three runtime calls from the patch's enabled flag and whether the runtime is
 * running. Any exception from validation or from those calls is logged and returned as
 * UnexpectedError with its message.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Logging;
using Runtime.API;
using Runtime.API.Commands;
using Runtime.API.Data;

internal sealed class EditLocalConnectionConfigurationHandler(
    IAgentControl runtime, 
    ILogger<EditLocalConnectionConfigurationHandler> logger) : ICommandHandler<EditLocalConnectionConfigurationRequest, EditLocalConnectionConfigurationResult>
{
    public async Task<EditLocalConnectionConfigurationResult> HandleAsync(EditLocalConnectionConfigurationRequest request)
    {
        try {
            LocalConnectionConfigurationPatch patch = request.LocalConnectionConfigurationPatch;

            if (!TryValidate(patch, out var errors)) {
                return new EditLocalConnectionConfigurationResult.InvalidArguments(errors);
            }

            // A disabling patch acts only while the local connection runs. Otherwise it succeeds
            // without touching the runtime.
            if (!patch.IsEnabled) {
                if (runtime.IsRunning()) {
                    logger.LogInformation("Disabling local connection for modbus and grpc connections.");
                    runtime.Stop();
                }
                return new EditLocalConnectionConfigurationResult.Succeeded();

            }

            // With the runtime running, the new password goes through Notify; when it is stopped,
            // ChangeLocalConnectionPassword is called instead and the runtime is not started here.
            if (runtime.IsRunning()) {
                logger.LogInformation("Enabling local connection for modbus and grpc connections.");
                runtime.Notify(patch.Password);
                return new EditLocalConnectionConfigurationResult.Succeeded();
            }
            runtime.ChangeLocalConnectionPassword(patch.Password);
            return new EditLocalConnectionConfigurationResult.Succeeded();

        }
        catch (Exception ex)
        {
            logger.LogError(ex, ex.Message);
            return new EditLocalConnectionConfigurationResult.UnexpectedError(ex.Message);
        }
    }

    /// <summary>
    /// Both checks write to the same Password key, so when both fail the strength message replaces
    /// the empty-password one. The strength check also applies to disabling patches that carry a
    /// password, while a disabling patch with a null password passes.
    /// </summary>
    private static bool TryValidate(LocalConnectionConfigurationPatch request, out IDictionary<string, string[]> errors)
    {
        errors = new Dictionary<string, string[]>();
        var isValid = true;

        if (request.IsEnabled)
        {
            if (string.IsNullOrEmpty(request.Password))
            {
                errors[nameof(LocalConnectionConfigurationPatch.Password)] = new[]{"Password cannot be empty."};
                isValid = false;
            }
        }

        if (request.Password is not null && !PasswordPolicy.IsStrongPassword(request.Password))
        {
            errors[nameof(LocalConnectionConfigurationPatch.Password)] = new[]{"Password needs to be exactly 8 characters."};
            isValid = false;
        }
        return isValid;
    }
}
