/*
 * Payloads for finishing an AI practice duel: a result and finish record in, a user document patch
 * out, with no null assertions.
 */
using DrasaBex;
using EvtaRel;

namespace ClientMV.Protocol
{
	public class Story_FinishAIPractice
	{
		public class Arg : IJsonMessage
		{
			public PVPResult result;
			public DuelFinishRecord finishRecord;
			public Arg(PVPResult result, DuelFinishRecord finishRecord)
			{
				this.result = result;
				this.finishRecord = finishRecord;
			}
		}

		public class Ret : IJsonMessage
		{
			public DocumentPatch userPatch;
			public Ret(DocumentPatch userPatch)
			{
				this.userPatch = userPatch;
			}
		}
	}
}
