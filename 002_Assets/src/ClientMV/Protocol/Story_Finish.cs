/*
 * Payloads for finishing a story stage. The request names the stage type and stage id and carries
 * the duel finish record and a list of star results. The response returns a user document patch.
 */
using System.Collections.Generic;
using DrasaBex;
using EvtaRel;

namespace ClientMV.Protocol
{
	public class Story_Finish
	{
		public class Arg : IJsonMessage
		{
			public string stageType;
			public string stageId;
			public DuelFinishRecord finishRecord;
			public List<bool> stars;
			public Arg(string stageType, string stageId, DuelFinishRecord finishRecord, List<bool> stars)
			{
				this.stageType = stageType;
				this.stageId = stageId;
				this.finishRecord = finishRecord;
				this.stars = stars;
				Assert.IsNotNull(stageType, "must not be null: stageType string");
				Assert.IsNotNull(stageId, "must not be null: stageId string");
				Assert.IsNotNull(finishRecord, "must not be null: finishRecord DuelFinishRecord");
				// The stars list must be non-null, but its length is not checked here.
				Assert.IsNotNull(stars, "must not be null: stars List<bool>");
			}
		}

		public class Ret : IJsonMessage
		{
			public DocumentPatch userPatch;
			public Ret(DocumentPatch userPatch)
			{
				this.userPatch = userPatch;
				// The patch is asserted non-null.
				Assert.IsNotNull(userPatch, "must not be null: userPatch DocumentPatch");
			}
		}
	}
}
