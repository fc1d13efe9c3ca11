namespace Runtime.API.OutputTransformers;

public enum CommonErrorCode { Timeout, AlreadyExecuting, GenericError, NotConnected, NotRegistered, InvalidArguments }

public enum OpenAssistanceRequestErrorCodes { NotEnabled, RequestAlreadyOpen }

public enum CloseAssistanceRequestErrorCodes { RequestAlreadyClosed }

public enum ConnectToDomainErrorCode { AlreadyConnected }

public enum ExportConnectionLogsErrorCodes { CantProcessTheAmountOfDataRequested }

public enum RenewAnonymousPasswordErrorCodes { AlreadyRegistered }
