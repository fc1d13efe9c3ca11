
namespace Runtime.API.Notifications
{
    /// <summary>
    /// Notifica una credencial anónima.
    /// </summary>
    public class AnonymousCredentialChangedEventArgs
    {
        /// <summary>
        /// The password is held as plain text for the life of this instance; it is exposed
        /// read-only.
        /// </summary>
        private readonly string _anonymousId;
        public string AnonymousId => _anonymousId;

        private readonly string _anonymousPassword;
        public string AnonymousPassword => _anonymousPassword;

        /// <summary>
        /// No validation: null or empty id and password are stored as passed.
        /// </summary>
        public AnonymousCredentialChangedEventArgs(string anonymousId, string anonymousPassword) 
        {
            _anonymousId = anonymousId;
            _anonymousPassword = anonymousPassword;
        }
    }

    /// <summary>
    /// Notifica una credencial anónima.
    /// </summary>
    public class AnonymousCredentialNotification : DeviceStatusNotification
    {
        private readonly string _anonymousId;
        public string AnonymousId => _anonymousId;

        private readonly string _anonymousPassword;
        public string AnonymousPassword => _anonymousPassword;

        /// <summary>
        /// Same pair as AnonymousCredentialChangedEventArgs, carried as a DeviceStatusNotification
        /// so it can be sent alongside other status types.
        /// </summary>
        public AnonymousCredentialNotification(string anonymousId, string anonymousPassword)
        {
            _anonymousId = anonymousId;
            _anonymousPassword = anonymousPassword;
        }
    }

    /// <summary>
    /// Notifica el estado (abierto o cerrado) de una solicitud de atención.
    /// </summary>
    public class AssistanceRequestStatusNotification : DeviceStatusNotification
    {
        /// <summary>
        /// True means the request is open, false means closed.
        /// </summary>
        private readonly bool _isOpen;
        public bool IsOpen => _isOpen;

        public AssistanceRequestStatusNotification(bool isOpen)
        {
            _isOpen = isOpen;
        }
    }

    /// <summary>
    /// Notifica un cambio del estado boleano de un dispositivo.
    /// </summary>
    public class BoolPropertyChangedEventArgs
    {
        private readonly bool _value;
        public bool Value => _value;

        public BoolPropertyChangedEventArgs(bool value) 
        {
            _value = value;
        }
    }

    /// <summary>
    /// Notifica si se puede abrir o no una solicitud de atención.
    /// </summary>
    public class CanOpenAssistanceRequestNotification : DeviceStatusNotification
    {
        /// <summary>
        /// Separate from AssistanceRequestStatusNotification: this reports whether one may be
        /// opened, not whether one is open.
        /// </summary>
        private readonly bool _canOpenAssistanceRequest;
        public bool CanOpenAssistanceRequest => _canOpenAssistanceRequest;

        public CanOpenAssistanceRequestNotification(bool canOpenAssistanceRequest) 
        {
            _canOpenAssistanceRequest = canOpenAssistanceRequest;
        }
    }

    /// <summary>
    /// Notifica el envío de un mensaje al dispositivo.
    /// </summary>
    public class ChatMessageReceivedEventArgs
    {
        private readonly string _message;
        public string Message => _message;

        private readonly string _supervisorName;
        public string SupervisorName => _supervisorName;

        public ChatMessageReceivedEventArgs(string message, string supervisorName) 
        {
            _message = message;
            _supervisorName = supervisorName;
        }
    }

    /// <summary>
    /// Notifica el estado de la conexión con el servidor.
    /// </summary>
    public class ConnectionStatusNotification : DeviceStatusNotification
    {
        private readonly NotificationEnum.ConnectionStatus _connectionStatus;
        public NotificationEnum.ConnectionStatus ConnectionStatus => _connectionStatus;

        public ConnectionStatusNotification(NotificationEnum.ConnectionStatus connectionStatus)
        {
            _connectionStatus = connectionStatus;
        }
    }

    /// <summary>
    /// Notifica la lista de conexiones asociadas al dispositivo.
    /// </summary>
    public class ConnectionsChangedEventArgs
    {
        /// <summary>
        /// The sequence is stored as given, not copied; a lazy or later-mutated source is seen by
        /// every reader.
        /// </summary>
        public IEnumerable<ConnectionInfo> Connections { get; }

        public ConnectionsChangedEventArgs(IEnumerable<ConnectionInfo> connections)
        {
            Connections = connections;
        }
    }

    /// <summary>
    /// Notifica la lista de conexiones asociadas al dispositivo.
    /// </summary>
    public class ConnectionsNotification : DeviceStatusNotification
    {
        /// <summary>
        /// Kept as the caller's reference, so enumerating it again can yield different items if the
        /// source changes.
        /// </summary>
        private readonly IEnumerable<ConnectionInfo> _connections;
        public IEnumerable<ConnectionInfo> Connections => _connections;

        public ConnectionsNotification(IEnumerable<ConnectionInfo> connections)
        {
            _connections = connections;
        }
    }

    /// <summary>
    /// Notifica el nombre del dispositivo.
    /// </summary>
    public class DeviceNameNotification : DeviceStatusNotification
    {
        private readonly string _deviceName;
        public string DeviceName => _deviceName;

        public DeviceNameNotification(string deviceName)
        {
            _deviceName = deviceName;
        }
    }

