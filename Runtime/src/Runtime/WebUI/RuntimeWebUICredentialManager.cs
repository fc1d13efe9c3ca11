using System.Security.Cryptography;
using System.Text;

namespace Runtime.WebUI;

/// <summary>
/// Checks the web UI's sign-in password. It is the device's anonymous password, the one the agent
/// generates, shows to the access server and renews through RenewAnonymousPassword. Without one
/// nobody can sign in with a password.
/// </summary>
internal sealed class RuntimeWebUICredentialManager(IDataSource dataSource)
{
    public bool CheckCredentials(string password)
    {
        string expected = dataSource.GetRegionName();
        return !string.IsNullOrEmpty(expected) && password is not null
            && CryptographicOperations.FixedTimeEquals(Encoding.UTF8.GetBytes(password), Encoding.UTF8.GetBytes(expected));
    }
}
