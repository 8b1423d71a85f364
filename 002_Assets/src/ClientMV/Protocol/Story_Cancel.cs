/*
 * Payloads for cancelling a story stage. The request carries the stage type and the duel finish
 * record, and the response a user document patch.
 */
using DrasaBex;
using EvtaRel;

namespace ClientMV.Protocol
{
	public class Story_Cancel
	{
		public class Arg : IJsonMessage
		{
			public string stageType;
			public DuelFinishRecord finishRecord;
			public Arg(string stageType, DuelFinishRecord finishRecord)
			{
				this.stageType = stageType;
				this.finishRecord = finishRecord;
				// Fields are assigned before the null assertions run.
				Assert.IsNotNull(stageType, "must not be null: stageType string");
				Assert.IsNotNull(finishRecord, "must not be null: finishRecord DuelFinishRecord");
			}
		}

		public class Ret : IJsonMessage
		{
			public DocumentPatch userPatch;
			public Ret(DocumentPatch userPatch)
			{
				this.userPatch = userPatch;
				Assert.IsNotNull(userPatch, "must not be null: userPatch DocumentPatch");
			}
		}
	}
}
