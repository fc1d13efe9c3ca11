/*
 * Builds one gRPC channel whose HTTP connections run over a local named pipe rather than TCP. The
 * handler's connect callback opens a fresh client pipe to the core IPC name for each connection
 * the handler makes. The address supplies only the scheme and host used in requests. The channel
 * lives as long as this object and is released in Dispose.
 */
using BrandingResources;
using Microsoft.Extensions.Logging;
using System;
using System.IO.Pipes;
using System.Net.Http;
using System.Security.Principal;
using System.Threading.Tasks;
using Grpc.Net.Client;

namespace Runtime.CoreOperations.GrpcRuntimeCore
{
	public class RuntimeCoreChannel : IRuntimeCoreChannel, IDisposable
	{
		private const string ServiceAddress = $"{ApplicationInfo.GrpcUrlScheme}://localhost";

		private readonly GrpcChannel _channel;
		private readonly ILogger<RuntimeCoreChannel> _logger;

		public RuntimeCoreChannel(ILogger<RuntimeCoreChannel> logger)
		{
			_logger = logger;
			_channel = CreateChannel();
		}

		public GrpcChannel Channel => _channel;

		public void Dispose()
		{
			_channel?.Dispose();
		}

		private GrpcChannel CreateChannel()
		{
			try
			{
				var socketsHttpHandler = new SocketsHttpHandler
				{
					ConnectCallback = async (context, token) =>
					{
						var clientStream = new NamedPipeClientStream(".", AppResources.RuntimeCoreIPCName, PipeDirection.InOut, PipeOptions.WriteThrough | PipeOptions.Asynchronous, TokenImpersonationLevel.None);
						try
						{
							await clientStream.ConnectAsync(token).ConfigureAwait(false);
							return clientStream;
						}
						catch
						{
							// Disposing here frees the pipe when the connect fails or is
							// cancelled; rethrowing lets the handler report the failure.
							clientStream.Dispose();
							throw;
						}
					}
				};

				var channel = GrpcChannel.ForAddress(ServiceAddress, new GrpcChannelOptions
				{
					HttpHandler = socketsHttpHandler
				});

				return channel;
			}
			catch (Exception ex)
			{
				_logger.LogError(ex, "Error creating gRPC channel");
				throw;
			}
		}
	}
}
