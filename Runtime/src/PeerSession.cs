/*
 * Runs the peer side of a negotiation for one network type, VPN or another. Every reply goes over
 * messageChannel as a P2PMessage frame tagged with networkType and sessionCode. SendEntries either
 * returns its host list at once or probes the hosts; OnProbeCompleted then sends back the results,
 * probes once more, or asks for failover. StartRelay opens a relay connection, and
 * OnRelayCompleted wraps it as a session and reports success or failure. Dispose releases the
 * relay, the probe and the session.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Serilog;


sealed class PeerSession : IDisposable
{
	internal delegate void ConnectionEventHandler(object sender, ConnectionEventArgs e);


	internal sealed class ConnectionEventArgs : EventArgs
	{
		public IRemoteSession connection;


		public int sessionCode;
	}


	private NetworkType networkType;


	private int sessionCode;


	/// <summary>
	/// Static, so every new PeerSession replaces the controller that all instances use.
	/// </summary>
	private static AgentController agentController;


	private PeerSession2 messageChannel;


	private RelayConnector relayConnector;


	private ProbeOptions probe;


	private byte[] relayKey;


	private byte[] relayCertificate;


	private string relayHost;


	private string relayId;


	private string entryList;


	private bool probeRepeated;


	private IRemoteSession remoteSession;


	public ConnectionEventHandler ConnectionChanged;


	private bool disposed;


	private byte[] inputBuffer = new byte[10000];


	private byte[] outputBuffer = new byte[10000];

	public PeerSession(PeerSession2 channel, AgentController controller, NetworkType type)
	{
		this.messageChannel = channel;
		agentController = controller;
		this.networkType = type;
	}

	private static int primaryPort = 7842;

	private static int secondaryPort = 7843;


	/// <summary>
	/// Any earlier connector is unhooked and disposed first, so only the new connector reports to
	/// OnRelayCompleted.
	/// </summary>
	private void StartRelay()
	{
		if (relayConnector != null)
		{
			relayConnector.RemoveCompletedHandler(OnRelayCompleted);
			relayConnector.Dispose();
		}

		relayConnector = new RelayConnector(new string[1] { relayHost }, relayKey, relayCertificate, false, relayId);
		relayConnector.AddCompletedHandler(OnRelayCompleted);
		relayConnector.StartWorker();
	}


	/// <summary>
	/// On success, VPN connections become a VpnPacketSender that also drops packets at its
	/// threshold; other types become a PacketReceiver with NoDelay. In both cases the connector is
	/// then released, and a connect response is sent with Retries 1 on success or -1 on failure.
	/// </summary>
	private void OnRelayCompleted(bool succeeded, string details, TcpConnection connection)
	{
		Serilog.ILogger logger = Serilog.Log.Logger;
		string text = GetNetworkLabel();
		string message = ObfuscatedStrings.GetString(1865627379);
		int result = succeeded ? 1 : 0;
		logger.Information(text + message + result);

		if (succeeded)
		{
			IRemoteSession session;
			if (this.networkType != NetworkType.VPN)
			{
				PacketReceiver receiver = new PacketReceiver(connection);
				receiver.SetLabel(ObfuscatedStrings.GetString(1865627335));
				receiver.ApplyConfig(ConnectionFlags3.NoDelay);
				session = receiver;
			}
			else
			{
				VpnPacketSender sender = new VpnPacketSender(connection, false);
				sender.SetLabel(ObfuscatedStrings.GetString(1865627296));
				sender.ApplyConfig(ConnectionFlags3.NoDelay | ConnectionFlags3.DiscardPackectsOnThresholdReached);
				session = sender;
			}

			this.remoteSession = session;
		}

		relayConnector.RemoveCompletedHandler(OnRelayCompleted);

		relayConnector.Dispose();

		relayConnector = null;

		messageChannel.SendFrame(RemoteControlMessageType.P2PMessage, new JobRecord
		{
			Response = networkType,
			Code = sessionCode,
			Request = PeerRequestKind.NPP_CONNECT_RESPONSE,
			Retries = succeeded ? 1 : (-1),
		}, SendOptions2.None);
	}


	private string GetNetworkLabel()
	{
		if (this.networkType != NetworkType.VPN)
		{
			return ObfuscatedStrings.GetString(1865627291);
		}

		return ObfuscatedStrings.GetString(1865627278);
	}


	private void SendEntries(string text1)
	{
		// "a;b" gives two entries, while an empty string gives one empty entry.
		string[] entries = text1.Split(';');

		// When this setting is 1, the entries go back unprobed as records with Size 0, Attempts
		// 100 and Flags 0.
		if (AppConfiguration.GetInstance().GetIntSetting(ObfuscatedStrings.GetString(1865627412), 0) == 1)
		{
			EntryList entryRecords = default(EntryList);
			entryRecords.Entries = new List<FileInfoRecord>();

			foreach (string entry in entries)
			{
				entryRecords.Entries.Add(new FileInfoRecord
				{
					Path = entry,
					Size = 0,
					Attempts = 100,
					Flags = 0
				});
			}

			byte[] data = ObjectSerializer.Serialize(entryRecords, false);

			messageChannel.SendFrame(RemoteControlMessageType.P2PMessage, new JobRecord
			{
				Response = networkType,
				Code = sessionCode,
				Request = PeerRequestKind.NIA_PEER_CLIST_ENTRY,
				Input = data
			}, SendOptions2.None);

			return;
		}

		Serilog.Log.Logger.Information(((networkType == NetworkType.VPN) ? ObfuscatedStrings.GetString(1865627278) : ObfuscatedStrings.GetString(1865627291)) + ObfuscatedStrings.GetString(1865627645));

		// The probe targets FailoverConnection.currentPort, and its completion arrives in
		// OnProbeCompleted.
		probe = new ProbeOptions(entries.ToList(), FailoverConnection.currentPort);
		probe.AddCompletedHandler(OnProbeCompleted);
		probe.Start();
	}


	private void StopProbe()
	{
		if (probe != null)
		{
			probe.RemoveCompletedHandler(OnProbeCompleted);
			probe.Dispose();
			probe = null;
		}
	}


	/// <summary>
	/// Ignores completions from a probe that has since been replaced or stopped.
	/// </summary>
	private void OnProbeCompleted(ProbeOptions sender, List<ServerStats> results)
	{
		if (sender != probe)
		{
			return;
		}

		bool allReachable = true;
		EntryList entryRecords = default(EntryList);
		entryRecords.Entries = new List<FileInfoRecord>();

		// Each result maps to a record: Host to Path, Port to Size, Sessions to Attempts and
		// Uptime to Flags.
		foreach (ServerStats stats in results)
		{
			entryRecords.Entries.Add(new FileInfoRecord
			{
				Path = stats.Host,
				Size = stats.Port,
				Attempts = stats.Sessions,
				Flags = stats.Uptime
			});
		}

		foreach (ServerStats current in results)
		{

			// allReachable stays true only if every result has Port 100; an empty result list also
			// leaves it true.
			if (current.Port != 100)
			{
				allReachable = false;
				break;
			}
		}

		// The current probe is stopped before SendEntries may start a new one.
		StopProbe();

		if (allReachable)
		{
			Serilog.Log.Logger.Information(((networkType == NetworkType.VPN) ? ObfuscatedStrings.GetString(1865627278) : ObfuscatedStrings.GetString(1865627291)) + ObfuscatedStrings.GetString(1865627613));

			// The first all-100 outcome triggers a single repeat probe of entryList; a second such
			// outcome goes on to the failover check.
			if (!probeRepeated)
			{
				Serilog.Log.Logger.Information(((networkType == NetworkType.VPN) ? ObfuscatedStrings.GetString(1865627278) : ObfuscatedStrings.GetString(1865627291)) + ObfuscatedStrings.GetString(1865627577));
				probeRepeated = true;
				SendEntries(entryList);
				return;
			}
		}

		// The non-short-circuit & evaluates both operands. Failover needs a connected server, all
		// results at 100, and the suppression setting not equal to 1. After the request it waits 2
		// seconds before calling ResetForcedPortIfUnset.
		if (agentController.ServerConn.IsConnected & allReachable && !IsFailoverSuppressed())
		{
			Serilog.Log.Logger.Information(((networkType == NetworkType.VPN) ? ObfuscatedStrings.GetString(1865627278) : ObfuscatedStrings.GetString(1865627291)) + ObfuscatedStrings.GetString(1865627522));
			messageChannel.SendFrame(RemoteControlMessageType.P2PMessage, new JobRecord
			{
				Response = networkType,
				Code = sessionCode,
				Request = PeerRequestKind.NIA_PEER_FAILOVER
			}, SendOptions2.None);
			Thread.Sleep(2000);
			agentController.ServerConn.ResetForcedPortIfUnset();
			return;
		}


		// Reached when no failover is sent: the probe results go back as an entry list.
		byte[] data = ObjectSerializer.Serialize(entryRecords, false);
		messageChannel.SendFrame(RemoteControlMessageType.P2PMessage, new JobRecord
		{
			Response = networkType,
			Code = sessionCode,
			Request = PeerRequestKind.NIA_PEER_CLIST_ENTRY,
			Input = data
		}, SendOptions2.None);
	}


	public void Dispose()
	{
		ReleaseResources(true);
		GC.SuppressFinalize(this);
	}

	/// <summary>
	/// Does its work once; disposed is set even when disposing is false.
	/// </summary>
	protected void ReleaseResources(bool disposing)
	{
		if (!disposed)
		{

			if (disposing)
			{

				if (relayConnector != null)
				{

					relayConnector.RemoveCompletedHandler(OnRelayCompleted);

					relayConnector.Dispose();

					relayConnector = null;

				}

				StopProbe();

				if (remoteSession != null)
				{

					remoteSession.Dispose();

					remoteSession = null;

				}
			}
		}

		disposed = true;
	}


	/// <summary>
	/// Failover is suppressed only when this setting reads exactly 1.
	/// </summary>
	private bool IsFailoverSuppressed()
	{
		return AppConfiguration.GetInstance().GetIntSetting(ObfuscatedStrings.GetString(1865625726), 0) == 1;
	}
}
