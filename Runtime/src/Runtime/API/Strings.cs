namespace Runtime.API;

/// <summary>Messages of the web API's validation and error results.</summary>
internal static class Strings
{
    public const string Condition_InvalidServerAddress = "The address is not valid.";
    public const string Condition_InvalidPort = "The port must be between 1 and 65535.";
    public const string Condition_PortRequired = "A port is required.";
    public const string Condition_InvalidProxyPort = "The proxy port must be between 1 and 65535.";
    public const string Condition_InvalidUsername = "The user name is not valid.";
    public const string Condition_InvalidPassword = "The password is not valid.";
    public const string RemoteControl_RequestError_Title = "The assistance request cannot be opened";
    public const string RemoteControl_RequestError_Detail_Disabled = "Assistance requests are not enabled for this device.";
    public const string RemoteControl_RequestError_Detail_CantCreate = "An assistance request is already open.";
}
