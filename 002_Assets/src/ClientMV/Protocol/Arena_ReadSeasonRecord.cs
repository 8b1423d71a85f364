/*
 * Empty request for the arena season record. The reply carries a user DocumentPatch and the record
 * row, but only the record is asserted non-null.
 */
using System.ComponentModel.DataAnnotations.Schema;
using Silvervine.Core.NET;
using DrasaBex;
using EvtaRel;
using ClientMV;

namespace ClientMV.Protocol
{
	public class Arena_ReadSeasonRecord
	{
		public class Arg : IJsonMessage
		{
			public Arg()
			{ 
			}
		};

		public class Ret : IJsonMessage
		{
			public DocumentPatch userPatch;
			public ArenaSeasonRecordRow record;
			public Ret(DocumentPatch userPatch, ArenaSeasonRecordRow record)
			{
				this.userPatch = userPatch;
				this.record = record;
				Assert.IsNotNull(record, "must not be null: record ArenaSeasonRecordRow");
			}
		};
	}
}
