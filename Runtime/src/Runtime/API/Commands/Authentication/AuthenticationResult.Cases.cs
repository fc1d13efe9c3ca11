namespace Runtime.API.Commands.Authentication;
// The outcomes without data of the web API results; each is matched by its transformer.

public abstract partial class AuthenticationResult
{
    public class Succeeded : AuthenticationResult;
    public class Failed : AuthenticationResult;
}
