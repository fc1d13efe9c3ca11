using System;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using Runtime.API.Data;

namespace Runtime.API.Commands;

public class RuntimeLanguageQuery : ICommandHandler<RuntimeLanguageRequest, RuntimeLanguageResult>
{
    private readonly ILogger<RuntimeLanguageQuery> _logger;

    public RuntimeLanguageQuery(ILogger<RuntimeLanguageQuery> logger)
    {
        _logger = logger;
    }

    public async Task<RuntimeLanguageResult> HandleAsync(RuntimeLanguageRequest command)
    {
        try
        {
            AppConfiguration.GetInstance().LoadSettings();
            // Settings are reloaded on every request so a language changed on disk since startup
            // is picked up; English is used only when no value is stored at all.
            var runtimeLanguageValue = AppConfiguration.GetInstance().GetStringSetting(ObfuscatedStrings.GetString(1865658230), RuntimeLanguage.ENGLISH);
            // A stored value outside the supported set is reported as an error rather than
            // silently replaced by the default.
            if (!RuntimeLanguage.IsSupported(runtimeLanguageValue))
                return new RuntimeLanguageResult.UnexpectedError($"Unsupported language {runtimeLanguageValue}!");
            
            return new RuntimeLanguageResult.Succeeded(new RuntimeLanguage(runtimeLanguageValue));
        }
        catch (Exception exception)
        {
            // Any failure, including one while loading settings, is logged and returned as an
            // error result instead of escaping the handler.
            _logger.LogError(exception, exception.Message);
            return new RuntimeLanguageResult.UnexpectedError(exception.Message);
        }
    }
}

/// <summary>
/// A request ends as either Succeeded with the language or UnexpectedError with a message.
/// </summary>
public abstract class RuntimeLanguageResult
{
    public class Succeeded : RuntimeLanguageResult
    {
        private readonly RuntimeLanguage _runtimeLanguage;

        public Succeeded(RuntimeLanguage runtimeLanguage)
        {
            _runtimeLanguage = runtimeLanguage;
        }

        public RuntimeLanguage RuntimeLanguage => _runtimeLanguage;
    }
    
    public class UnexpectedError : RuntimeLanguageResult
    {
        private readonly string _message;

        public UnexpectedError(string message)
        {
            _message = message;
        }

        public string Message => _message;
    }
}
