using System;
using System.Threading.Tasks;

/// <summary>Local connection listener control.</summary>
internal interface IAgentControl
{
    /// <summary>Disables the local connection.</summary>
    void Stop();
    /// <summary>True while a local connection is registered.</summary>
    bool IsRunning();
    /// <summary>Replaces the password of the running local connection.</summary>
    void Notify(string password);
    /// <summary>Enables the local connection with this password.</summary>
    void ChangeLocalConnectionPassword(string password);
}

internal interface ISupervisors
{
    bool IsSupervisorConnected(Guid uid);
    void AuthorizeConnection(Guid uid);
    void DenyConnection(Guid uid);
    void SendDeviceChatMessage(string operatorName, string message);
}

public interface ILanguageUpdater
{
    void UpdateLanguage(string language);
}

public interface IRestartRuntime
{
    bool CanRestart { get; }
    Task RestartAsync();
}
