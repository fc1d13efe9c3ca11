/*
 * Carries the requested runtime language for the language edit handler.
 */
using Runtime.API.Data;

namespace Runtime.API.Commands;

public class EditRuntimeLanguageRequest(RuntimeLanguage languageConfiguration)
{
    public RuntimeLanguage RuntimeLanguagePatch => languageConfiguration;
}
