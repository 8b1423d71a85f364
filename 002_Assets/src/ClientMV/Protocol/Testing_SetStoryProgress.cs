/*
 * Test-only request that sets story progress to the stage given by stage type and stage ID,
 * returning a user patch.
 */
using DrasaBex;
using EvtaRel;

// [TESTING] ストーリーの進捗をセットする
namespace ClientMV.Protocol
{
	public class Testing_SetStoryProgress
	{
		public class Arg : IJsonMessage
		{
			// ストーリータイプ `area` or `challenge`
			public StageType stageType;
			// ストーリーID
			public string stageId;

			public Arg(StageType stageType, string stageId)
			{
				this.stageType = stageType;
				this.stageId = stageId;
				// stageType is not checked here; only stageId is tested for null.
				Assert.IsNotNull(stageId, "must not be null: stageId string");
			}
		}

		public class Ret : IJsonMessage
		{
			// ユーザーパッチ
			public DocumentPatch userPatch;

			public Ret(DocumentPatch userPatch)
			{
				this.userPatch = userPatch;
			}
		}
	}
}
