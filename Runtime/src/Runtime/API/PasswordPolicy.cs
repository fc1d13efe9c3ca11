namespace Runtime.API;

/// <summary>The local connection password: exactly 8 characters.</summary>
internal static class PasswordPolicy
{
    public static bool IsStrongPassword(string password) => password.Length == 8;
}

internal static class LocalMesssages
{
    public const string LicenseNotValid = "The license does not include the security settings.";
}
