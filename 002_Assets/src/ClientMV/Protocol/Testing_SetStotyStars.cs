/*
 * Test-only request that sets the stars earned on one stage, given as a list of bools with one
 * entry per star condition, and returns a user patch.
 */
using System.Collections.Generic;
using DrasaBex;
using EvtaRel;

// [TESTING] ストーリーの星獲得数をセットする
namespace ClientMV.Protocol
{
	public class Testing_SetStotyStars
	{
		public class Arg : IJsonMessage
		{
			// ストーリータイプ `area` or `challenge`
			public StageType stageType;
			// ストーリーID
			public string stageId;
			// スターを獲得する条件を満たしたかどうか
			public List<bool> stars;

			public Arg(StageType stageType, string stageId, List<bool> stars)
			{
				this.stageType = stageType;
				this.stageId = stageId;
				this.stars = stars;
				Assert.IsNotNull(stageId, "must not be null: stageId string");
				// The list's length is not checked, so a list of any length, including an empty
				// one, passes this constructor.
				Assert.IsNotNull(stars, "must not be null: stars List<bool>");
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
