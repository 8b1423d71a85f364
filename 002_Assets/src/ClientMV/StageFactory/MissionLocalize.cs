/*
 * Plain container for four mission text strings that Newtonsoft.Json fills by property name: main
 * and sub text, plus the success and failure messages.
 */
using EvtaRel;
using EvtaRel.Duel.Action;
using EvtaRel.Duel.Objective;
using Newtonsoft.Json;

using Logger = Melvezo.Logger;

namespace ClientMV.StageFactory
{
	public class MissionLocalize
	{
		public MissionLocalize()
		{
		}

		[JsonProperty]
		public string MissionMainText { get; set; }

		[JsonProperty]
		public string MissionSubText { get; set; }

		[JsonProperty]
		public string MissionSuccessText { get; set; }

		[JsonProperty]
		public string MissionFailText { get; set; }

	}
}
