/// <summary>
/// Texts of the service's console output.
/// </summary>
internal static class Res
{
    public const string Logger = "[{Timestamp:HH:mm:ss} {Level:u3}] {Message:lj}{NewLine}{Exception}";
}
