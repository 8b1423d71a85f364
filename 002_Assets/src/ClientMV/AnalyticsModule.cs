/*
 * Forwards analytics messages to Unity Analytics. Registering the module sets the device's unique
 * identifier as the user id, with gender unknown. Each Event or PositionEvent handled afterwards
 * becomes one custom event under its Name.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Analytics;
using Protocol = ClientMV.Protocol;

namespace ClientMV
{
	public class AnalyticsModule : Melvezo.Module
	{
		public AnalyticsModule()
		{
		}

		public class Event : Melvezo.MessageBase
		{
			public string Name;
			public Dictionary<string, object> Params = new Dictionary<string, object>();
		}

		public class PositionEvent : Melvezo.MessageBase
		{
			public string Name;
			public Vector3 Position;
		}

		public override void OnRegistered()
		{
			Analytics.SetUserId(SystemInfo.deviceUniqueIdentifier);
			Analytics.SetUserGender(UnityEngine.Analytics.Gender.Unknown);
		}

		public void Flush()
		{
			// Sends the events queued by earlier CustomEvent calls now, without waiting for the
			// library to send them.
			Analytics.FlushEvents();
		}

		[Melvezo.Handler]
		void Handler(Event msg)
		{
			Analytics.CustomEvent(msg.Name, msg.Params);
		}

		[Melvezo.Handler]
		void Handler(PositionEvent msg)
		{
			Analytics.CustomEvent(msg.Name, msg.Position);
		}
	}
}
