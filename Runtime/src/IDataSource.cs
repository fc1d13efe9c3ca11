using System;
using System.Threading.Tasks;

/// <summary>
/// The agent as the web, gRPC and COPC handlers see it (implemented by AssistanceSession).
/// </summary>
internal interface IDataSource
{
    string GetHostName();
    void SetSessionKey(string value);
    string GetUserName();
    void SetUserEmail(string value);
    bool HasAccess();
    bool IsRuntimeConnected();
    /// <summary>True while the server link is Disconnected.</summary>
    bool IsDisconnected();
    bool IsExpired();
    bool IsLocked();
    bool IsValid();
    string GetVersionText();
    string GetRegionName();
    int GetRemoteAccessSessionCount();
    byte[] GetKeyBytes();
    byte[] GetDomainId();
    byte[] GetTenantId();
    ConnectionState GetPrimaryKey();
    ConnectionState GetSecondaryKey();
    void Refresh();
    void Reset();
    Task<ValueHolder> LoadAccountAsync(string deviceId, string sessionKey, string userEmail);
    Task<ArtHolder> LoadStatusAsync();
    Task<ConnectionLogsExportReply> LoadRangeAsync(DateTimeOffset from, DateTimeOffset to);
    Task<DeviceTokenReply> LoadProfileAsync(string dataChangeCallbackUri);
    Task<SessionHolder> LoadTokenAsync(string updateUser);
    void Save();
    void Flush();
}
