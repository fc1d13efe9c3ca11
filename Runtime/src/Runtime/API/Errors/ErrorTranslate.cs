namespace Runtime.API.Errors;

/// <summary>Messages of the VPN configuration validation.</summary>
internal static class ErrorTranslate
{
    public const string Required = "A value is required.";
    public const string InvalidValue = "The value is not valid.";
    public const string NotAllowed = "The value is not allowed here.";
    public const string IpPoolInvalid = "At least one static IP pool is required when static IP pools are enabled.";
}
