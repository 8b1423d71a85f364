/*
 * Defines the request and reply payloads for starting, resuming, finishing and cancelling a stage.
 * Each is a nested Arg/Ret pair of IJsonMessage types under an outer class that holds no data.
 * Apart from resume, which returns an empty reply, each stage call returns a DocumentPatch that is
 * asserted non-null. Requests identify the stage by a StageType plus a stageId string. Cancel is
 * the exception: it sends only the type and a finish record.
 */
using System.Collections.Generic;
using DrasaBex;
using EvtaRel;

namespace ClientMV.Protocol
{
	public class Stage_Start
	{
		public Stage_Start() { }

		public class Arg : IJsonMessage
		{
			public StageType stageType;
			public string stageId;
			/// <summary>
			/// deckIndex is stored without a range check, so any int, including a negative one, is
			/// accepted here.
			/// </summary>
			public int deckIndex;

			public Arg(StageType stageType, string stageId, int deckIndex)
			{
				this.stageType = stageType;
				this.stageId = stageId;
				this.deckIndex = deckIndex;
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
	
	public class Stage_Resume
	{
		public Stage_Resume() { }

		public class Arg : IJsonMessage
		{
			public StageType stageType;
			public string stageId;

			/// <summary>
			/// Resume sends the same stage identity as start but no deck index, and its reply
			/// carries no patch.
			/// </summary>
			public Arg(StageType stageType, string stageId)
			{
				this.stageType = stageType;
				this.stageId = stageId;
				Assert.IsNotNull(stageId, "must not be null: stageId string");
			}
		}

		public class Ret : IJsonMessage
		{
			public Ret() { }
		}
	}

	public class Stage_Finish
	{
		public Stage_Finish() { }

		public class Arg : IJsonMessage
		{
			public StageType stageType;
			public string stageId;
			public DuelFinishRecord finishRecord;
			/// <summary>
			/// The list holds one bool per star. It is asserted non-null, but its length is not
			/// checked, so an empty list passes.
			/// </summary>
			public List<bool> stars;

			public Arg(StageType stageType, string stageId, DuelFinishRecord finishRecord, List<bool> stars)
			{
				this.stageType = stageType;
				this.stageId = stageId;
				this.finishRecord = finishRecord;
				this.stars = stars;
				Assert.IsNotNull(stageId, "must not be null: stageId string");
				Assert.IsNotNull(finishRecord, "must not be null: finishRecord DuelFinishRecord");
				Assert.IsNotNull(stars, "must not be null: stars List<bool>");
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

	public class Stage_Cancel
	{
		public Stage_Cancel() { }

		public class Arg : IJsonMessage
		{
			public StageType stageType;
			public DuelFinishRecord finishRecord;

			/// <summary>
			/// Cancel carries no stageId, so the stage is known to the receiver only through
			/// stageType and the finish record, which is asserted.
			/// </summary>
			public Arg(StageType stageType, DuelFinishRecord finishRecord)
			{
				this.stageType = stageType;
				this.finishRecord = finishRecord;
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
