/*
 * Accepts one Windows named-pipe client per AcceptClient call. Each call creates a fresh server
 * instance with an access list, blocks until a client connects, checks the connection and hands
 * the stream to the caller. Only the newest instance is kept in pipeStream for StopListening to
 * disconnect and close; earlier instances travel with the clients they were returned in.
 */
using Serilog;
using System.IO.Pipes;
using System.Runtime.InteropServices;
using System.Security.AccessControl;
using System.Security.Principal;

[System.Runtime.Versioning.SupportedOSPlatform("windows")]
internal sealed partial class NamedPipeIpcListener : IpcServerBase2
{
	private NamedPipeServerStream pipeStream;

	protected override Runtime.IPCClient AcceptClient()
	{
		PipeSecurity pipeSecurity = new PipeSecurity();
		// Authenticated users may read and write, while only the runtime service account named in
		// the resources may create further instances of the pipe.
		pipeSecurity.AddAccessRule(new PipeAccessRule(new SecurityIdentifier(WellKnownSidType.AuthenticatedUserSid, null), PipeAccessRights.ReadWrite, AccessControlType.Allow));
		pipeSecurity.AddAccessRule(new PipeAccessRule(new NTAccount(BrandingResources.AppResources.RuntimeAccountServiceName), PipeAccessRights.CreateNewInstance, AccessControlType.Allow));
		// A maximum instance count of -1 lets a new server instance be created for every accepted
		// client; both buffers are 64 KiB.
		pipeStream = NamedPipeServerStreamAcl.Create(GetPipeName(), PipeDirection.InOut, -1, PipeTransmissionMode.Byte, PipeOptions.Asynchronous, 65536, 65536, pipeSecurity);
		try
		{
			pipeStream.WaitForConnection();
		}
		catch (System.IO.IOException)
		{
			return null;
		}
		if (pipeStream.SafePipeHandle.IsInvalid)
		{
			Log.Logger.Error("NamedPipeServerStreamWindows_StartPipeConnect: " + Marshal.GetLastWin32Error());
			return null;
		}
		if (!IsAlive())
		{
			return null;
		}
		if (!pipeStream.IsConnected)
		{
			Log.Logger.Error("NamedPipeServerStreamWindows_StartPipeConnect: NamedPipe not connected after remote security verified.");
			return null;
		}
		return new Runtime.IPCClient
		{
			safeHandle = pipeStream.SafePipeHandle,
			stream = pipeStream
		};
	}

	protected override void StopListening()
	{
		if (pipeStream == null)
		{
			return;
		}
		if (pipeStream.SafePipeHandle.IsClosed)
		{
			return;
		}
		if (pipeStream.IsConnected)
		{
			pipeStream.Disconnect();
		}
		pipeStream.Close();
	}
}
