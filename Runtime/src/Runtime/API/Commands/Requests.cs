namespace Runtime.API.Commands;

// The requests of the commands and queries that take no input.
public class ConnectToDomainRequest;
public class DisconnectFromDomainRequest;
public class ResetIdentityRequest;
public class RenewAnonymousPasswordRequest;
public class CloseAssistanceRequestRequest;
public class RestartRuntimeServiceRequest;
public class ConnectionConfigurationRequest;
public class RuntimeLogsQueryRequest;
public class VpnConfigurationRequest;
public class LocalConnectionConfigurationRequest;
public class InternetSharingConfigurationRequest;
public class RuntimeInfoRequest;
public class RuntimeLanguageRequest;
public class SecurityConfigurationRequest;
