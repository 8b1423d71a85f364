/*
 * Immutable log entry that pairs the player it concerns with its message; Json.NET builds it
 * through the constructor.
 */
using Newtonsoft.Json;
using EvtaRel;

namespace ClientMV
{
	public class DuelLogText
	{
		public readonly PlayerNo PlayerNo;
		public readonly string LogMessage;

		[JsonConstructor]
		public DuelLogText(PlayerNo playerNo, string logMessage)
		{
			PlayerNo = playerNo;
			LogMessage = logMessage;
		}
	}
}
