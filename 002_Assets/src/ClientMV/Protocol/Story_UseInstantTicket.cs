/*
 * Payloads for using instant tickets on a story stage. The request gives the stage type and stage
 * id, both asserted non-null, and a count. The response returns a user document patch asserted
 * non-null.
 */
using DrasaBex;

namespace ClientMV.Protocol
{
	public class Story_UseInstantTicket
	{
		public class Arg : IJsonMessage
		{
			public string stageType;
			public string stageId;
			public int count;
			public Arg(string stageType, string stageId, int count)
			{
				this.stageType = stageType;
				this.stageId = stageId;
				// The count is not range-checked here.
				this.count = count;
				Assert.IsNotNull(stageType, "must not be null: stageType string");
				Assert.IsNotNull(stageId, "must not be null: stageId string");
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
