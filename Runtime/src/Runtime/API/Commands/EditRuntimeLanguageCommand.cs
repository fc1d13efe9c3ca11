/*
 * Changes the runtime language: the handler checks the requested language with
 * RuntimeLanguage.IsSupported, passes it to the language updater and logs the change. An
 * unsupported language returns InvalidArguments keyed by Language. Any exception from validation
 * or the update is logged and returned as UnexpectedError with its message.
 */
using Runtime.API.Data;

namespace Runtime.API.Commands;

public class EditRuntimeLanguageCommand(
    ILanguageUpdater languageUpdater,
    ILogger<EditRuntimeLanguageCommand> logger
) : ICommandHandler<EditRuntimeLanguageRequest, EditRuntimeLanguageResult>
{
    public async Task<EditRuntimeLanguageResult> HandleAsync(EditRuntimeLanguageRequest request)
    {
        try
        {
            // Validation comes first, so an unsupported language never reaches the updater.
            if (!Validate(request.RuntimeLanguagePatch, out var dictionary))
                return new EditRuntimeLanguageResult.InvalidArguments(dictionary);

            var language = request.RuntimeLanguagePatch.Language;
            languageUpdater.UpdateLanguage(language);
            logger.LogInformation($"Set runtime language to '{language}'");

            return new EditRuntimeLanguageResult.Succeeded();
        }
        catch (Exception e)
        {
            logger.LogError(e, e.Message);
            return await Task.FromResult(
                new EditRuntimeLanguageResult.UnexpectedError(e.Message)
            );
        }
    }

    /// <summary>
    /// With a single check, the returned dictionary holds at most one entry.
    /// </summary>
    private static bool Validate(RuntimeLanguage runtimeLanguage, out IDictionary<string, string[]> dictionary)
    {
        dictionary = new Dictionary<string, string[]>();

        if (!RuntimeLanguage.IsSupported(runtimeLanguage.Language))
        {
            dictionary[nameof(RuntimeLanguage.Language)] = [
                $"Language '{runtimeLanguage.Language}' is not supported."
            ];
            return false;
        }

        return true;
    }
}
