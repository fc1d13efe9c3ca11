/*
 * Answers device queries by reading state from a shared data source. GetSingleUseJWT checks
 * connection and access before asking the data source for a token for the named application, then
 * maps the returned result code to a response. Any exception in that path becomes an InternalError
 * response with an empty Jwt. The connection and enrollment queries wrap synchronous data-source
 * reads in completed tasks.
 */
#nullable disable
using System;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using Runtime.GrpcServices;
using Torvaza.Ftra.Copc.V1;

internal sealed class CopcDeviceService : CopcClient
{
    private readonly IDataSource _cloudManager;
    private readonly ILogger<CopcDeviceService> _logger;

    public CopcDeviceService(IDataSource cloudManager, ILogger<CopcDeviceService> logger)
    {
        _cloudManager = cloudManager;
        _logger = logger;
    }

    public async Task<GetSingleUseJWTResponse> GetSingleUseJWT(GetSingleUseJWTRequest request)
    {
        try
        {
            // Connection is checked before access, so a device that is both disconnected and not
            // enrolled reports DeviceNotConnected.
            if (!_cloudManager.IsRuntimeConnected())
            {
                return new GetSingleUseJWTResponse
                {
                    Result = GetSingleUseJWTResult.DeviceNotConnected,
                    Jwt = string.Empty
                };
            }

            if (!_cloudManager.HasAccess())
            {
                return new GetSingleUseJWTResponse
                {
                    Result = GetSingleUseJWTResult.DeviceNotEnrolled,
                    Jwt = string.Empty
                };
            }

            var response = await _cloudManager.LoadProfileAsync(request.ApplicationName);

            // Only three result codes are mapped; any other code throws, and the catch below turns
            // that into InternalError, so callers get a response rather than the exception.
            return response.Result switch
            {
                ResultCode.Success => new GetSingleUseJWTResponse
                {
                    Result = GetSingleUseJWTResult.Success,
                    Jwt = response.Jwt
                },
                ResultCode.GenericError => new GetSingleUseJWTResponse
                {
                    Result = GetSingleUseJWTResult.InternalError,
                    Jwt = string.Empty
                },
                ResultCode.InvalidApplicationName => new GetSingleUseJWTResponse
                {
                    Result = GetSingleUseJWTResult.InvalidApplicationName,
                    Jwt = string.Empty
                },
                _ => throw new NotImplementedException($"Unknown result {response.Result}")
            };
        }
        catch (Exception e)
        {
            _logger.LogError(e, "{Message}", e.Message);
            return new GetSingleUseJWTResponse
            {
                Result = GetSingleUseJWTResult.InternalError,
                Jwt = string.Empty
            };
        }
    }

    public Task<GetConnectionStateResponse> GetConnectionState(GetConnectionStateRequest request)
    {
        // The actual and requested states come from two separate keys read from the data source,
        // each converted by its own extension helper; the task is returned already completed.
        return Task.FromResult(new GetConnectionStateResponse
        {
            ActualConnectionState = ConnectionStateExtensions.ToActualConnectionState(_cloudManager.GetPrimaryKey()),
            RequestedState = ConnectionStateExtensions.ToRequestedState(_cloudManager.GetSecondaryKey())
        });
    }

    public Task<GetEnrollmentStateResponse> GetEnrollmentState(GetEnrollmentStateRequest request)
    {
        // Enrollment is judged by the same HasAccess check that GetSingleUseJWT uses, and the
        // identifier values are converted to protobuf byte strings.
        return Task.FromResult(new GetEnrollmentStateResponse
        {
            EnrollmentState = _cloudManager.HasAccess() ? EnrollmentState.Enrolled : EnrollmentState.NotEnrolled,
            DeviceId = ProtobufUtils.ConvertToByteString(_cloudManager.GetKeyBytes()),
            TenantId = ProtobufUtils.ConvertToByteString(_cloudManager.GetTenantId()),
            DomainId = ProtobufUtils.ConvertToByteString(_cloudManager.GetDomainId()),
        });
    }
}
