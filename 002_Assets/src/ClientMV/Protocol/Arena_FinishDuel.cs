/*
 * Request and reply shapes for finishing an arena duel. Arg sends the arena type, the PVP result
 * and the finish record, but asserts only arenaType as non-null. Ret carries a DocumentPatch for
 * the user and requires it to be non-null.
 */
using System.ComponentModel.DataAnnotations.Schema;
using Silvervine.Core.NET;
using DrasaBex;
using EvtaRel;
using ClientMV;
using ClientMV.DuelScene;

namespace ClientMV.Protocol
{
	public class Arena_FinishDuel
	{
		public class Arg : IJsonMessage
		{
			public ArenaType arenaType;
			public PVPResult result;
			public DuelFinishRecord finishRecord;

			public Arg(ArenaType arenaType, PVPResult result, DuelFinishRecord finishRecord)
			{
				this.arenaType = arenaType;
				this.result = result;
				this.finishRecord = finishRecord;
				Assert.IsNotNull(arenaType, "must not be null: arenaType ArenaType");
			}
		};

		public class Ret : IJsonMessage
		{
			public DocumentPatch userPatch;
			public Ret(DocumentPatch userPatch)
			{
				this.userPatch = userPatch;
				Assert.IsNotNull(userPatch, "must not be null: userPatch DocumentPatch");
			}
		};
	}
}
