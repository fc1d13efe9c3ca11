/*
 * Serves a gRPC contract by forwarding its calls to CopcClient, with rate limits in front: a keyed
 * limiter checked in code for the JWT request and the COPC_GENERIC policy on the others. A
 * notification subscription hands the call's response stream to a shared writer and keeps the call
 * open until the client cancels.
 */
using Grpc.Core;
using Microsoft.AspNetCore.RateLimiting;
using Microsoft.Extensions.DependencyInjection;
using Runtime.GrpcServices;
using Torvaza.Ftra.Copc.V1;
using System.Threading.RateLimiting;

internal sealed class CopcGrpcService : CopcContractService.CopcContractServiceBase
{
    private CopcClient _copcClient;
    private IGrpcStreamWriter<NotificationSubscribeResponse> _grpcStreamWriter;
    private RateLimiter _rateLimiter;

    public CopcGrpcService(CopcClient copcClient, IGrpcStreamWriter<NotificationSubscribeResponse> grpcStreamWriter, [FromKeyedServices("COPC_GET_DEVICE_TOKEN")] RateLimiter rateLimiter)
    {
        _copcClient = copcClient;
        _grpcStreamWriter = grpcStreamWriter;
        _rateLimiter = rateLimiter;
    }

    public override async Task<GetSingleUseJWTResponse> GetSingleUseJWT(GetSingleUseJWTRequest request, ServerCallContext context)
    {
        // When the limiter refuses a lease, the call answers with TooManyRequests and an empty Jwt
        // instead of a gRPC error.
        var lease = await _rateLimiter.AcquireAsync();
        if (!lease.IsAcquired)
            return new GetSingleUseJWTResponse()
            {
                Jwt = string.Empty,
                Result = GetSingleUseJWTResult.TooManyRequests
            };

        return await _copcClient.GetSingleUseJWT(request);
    }

    /// <summary>
    /// Applied by the ASP.NET Core rate-limiting middleware from endpoint metadata, not inside this
    /// method.
    /// </summary>
    [EnableRateLimiting("COPC_GENERIC")]
    public override Task<GetConnectionStateResponse> GetConnectionState(GetConnectionStateRequest request, ServerCallContext context) =>
        _copcClient.GetConnectionState(request);


    [EnableRateLimiting("COPC_GENERIC")]
    public override Task<GetEnrollmentStateResponse> GetEnrollmentState(GetEnrollmentStateRequest request, ServerCallContext context) =>
        _copcClient.GetEnrollmentState(request);


    [EnableRateLimiting("COPC_GENERIC")]
    public override async Task NotificationSubscribe(NotificationSubscribeRequest request, IServerStreamWriter<NotificationSubscribeResponse> streamWriter, ServerCallContext context)
    {
        // Runs in the background so this call can wait until the client goes away; the shared
        // writer pushes notifications onto this stream.
        _ = Task.Run(() => _grpcStreamWriter.InitializeStream(streamWriter));
        // Waits asynchronously until the call is cancelled, without holding a thread.
        try
        {
            await Task.Delay(Timeout.Infinite, context.CancellationToken);
        }
        catch (OperationCanceledException)
        {
        }
        // Reached after cancellation whether or not InitializeStream has finished, so the shared
        // writer is reset once for each ended subscription.
        _grpcStreamWriter.ResetStream();
    }
}
