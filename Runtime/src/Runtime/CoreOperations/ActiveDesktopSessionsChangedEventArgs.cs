/*
 * Event data holding the active desktop sessions and a new session id. The constructor turns a
 * null list into an empty one, but the init accessor stores its value as given.
 */
using System;
using System.Collections.Generic;

namespace Runtime.CoreOperations
{
	public class ActiveDesktopSessionsChangedEventArgs : EventArgs
	{
		private readonly List<DesktopSession> _activeSessions;
		private readonly int _newSessionId;

		public ActiveDesktopSessionsChangedEventArgs(List<DesktopSession> activeSessions, int newSessionId)
		{
			_activeSessions = activeSessions ?? new List<DesktopSession>();
			_newSessionId = newSessionId;
		}

		public List<DesktopSession> ActiveSessions
		{
			get => _activeSessions;
			init => _activeSessions = value;
		}

		public int NewSessionId
		{
			get => _newSessionId;
			init => _newSessionId = value;
		}
	}
}