    /// <summary>
    /// Notifica el nombre del dominio.
    /// </summary>
    public class DomainNameNotification : DeviceStatusNotification
    {
        private readonly string _domainName;
        public string DomainName => _domainName;

        public DomainNameNotification(string domainName)
        {
            _domainName = domainName;
        }
    }

    /// <summary>
    /// Notifica el cambio del estado de registro del dispositivo en un dominio.
    /// </summary>
    public class DomainRegistrationStatusChangedEventArgs
    {
        /// <summary>
        /// Public mutable fields, unlike the other types here; any handler can overwrite them for
        /// later handlers.
        /// </summary>
        public bool IsRegistered;
        /// <summary>
        /// Identifiers are raw byte arrays stored by reference; changes to the caller's arrays show
        /// through.
        /// </summary>
        public byte[] DeviceId;
        public byte[] DomainId;
        public byte[] TenantId;

        public DomainRegistrationStatusChangedEventArgs(bool isRegistred, byte[] deviceId, byte[] domainId, byte[] tenantId)
        {
            IsRegistered = isRegistred;
            DeviceId = deviceId;
            DomainId = domainId;
            TenantId = tenantId;
        }
    }

    /// <summary>
    /// Notifica el estado del dispositivo registrado a un dominio.
    /// </summary>
    public class DomainRegistrationStatusNotification : DeviceStatusNotification
    {
        private readonly bool _isRegistered;
        public bool IsRegistered => _isRegistered;

        public DomainRegistrationStatusNotification(bool isRegistered)
        {
            _isRegistered = isRegistered;
        }
    }

    /// <summary>
    /// Notifica un error de registro de identidad.
    /// </summary>
    public class IdentityValidationErrorNotification : DeviceStatusNotification
    {
        /// <summary>
        /// Carries the enum form, while IdentityValidationErrorOccurredEventArgs carries the same
        /// error as an int.
        /// </summary>
        private readonly NotificationEnum.RegistrationErrorCode _errorCode;
        public NotificationEnum.RegistrationErrorCode ErrorCode => _errorCode;

        public IdentityValidationErrorNotification(NotificationEnum.RegistrationErrorCode errorCode)
        {
            _errorCode = errorCode;
        }
    }

    /// <summary>
    /// Notifica un error en la validación de identidad del dispositivo.
    /// </summary>
    public class IdentityValidationErrorOccurredEventArgs
    {
        public IdentityValidationErrorOccurredEventArgs(RegistrationStatus errorCode)
        {
            // The cast keeps the numeric value of RegistrationStatus, so consumers must map it
            // back using that enum's numbering.
            ErrorCode = (int)errorCode;
        }

        /// <summary>
        /// init allows an object initializer to replace the value set by the constructor.
        /// </summary>
        public int ErrorCode { get; init; }
    }

    /// <summary>
    /// Notifica el cambio de estado del estado de la licencia gestionada.
    /// </summary>
    public class LicenseStatusChangedEventArgs
    {
        /// <summary>
        /// Backing fields are readonly but written through init accessors, so they can only change
        /// during construction.
        /// </summary>
        private readonly string _licenseSerialNumber;
        private readonly int _licenseType;

        public string LicenseSerialNumber { get => _licenseSerialNumber; init => _licenseSerialNumber = value; }

        /// <summary>
        /// Tipo de la licencia.
        /// </summary>
        public int LicenseType { get => _licenseType; init => _licenseType = value; }

        /// <summary>
        /// Internal constructor: only this assembly can build it from a LicenseKind; other code
        /// must use the init properties.
        /// </summary>
        internal LicenseStatusChangedEventArgs(string licenseSerialNumber, LicenseKind licenseType)
        {
            LicenseSerialNumber = licenseSerialNumber;
            // The licence kind is exposed as an int holding LicenseKind's numeric value.
            LicenseType = (int)licenseType;
        }
    }

    /// <summary>
    /// Notifica el estado de la licencia gestionada.
    /// </summary>
    public class LicenseStatusNotification : DeviceStatusNotification
    {
        private readonly string _licenseSerialNumber;
        public string LicenseSerialNumber => _licenseSerialNumber;

        /// <summary>
        /// Uses NotificationEnum.LicenseType, while the event args use the int from LicenseKind;
        /// the two must agree for values to match.
        /// </summary>
        private readonly NotificationEnum.LicenseType _licenseType;
        public NotificationEnum.LicenseType LicenseType => _licenseType;

        public LicenseStatusNotification(string licenseSerialNumber, NotificationEnum.LicenseType licenseType)
        {
            _licenseSerialNumber = licenseSerialNumber;
            _licenseType = licenseType;
        }
    }

    /// <summary>
    /// Información de la conexión en el dispositivo de tipo local.
    /// </summary>
    public class LocalConnectionInfo : ConnectionInfo
    {
        /// <summary>
        /// Stores the address string as given; no format check is done.
        /// </summary>
        private readonly string _privateIP;
        public string PrivateIP => _privateIP;

        public LocalConnectionInfo(string privateIP) 
        {
            _privateIP = privateIP;
        }
    }

    /// <summary>
    /// Notifica un mensaje de log.
    /// </summary>
    public class LogNotification
    {
        /// <summary>
        /// Not a DeviceStatusNotification, so it does not travel with the device status types.
        /// </summary>
        private readonly string _message;
        public string Message => _message;

        public LogNotification(string message)
        {
            _message = message;
        }
    }    
}
