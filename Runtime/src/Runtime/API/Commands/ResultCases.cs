namespace Runtime.API.Commands;
// The outcomes without data of the web API results; each is matched by its transformer.

public abstract partial class AuthenticationResult
{
    public class Succeeded : AuthenticationResult;
    public class Failed : AuthenticationResult;
}

public abstract partial class ConnectToDomainResult
{
    public class Succeeded : ConnectToDomainResult;
    public class AlreadyConnected : ConnectToDomainResult;
}

public abstract partial class DisconnectFromDomainResult
{
    public class Succeeded : DisconnectFromDomainResult;
    public class AlreadyDisconnected : DisconnectFromDomainResult;
}

public abstract partial class EditConnectionConfigurationResult
{
    public class Succeeded : EditConnectionConfigurationResult;
}

public abstract partial class EditInternetSharingConfigurationResult
{
    public class Succeeded : EditInternetSharingConfigurationResult;
}

public partial class EditLocalConnectionConfigurationResult
{
    public class Succeeded : EditLocalConnectionConfigurationResult;
}

public partial class EditRuntimeLanguageResult
{
    public class Succeeded : EditRuntimeLanguageResult;
}

public abstract partial class EditSecurityConfigurationResult
{
    public class Succeeded : EditSecurityConfigurationResult;
}

public abstract partial class EditVpnConfigurationResult
{
    public class Succeeded : EditVpnConfigurationResult;
}

public abstract partial class ImportCertificateAuthorityResult
{
    public class Succeeded : ImportCertificateAuthorityResult;
}

public abstract partial class RenewAnonymousPasswordResult
{
    public class Timeout : RenewAnonymousPasswordResult;
    public class Registered : RenewAnonymousPasswordResult;
    public class NotConnected : RenewAnonymousPasswordResult;
    public class AlreadyExecuting : RenewAnonymousPasswordResult;
}

public abstract partial class ResetIdentityResult
{
    public class Succeeded : ResetIdentityResult;
}

public abstract partial class RestartRuntimeServiceResult
{
    public class Succeeded : RestartRuntimeServiceResult;
}
