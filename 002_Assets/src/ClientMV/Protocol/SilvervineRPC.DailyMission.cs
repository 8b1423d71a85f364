/*
 * Sends DailyMission operations through the shared connection. The lazily created
 * DailyMissionHandler wraps the given mission names in a DailyMission_Complete.Arg and calls
 * SendAsync with the "DailyMission" and "Complete" names.
 */
using System.Collections.Generic;
using System;
using DrasaBex;
using EvtaRel;

namespace ClientMV.Protocol
{
	public partial class SilvervineRPC
	{
		private DailyMissionHandler dailyMissionHandler;

		public DailyMissionHandler DailyMission
		{
			get { return dailyMissionHandler ?? (dailyMissionHandler = new DailyMissionHandler(connection)); }
		}

		public class DailyMissionHandler
		{
			private readonly ISilvervineConnection connection;

			public DailyMissionHandler(ISilvervineConnection connection)
			{
				this.connection = connection;
			}

			/// <summary>
			/// The list reference goes to the Arg constructor without any null or empty check on
			/// this side.
			/// </summary>
			public void CompleteAsync(List<string> missionNames, Action<DailyMission_Complete.Ret> callback, Action<LogicError> errorCallback)
			{
				connection.SendAsync<DailyMission_Complete.Arg, DailyMission_Complete.Ret>("DailyMission", "Complete", new DailyMission_Complete.Arg(missionNames), callback, errorCallback);
			}
		}
	}
}
