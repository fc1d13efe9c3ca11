using System.Collections.Generic;
using System.ComponentModel;

internal sealed partial class AgentController
{
    /// <summary>
    /// The names StatusNotifier listens for (sessions, domain registration, anonymous credentials,
    /// identity-validation error), keyed by the member whose change they report. RuntimeEvent
    /// listens for the member's own name, so such a change is raised under both.
    /// </summary>
    private static readonly Dictionary<string, string> NotifierNames = new Dictionary<string, string>
    {
        [nameof(Sessions)] = ObfuscatedStrings.GetString(1865653481),
        [nameof(IsAnonymous)] = ObfuscatedStrings.GetString(1865653301),
        [nameof(AnonymousPassword)] = ObfuscatedStrings.GetString(1865653469),
        [nameof(LastRegistrationStatus)] = ObfuscatedStrings.GetString(1865653570),
    };

    private void OnPropertyChanged(string name)
    {
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        if (NotifierNames.TryGetValue(name, out var notifierName) && notifierName != name)
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(notifierName));
    }
}
