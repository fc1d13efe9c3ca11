using Torvaza.Ftra.Copc.V1;

namespace Runtime.GrpcServices;

/// <summary>
/// The answers behind the COPC gRPC service (implemented by CopcDeviceService).
/// </summary>
public interface CopcClient
{
    Task<GetSingleUseJWTResponse> GetSingleUseJWT(GetSingleUseJWTRequest request);

    Task<GetConnectionStateResponse> GetConnectionState(GetConnectionStateRequest request);

    Task<GetEnrollmentStateResponse> GetEnrollmentState(GetEnrollmentStateRequest request);
}
