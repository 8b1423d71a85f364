/*
 * Declares the request and reply messages for remote calls covering a PVP match against AI, three
 * arena modes with queues, seasons, rankings and rewards, and friend invitations. Each outer class
 * names one call and nests an Arg, the data sent, and a Ret, the data returned; both implement
 * DrasaBex.IJsonMessage and hold only public fields that their constructors fill. Many
 * constructors pass chosen fields to DrasaBex.Assert.IsNotNull after assigning them, which marks
 * the fields a message must carry, while unchecked fields may be null. The LabArena, BlitzArena
 * and RankingArena groups repeat the same shapes, except that RankingArena has no WriteDeck call
 * and its Wait request carries a deck index.
 */
namespace ClientMV.Protocol
{

//RPC message , BlitzPVP_StartAI

	public class BlitzPVP_StartAI
	{
		/// <summary>
		/// Has no fields, so the request is identified by its type alone; since no constructor is
		/// declared, C# supplies a public parameterless one.
		/// </summary>
		public class Arg : DrasaBex.IJsonMessage
		{
		}
		
		/// <summary>
		/// The reply must carry all three values, since each one is asserted non-null; the duel
		/// arrives as a string and this class stores it without parsing it.
		/// </summary>
		public class Ret : DrasaBex.IJsonMessage
		{
			public DrasaBex.DocumentPatch userPatch;
			public PVPRoomInfo roomInfo;
			public System.String serializedDuel;
			/// <summary>
			/// Declaring this constructor removes the implicit parameterless one, so C# code that
			/// builds this reply has to pass all three values.
			/// </summary>
			public Ret( DrasaBex.DocumentPatch userPatch, PVPRoomInfo roomInfo, System.String serializedDuel )
			{
				this.userPatch = userPatch;
				this.roomInfo = roomInfo;
				this.serializedDuel = serializedDuel;
				// The checks come after the assignments and do not change any field; they test
				// only the arguments that were passed in.
				DrasaBex.Assert.IsNotNull( userPatch, "must not be null: userPatch DocumentPatch" );
				DrasaBex.Assert.IsNotNull( roomInfo, "must not be null: roomInfo PVPRoomInfo" );
				DrasaBex.Assert.IsNotNull( serializedDuel, "must not be null: serializedDuel string" );
			}
		}
	}

//RPC message , BlitzPVP_FinishDuel

	public class BlitzPVP_FinishDuel
	{
		public class Arg : DrasaBex.IJsonMessage
		{
			/// <summary>
			/// finishRecord is not asserted, unlike the deck and friend request fields, so this
			/// constructor accepts a null record.
			/// </summary>
			public EvtaRel.DuelFinishRecord finishRecord;
			public Arg( EvtaRel.DuelFinishRecord finishRecord )
			{
				this.finishRecord = finishRecord;
			}
		}
		
		public class Ret : DrasaBex.IJsonMessage
		{
			public DrasaBex.DocumentPatch userPatch;
			/// <summary>
			/// Nullable can only wrap a value type, so PVPResult is a struct or enum; a reply may
			/// leave it without a value, while userPatch stays required by the assertion below.
			/// </summary>
			public System.Nullable<PVPResult> serverResult;
			public Ret( DrasaBex.DocumentPatch userPatch, System.Nullable<PVPResult> serverResult )
			{
				this.userPatch = userPatch;
				this.serverResult = serverResult;
				DrasaBex.Assert.IsNotNull( userPatch, "must not be null: userPatch DocumentPatch" );
			}
		}
	}

//RPC message , BlitzPVP_IsInQueue

	public class BlitzPVP_IsInQueue
	{
		public class Arg : DrasaBex.IJsonMessage
		{
		}
		
		/// <summary>
		/// The whole reply is one flag, set straight from the constructor argument with no check.
		/// </summary>
		public class Ret : DrasaBex.IJsonMessage
		{
			/// <summary>
			/// A bool cannot be null, so this reply always has a definite answer once constructed.
			/// </summary>
			public System.Boolean inQueue;
			public Ret( System.Boolean inQueue )
			{
				this.inQueue = inQueue;
			}
		}
	}

//RPC message , LabArena_WriteDeck

	public class LabArena_WriteDeck
	{
		public class Arg : DrasaBex.IJsonMessage
		{
			public System.String deckName;
			public EvtaRel.LeaderName leaderCard;
			public System.Collections.Generic.List<EvtaRel.CardName> cards;
			/// <summary>
			/// All three arguments are asserted non-null, but only null is rejected: the name's
			/// contents, the list's length and repeated card names are not checked here.
			/// </summary>
			public Arg( System.String deckName, EvtaRel.LeaderName leaderCard, System.Collections.Generic.List<EvtaRel.CardName> cards )
			{
				this.deckName = deckName;
				this.leaderCard = leaderCard;
				// The list reference is stored as is, not copied, so changing the caller's list
				// after construction changes what this message carries.
				this.cards = cards;
				DrasaBex.Assert.IsNotNull( deckName, "must not be null: deckName string" );
				// leaderCard is asserted next to the two reference fields, so it is handled as a
				// value that can be null.
				DrasaBex.Assert.IsNotNull( leaderCard, "must not be null: leaderCard LeaderName" );
				DrasaBex.Assert.IsNotNull( cards, "must not be null: cards List<CardName>" );
			}
		}
		
		/// <summary>
		/// The reply carries only a user patch, and that patch is required.
		/// </summary>
		public class Ret : DrasaBex.IJsonMessage
		{
			public DrasaBex.DocumentPatch userPatch;
			public Ret( DrasaBex.DocumentPatch userPatch )
			{
				this.userPatch = userPatch;
				DrasaBex.Assert.IsNotNull( userPatch, "must not be null: userPatch DocumentPatch" );
			}
		}
	}

//RPC message , LabArena_ReadSeasonInfo

	public class LabArena_ReadSeasonInfo
	{
		public class Arg : DrasaBex.IJsonMessage
		{
		}
		
		/// <summary>
		/// Neither lastSeason nor schedule is asserted, so either one can be null in a reply and
		/// code reading them has to allow for that.
		/// </summary>
		public class Ret : DrasaBex.IJsonMessage
		{
			public PVPSeason lastSeason;
			public ScheduleRow schedule;
			public Ret( PVPSeason lastSeason, ScheduleRow schedule )
			{
				this.lastSeason = lastSeason;
				this.schedule = schedule;
			}
		}
	}

//RPC message , LabArena_Wait

	public class LabArena_Wait
	{
		/// <summary>
		/// Joining the wait takes no parameters for this arena; compare RankingArena_Wait, whose
		/// request carries a deck index.
		/// </summary>
		public class Arg : DrasaBex.IJsonMessage
		{
		}
		
		/// <summary>
		/// Unlike the WriteDeck and FinishDuel replies, userPatch is not asserted here, so a Wait
		/// reply may carry a null patch.
		/// </summary>
		public class Ret : DrasaBex.IJsonMessage
		{
			public DrasaBex.DocumentPatch userPatch;
			public Ret( DrasaBex.DocumentPatch userPatch )
			{
				this.userPatch = userPatch;
			}
		}
	}

//RPC message , LabArena_Cancel

	public class LabArena_Cancel
	{
		/// <summary>
		/// Cancel carries no data in either direction; both Arg and Ret are empty and use the
		/// implicit parameterless constructor.
		/// </summary>
		public class Arg : DrasaBex.IJsonMessage
		{
		}
		
		public class Ret : DrasaBex.IJsonMessage
		{
		}
	}

//RPC message , LabArena_Confirm

	public class LabArena_Confirm
	{
		public class Arg : DrasaBex.IJsonMessage
		{
		}
		
		/// <summary>
		/// The Confirm reply is empty as well, so a caller learns nothing from it beyond the call
		/// returning.
		/// </summary>
		public class Ret : DrasaBex.IJsonMessage
		{
		}
	}

//RPC message , LabArena_FinishDuel

	public class LabArena_FinishDuel
	{
		public class Arg : DrasaBex.IJsonMessage
		{
			/// <summary>
			/// As in BlitzPVP_FinishDuel, the record is stored without a null check.
			/// </summary>
			public EvtaRel.DuelFinishRecord finishRecord;
			public Arg( EvtaRel.DuelFinishRecord finishRecord )
			{
				this.finishRecord = finishRecord;
			}
		}
		
		public class Ret : DrasaBex.IJsonMessage
		{
			public DrasaBex.DocumentPatch userPatch;
			public System.Nullable<PVPResult> serverResult;
			/// <summary>
			/// Same shape and checks as the BlitzPVP_FinishDuel reply: the patch is required and
			/// the result may have no value.
			/// </summary>
			public Ret( DrasaBex.DocumentPatch userPatch, System.Nullable<PVPResult> serverResult )
			{
				this.userPatch = userPatch;
				this.serverResult = serverResult;
				DrasaBex.Assert.IsNotNull( userPatch, "must not be null: userPatch DocumentPatch" );
			}
		}
	}

//RPC message , LabArena_IsInQueue

	public class LabArena_IsInQueue
	{
		public class Arg : DrasaBex.IJsonMessage
		{
		}
		
		public class Ret : DrasaBex.IJsonMessage
		{
			/// <summary>
			/// The bool field gives a definite answer; no check is needed because a value type
			/// cannot be null.
			/// </summary>
			public System.Boolean inQueue;
			public Ret( System.Boolean inQueue )
			{
				this.inQueue = inQueue;
			}
		}
	}

//RPC message , LabArena_ReadRanking

	public class LabArena_ReadRanking
	{
		public class Arg : DrasaBex.IJsonMessage
		{
		}
		
		/// <summary>
		/// Only userCaches is asserted: myInfo and the three ranker lists may be null and
		/// totalCount may have no value, so code reading the reply has to handle each case.
		/// </summary>
		public class Ret : DrasaBex.IJsonMessage
		{
			public PVPRanker myInfo;
			public System.Nullable<System.Int32> totalCount;
			public System.Collections.Generic.List<PVPRanker> topRankers;
			public System.Collections.Generic.List<PVPRanker> nearbyRankers;
			public System.Collections.Generic.List<PVPRanker> friends;
			/// <summary>
			/// The dictionary is keyed by a 64-bit integer; it must be present even when every
			/// ranker list is null or empty, and an empty dictionary passes the check.
			/// </summary>
			public System.Collections.Generic.Dictionary<System.Int64, UserCacheItem> userCaches;
			public Ret( PVPRanker myInfo, System.Nullable<System.Int32> totalCount, System.Collections.Generic.List<PVPRanker> topRankers, System.Collections.Generic.List<PVPRanker> nearbyRankers, System.Collections.Generic.List<PVPRanker> friends, System.Collections.Generic.Dictionary<System.Int64, UserCacheItem> userCaches )
			{
				this.myInfo = myInfo;
				this.totalCount = totalCount;
				this.topRankers = topRankers;
				this.nearbyRankers = nearbyRankers;
				this.friends = friends;
				this.userCaches = userCaches;
				DrasaBex.Assert.IsNotNull( userCaches, "must not be null: userCaches Dictionary<long, UserCacheItem>" );
			}
		}
	}

//RPC message , LabArena_ReadTopRanking

	public class LabArena_ReadTopRanking
	{
		public class Arg : DrasaBex.IJsonMessage
		{
			/// <summary>
			/// from is stored exactly as given; no range check is made, so a negative value reaches
			/// the request unchanged.
			/// </summary>
			public System.Int32 from;
			public Arg( System.Int32 from )
			{
				this.from = from;
			}
		}
		
		public class Ret : DrasaBex.IJsonMessage
		{
			/// <summary>
			/// result is not asserted and may be null, while userCaches is required as in the full
			/// ranking reply.
			/// </summary>
			public System.Collections.Generic.List<PVPRanker> result;
			public System.Collections.Generic.Dictionary<System.Int64, UserCacheItem> userCaches;
			public Ret( System.Collections.Generic.List<PVPRanker> result, System.Collections.Generic.Dictionary<System.Int64, UserCacheItem> userCaches )
			{
				this.result = result;
				this.userCaches = userCaches;
				DrasaBex.Assert.IsNotNull( userCaches, "must not be null: userCaches Dictionary<long, UserCacheItem>" );
			}
		}
	}

//RPC message , LabArena_ReceiveReward

	public class LabArena_ReceiveReward
	{
		public class Arg : DrasaBex.IJsonMessage
		{
		}
		
		/// <summary>
		/// The patch is the only content of the reply and is asserted non-null.
		/// </summary>
		public class Ret : DrasaBex.IJsonMessage
		{
			public DrasaBex.DocumentPatch userPatch;
			public Ret( DrasaBex.DocumentPatch userPatch )
			{
				this.userPatch = userPatch;
				DrasaBex.Assert.IsNotNull( userPatch, "must not be null: userPatch DocumentPatch" );
			}
		}
	}

//RPC message , LabArena_ReadRewardInfo

	public class LabArena_ReadRewardInfo
	{
		public class Arg : DrasaBex.IJsonMessage
		{
		}
		
		/// <summary>
		/// No field here is asserted, and the constructor does not link the fields to each other,
		/// so a reply can set available while rank has no value or record is null.
		/// </summary>
		public class Ret : DrasaBex.IJsonMessage
		{
			public System.Boolean available;
			public System.Nullable<System.Int32> rank;
			public SeasonRecordRow record;
			public Ret( System.Boolean available, System.Nullable<System.Int32> rank, SeasonRecordRow record )
			{
				this.available = available;
				this.rank = rank;
				this.record = record;
			}
		}
	}

//RPC message , LabArena_ReadSeasonRecord

	public class LabArena_ReadSeasonRecord
	{
		public class Arg : DrasaBex.IJsonMessage
		{
		}
		
		/// <summary>
		/// The checks are the other way round from the ReceiveReward reply: record is required and
		/// userPatch may be null.
		/// </summary>
		public class Ret : DrasaBex.IJsonMessage
		{
			public DrasaBex.DocumentPatch userPatch;
			public SeasonRecordRow record;
			public Ret( DrasaBex.DocumentPatch userPatch, SeasonRecordRow record )
			{
				this.userPatch = userPatch;
				this.record = record;
				DrasaBex.Assert.IsNotNull( record, "must not be null: record SeasonRecordRow" );
			}
		}
	}

//RPC message , BlitzArena_WriteDeck

	public class BlitzArena_WriteDeck
	{
		public class Arg : DrasaBex.IJsonMessage
		{
			public System.String deckName;
			public EvtaRel.LeaderName leaderCard;
			public System.Collections.Generic.List<EvtaRel.CardName> cards;
			/// <summary>
			/// Same fields and checks as LabArena_WriteDeck.Arg; the two classes are separate
			/// types, so a change to one does not reach the other.
			/// </summary>
			public Arg( System.String deckName, EvtaRel.LeaderName leaderCard, System.Collections.Generic.List<EvtaRel.CardName> cards )
			{
				this.deckName = deckName;
				this.leaderCard = leaderCard;
				// As in the LabArena deck request, the list reference is kept, not copied.
				this.cards = cards;
				DrasaBex.Assert.IsNotNull( deckName, "must not be null: deckName string" );
				DrasaBex.Assert.IsNotNull( leaderCard, "must not be null: leaderCard LeaderName" );
				DrasaBex.Assert.IsNotNull( cards, "must not be null: cards List<CardName>" );
			}
		}
		
		public class Ret : DrasaBex.IJsonMessage
		{
			public DrasaBex.DocumentPatch userPatch;
			public Ret( DrasaBex.DocumentPatch userPatch )
			{
				this.userPatch = userPatch;
				DrasaBex.Assert.IsNotNull( userPatch, "must not be null: userPatch DocumentPatch" );
			}
		}
	}

//RPC message , BlitzArena_ReadSeasonInfo

	public class BlitzArena_ReadSeasonInfo
	{
		public class Arg : DrasaBex.IJsonMessage
		{
		}
		
		/// <summary>
		/// Like the LabArena season reply, both fields are optional.
		/// </summary>
		public class Ret : DrasaBex.IJsonMessage
		{
			public PVPSeason lastSeason;
			public ScheduleRow schedule;
			public Ret( PVPSeason lastSeason, ScheduleRow schedule )
			{
				this.lastSeason = lastSeason;
				this.schedule = schedule;
			}
		}
	}

//RPC message , BlitzArena_Wait

	public class BlitzArena_Wait
	{
		public class Arg : DrasaBex.IJsonMessage
		{
		}
		
		/// <summary>
		/// userPatch is left unchecked, matching LabArena_Wait, so a null patch can come back from
		/// joining the Blitz queue.
		/// </summary>
		public class Ret : DrasaBex.IJsonMessage
		{
			public DrasaBex.DocumentPatch userPatch;
			public Ret( DrasaBex.DocumentPatch userPatch )
			{
				this.userPatch = userPatch;
			}
		}
	}

//RPC message , BlitzArena_Cancel

	public class BlitzArena_Cancel
	{
		/// <summary>
		/// Both messages are empty, like LabArena_Cancel.
		/// </summary>
		public class Arg : DrasaBex.IJsonMessage
		{
		}
		
		public class Ret : DrasaBex.IJsonMessage
		{
		}
	}

//RPC message , BlitzArena_Confirm

	public class BlitzArena_Confirm
	{
		public class Arg : DrasaBex.IJsonMessage
		{
		}
		
		public class Ret : DrasaBex.IJsonMessage
		{
		}
	}

//RPC message , BlitzArena_FinishDuel

	public class BlitzArena_FinishDuel
	{
		public class Arg : DrasaBex.IJsonMessage
		{
			/// <summary>
			/// The record is passed through without a null check.
			/// </summary>
			public EvtaRel.DuelFinishRecord finishRecord;
			public Arg( EvtaRel.DuelFinishRecord finishRecord )
			{
				this.finishRecord = finishRecord;
			}
		}
		
		public class Ret : DrasaBex.IJsonMessage
		{
			public DrasaBex.DocumentPatch userPatch;
			public System.Nullable<PVPResult> serverResult;
			/// <summary>
			/// The patch is required and the nullable result may have no value, as in the other
			/// FinishDuel replies.
			/// </summary>
			public Ret( DrasaBex.DocumentPatch userPatch, System.Nullable<PVPResult> serverResult )
			{
				this.userPatch = userPatch;
				this.serverResult = serverResult;
				DrasaBex.Assert.IsNotNull( userPatch, "must not be null: userPatch DocumentPatch" );
			}
		}
	}

//RPC message , BlitzArena_IsInQueue

	public class BlitzArena_IsInQueue
	{
		public class Arg : DrasaBex.IJsonMessage
		{
		}
		
		public class Ret : DrasaBex.IJsonMessage
		{
			public System.Boolean inQueue;
			public Ret( System.Boolean inQueue )
			{
				this.inQueue = inQueue;
			}
		}
	}

//RPC message , BlitzArena_ReadRanking

	public class BlitzArena_ReadRanking
	{
		public class Arg : DrasaBex.IJsonMessage
		{
		}
		
		public class Ret : DrasaBex.IJsonMessage
		{
			public PVPRanker myInfo;
			public System.Nullable<System.Int32> totalCount;
			public System.Collections.Generic.List<PVPRanker> topRankers;
			public System.Collections.Generic.List<PVPRanker> nearbyRankers;
			public System.Collections.Generic.List<PVPRanker> friends;
			public System.Collections.Generic.Dictionary<System.Int64, UserCacheItem> userCaches;
			/// <summary>
			/// Same optional fields as the LabArena ranking reply; only userCaches is asserted.
			/// </summary>
			public Ret( PVPRanker myInfo, System.Nullable<System.Int32> totalCount, System.Collections.Generic.List<PVPRanker> topRankers, System.Collections.Generic.List<PVPRanker> nearbyRankers, System.Collections.Generic.List<PVPRanker> friends, System.Collections.Generic.Dictionary<System.Int64, UserCacheItem> userCaches )
			{
				this.myInfo = myInfo;
				this.totalCount = totalCount;
				this.topRankers = topRankers;
				this.nearbyRankers = nearbyRankers;
				this.friends = friends;
				this.userCaches = userCaches;
				DrasaBex.Assert.IsNotNull( userCaches, "must not be null: userCaches Dictionary<long, UserCacheItem>" );
			}
		}
	}

//RPC message , BlitzArena_ReadTopRanking

	public class BlitzArena_ReadTopRanking
	{
		public class Arg : DrasaBex.IJsonMessage
		{
			public System.Int32 from;
			/// <summary>
			/// from is kept without a range check, as in the LabArena version.
			/// </summary>
			public Arg( System.Int32 from )
			{
				this.from = from;
			}
		}
		
		public class Ret : DrasaBex.IJsonMessage
		{
			public System.Collections.Generic.List<PVPRanker> result;
			public System.Collections.Generic.Dictionary<System.Int64, UserCacheItem> userCaches;
			public Ret( System.Collections.Generic.List<PVPRanker> result, System.Collections.Generic.Dictionary<System.Int64, UserCacheItem> userCaches )
			{
				this.result = result;
				this.userCaches = userCaches;
				DrasaBex.Assert.IsNotNull( userCaches, "must not be null: userCaches Dictionary<long, UserCacheItem>" );
			}
		}
	}

//RPC message , BlitzArena_ReceiveReward

	public class BlitzArena_ReceiveReward
	{
		public class Arg : DrasaBex.IJsonMessage
		{
		}
		
		public class Ret : DrasaBex.IJsonMessage
		{
			public DrasaBex.DocumentPatch userPatch;
			public Ret( DrasaBex.DocumentPatch userPatch )
			{
				this.userPatch = userPatch;
				DrasaBex.Assert.IsNotNull( userPatch, "must not be null: userPatch DocumentPatch" );
			}
		}
	}

//RPC message , BlitzArena_ReadRewardInfo

	public class BlitzArena_ReadRewardInfo
	{
		public class Arg : DrasaBex.IJsonMessage
		{
		}
		
		public class Ret : DrasaBex.IJsonMessage
		{
			public System.Boolean available;
			public System.Nullable<System.Int32> rank;
			public SeasonRecordRow record;
			/// <summary>
			/// Nothing is asserted, so available, rank and record can each be set independently of
			/// the others.
			/// </summary>
			public Ret( System.Boolean available, System.Nullable<System.Int32> rank, SeasonRecordRow record )
			{
				this.available = available;
				this.rank = rank;
				this.record = record;
			}
		}
	}

//RPC message , BlitzArena_ReadSeasonRecord

	public class BlitzArena_ReadSeasonRecord
	{
		public class Arg : DrasaBex.IJsonMessage
		{
		}
		
		public class Ret : DrasaBex.IJsonMessage
		{
			public DrasaBex.DocumentPatch userPatch;
			public SeasonRecordRow record;
			public Ret( DrasaBex.DocumentPatch userPatch, SeasonRecordRow record )
			{
				this.userPatch = userPatch;
				this.record = record;
				// record is required here while userPatch may be null, as in the LabArena season
				// record reply.
				DrasaBex.Assert.IsNotNull( record, "must not be null: record SeasonRecordRow" );
			}
		}
	}

//RPC message , RankingArena_ReadSeasonInfo

	public class RankingArena_ReadSeasonInfo
	{
		/// <summary>
		/// RankingArena has no WriteDeck message; its season reply matches the other two arenas,
		/// with both fields optional.
		/// </summary>
		public class Arg : DrasaBex.IJsonMessage
		{
		}
		
		public class Ret : DrasaBex.IJsonMessage
		{
			public PVPSeason lastSeason;
			public ScheduleRow schedule;
			public Ret( PVPSeason lastSeason, ScheduleRow schedule )
			{
				this.lastSeason = lastSeason;
				this.schedule = schedule;
			}
		}
	}

//RPC message , RankingArena_Wait

	public class RankingArena_Wait
	{
		public class Arg : DrasaBex.IJsonMessage
		{
			/// <summary>
			/// The one arena request with a parameter: deckIndex picks a deck, and the constructor
			/// stores it without any range check, so a negative or too-large index is passed
			/// through unchanged.
			/// </summary>
			public System.Int32 deckIndex;
			public Arg( System.Int32 deckIndex )
			{
				this.deckIndex = deckIndex;
			}
		}
		
		public class Ret : DrasaBex.IJsonMessage
		{
			/// <summary>
			/// As in the other Wait replies, the patch is not asserted and may be null.
			/// </summary>
			public DrasaBex.DocumentPatch userPatch;
			public Ret( DrasaBex.DocumentPatch userPatch )
			{
				this.userPatch = userPatch;
			}
		}
	}

//RPC message , RankingArena_Cancel

	public class RankingArena_Cancel
	{
		public class Arg : DrasaBex.IJsonMessage
		{
		}
		
		public class Ret : DrasaBex.IJsonMessage
		{
		}
	}

//RPC message , RankingArena_Confirm

	public class RankingArena_Confirm
	{
		public class Arg : DrasaBex.IJsonMessage
		{
		}
		
		public class Ret : DrasaBex.IJsonMessage
		{
		}
	}

//RPC message , RankingArena_FinishDuel

	public class RankingArena_FinishDuel
	{
		public class Arg : DrasaBex.IJsonMessage
		{
			public EvtaRel.DuelFinishRecord finishRecord;
			public Arg( EvtaRel.DuelFinishRecord finishRecord )
			{
				this.finishRecord = finishRecord;
			}
		}
		
		public class Ret : DrasaBex.IJsonMessage
		{
			public DrasaBex.DocumentPatch userPatch;
			public System.Nullable<PVPResult> serverResult;
			/// <summary>
			/// Patch required and result optional, matching the FinishDuel replies of the other
			/// modes.
			/// </summary>
			public Ret( DrasaBex.DocumentPatch userPatch, System.Nullable<PVPResult> serverResult )
			{
				this.userPatch = userPatch;
				this.serverResult = serverResult;
				DrasaBex.Assert.IsNotNull( userPatch, "must not be null: userPatch DocumentPatch" );
			}
		}
	}

//RPC message , RankingArena_IsInQueue

	public class RankingArena_IsInQueue
	{
		public class Arg : DrasaBex.IJsonMessage
		{
		}
		
		public class Ret : DrasaBex.IJsonMessage
		{
			public System.Boolean inQueue;
			public Ret( System.Boolean inQueue )
			{
				this.inQueue = inQueue;
			}
		}
	}

//RPC message , RankingArena_ReadRanking

	public class RankingArena_ReadRanking
	{
		public class Arg : DrasaBex.IJsonMessage
		{
		}
		
		public class Ret : DrasaBex.IJsonMessage
		{
			public PVPRanker myInfo;
			public System.Nullable<System.Int32> totalCount;
			public System.Collections.Generic.List<PVPRanker> topRankers;
			public System.Collections.Generic.List<PVPRanker> nearbyRankers;
			public System.Collections.Generic.List<PVPRanker> friends;
			public System.Collections.Generic.Dictionary<System.Int64, UserCacheItem> userCaches;
			/// <summary>
			/// Same optional fields as the other ranking replies; only userCaches is asserted.
			/// </summary>
			public Ret( PVPRanker myInfo, System.Nullable<System.Int32> totalCount, System.Collections.Generic.List<PVPRanker> topRankers, System.Collections.Generic.List<PVPRanker> nearbyRankers, System.Collections.Generic.List<PVPRanker> friends, System.Collections.Generic.Dictionary<System.Int64, UserCacheItem> userCaches )
			{
				this.myInfo = myInfo;
				this.totalCount = totalCount;
				this.topRankers = topRankers;
				this.nearbyRankers = nearbyRankers;
				this.friends = friends;
				this.userCaches = userCaches;
				DrasaBex.Assert.IsNotNull( userCaches, "must not be null: userCaches Dictionary<long, UserCacheItem>" );
			}
		}
	}

//RPC message , RankingArena_ReadTopRanking

	public class RankingArena_ReadTopRanking
	{
		public class Arg : DrasaBex.IJsonMessage
		{
			public System.Int32 from;
			/// <summary>
			/// from is stored as given, with no range check.
			/// </summary>
			public Arg( System.Int32 from )
			{
				this.from = from;
			}
		}
		
		public class Ret : DrasaBex.IJsonMessage
		{
			public System.Collections.Generic.List<PVPRanker> result;
			public System.Collections.Generic.Dictionary<System.Int64, UserCacheItem> userCaches;
			public Ret( System.Collections.Generic.List<PVPRanker> result, System.Collections.Generic.Dictionary<System.Int64, UserCacheItem> userCaches )
			{
				this.result = result;
				this.userCaches = userCaches;
				DrasaBex.Assert.IsNotNull( userCaches, "must not be null: userCaches Dictionary<long, UserCacheItem>" );
			}
		}
	}

//RPC message , RankingArena_ReceiveReward

	public class RankingArena_ReceiveReward
	{
		public class Arg : DrasaBex.IJsonMessage
		{
		}
		
		public class Ret : DrasaBex.IJsonMessage
		{
			public DrasaBex.DocumentPatch userPatch;
			public Ret( DrasaBex.DocumentPatch userPatch )
			{
				this.userPatch = userPatch;
				DrasaBex.Assert.IsNotNull( userPatch, "must not be null: userPatch DocumentPatch" );
			}
		}
	}

//RPC message , RankingArena_ReadRewardInfo

	public class RankingArena_ReadRewardInfo
	{
		public class Arg : DrasaBex.IJsonMessage
		{
		}
		
		public class Ret : DrasaBex.IJsonMessage
		{
			public System.Boolean available;
			public System.Nullable<System.Int32> rank;
			public SeasonRecordRow record;
			/// <summary>
			/// No field is asserted, so rank may have no value and record may be null whatever
			/// available holds.
			/// </summary>
			public Ret( System.Boolean available, System.Nullable<System.Int32> rank, SeasonRecordRow record )
			{
				this.available = available;
				this.rank = rank;
				this.record = record;
			}
		}
	}

//RPC message , RankingArena_ReadSeasonRecord

	public class RankingArena_ReadSeasonRecord
	{
		public class Arg : DrasaBex.IJsonMessage
		{
		}
		
		public class Ret : DrasaBex.IJsonMessage
		{
			public DrasaBex.DocumentPatch userPatch;
			public SeasonRecordRow record;
			/// <summary>
			/// record is required and userPatch may be null here.
			/// </summary>
			public Ret( DrasaBex.DocumentPatch userPatch, SeasonRecordRow record )
			{
				this.userPatch = userPatch;
				this.record = record;
				DrasaBex.Assert.IsNotNull( record, "must not be null: record SeasonRecordRow" );
			}
		}
	}

//RPC message , Friend_InviteFriend

	public class Friend_InviteFriend
	{
		public class Arg : DrasaBex.IJsonMessage
		{
			public System.String targetUserName;
			/// <summary>
			/// targetUserName is asserted non-null; only null is rejected, so an empty name or a
			/// name that matches no user gets past this constructor.
			/// </summary>
			public Arg( System.String targetUserName )
			{
				this.targetUserName = targetUserName;
				DrasaBex.Assert.IsNotNull( targetUserName, "must not be null: targetUserName string" );
			}
		}
		
		public class Ret : DrasaBex.IJsonMessage
		{
			public DrasaBex.DocumentPatch userPatch;
			/// <summary>
			/// Each friend reply returns only a required user patch.
			/// </summary>
			public Ret( DrasaBex.DocumentPatch userPatch )
			{
				this.userPatch = userPatch;
				DrasaBex.Assert.IsNotNull( userPatch, "must not be null: userPatch DocumentPatch" );
			}
		}
	}

//RPC message , Friend_CancelInviteFriend

	public class Friend_CancelInviteFriend
	{
		public class Arg : DrasaBex.IJsonMessage
		{
			public System.String targetUserName;
			/// <summary>
			/// CancelInviteFriend names the same side as InviteFriend, the user who received the
			/// invitation.
			/// </summary>
			public Arg( System.String targetUserName )
			{
				this.targetUserName = targetUserName;
				DrasaBex.Assert.IsNotNull( targetUserName, "must not be null: targetUserName string" );
			}
		}
		
		public class Ret : DrasaBex.IJsonMessage
		{
			public DrasaBex.DocumentPatch userPatch;
			public Ret( DrasaBex.DocumentPatch userPatch )
			{
				this.userPatch = userPatch;
				DrasaBex.Assert.IsNotNull( userPatch, "must not be null: userPatch DocumentPatch" );
			}
		}
	}

//RPC message , Friend_AcceptFriend

	public class Friend_AcceptFriend
	{
		public class Arg : DrasaBex.IJsonMessage
		{
			public System.String invitingUserName;
			/// <summary>
			/// AcceptFriend and RejectFriend name the inviting user, while the invite, cancel and
			/// delete calls name the target user; the field name shows which side of the invitation
			/// the string refers to.
			/// </summary>
			public Arg( System.String invitingUserName )
			{
				this.invitingUserName = invitingUserName;
				DrasaBex.Assert.IsNotNull( invitingUserName, "must not be null: invitingUserName string" );
			}
		}
		
		public class Ret : DrasaBex.IJsonMessage
		{
			public DrasaBex.DocumentPatch userPatch;
			public Ret( DrasaBex.DocumentPatch userPatch )
			{
				this.userPatch = userPatch;
				DrasaBex.Assert.IsNotNull( userPatch, "must not be null: userPatch DocumentPatch" );
			}
		}
	}

//RPC message , Friend_RejectFriend

	public class Friend_RejectFriend
	{
		public class Arg : DrasaBex.IJsonMessage
		{
			public System.String invitingUserName;
			/// <summary>
			/// Same check as AcceptFriend: the inviting user's name must not be null.
			/// </summary>
			public Arg( System.String invitingUserName )
			{
				this.invitingUserName = invitingUserName;
				DrasaBex.Assert.IsNotNull( invitingUserName, "must not be null: invitingUserName string" );
			}
		}
		
		public class Ret : DrasaBex.IJsonMessage
		{
			public DrasaBex.DocumentPatch userPatch;
			public Ret( DrasaBex.DocumentPatch userPatch )
			{
				this.userPatch = userPatch;
				DrasaBex.Assert.IsNotNull( userPatch, "must not be null: userPatch DocumentPatch" );
			}
		}
	}

//RPC message , Friend_DeleteFriend

	public class Friend_DeleteFriend
	{
		public class Arg : DrasaBex.IJsonMessage
		{
			public System.String targetUserName;
			/// <summary>
			/// DeleteFriend uses the target user's name, asserted non-null like the other friend
			/// requests.
			/// </summary>
			public Arg( System.String targetUserName )
			{
				this.targetUserName = targetUserName;
				DrasaBex.Assert.IsNotNull( targetUserName, "must not be null: targetUserName string" );
			}
		}
		
		public class Ret : DrasaBex.IJsonMessage
		{
			public DrasaBex.DocumentPatch userPatch;
			/// <summary>
			/// As in the other friend replies, the patch is the reply's only field and is required.
			/// </summary>
			public Ret( DrasaBex.DocumentPatch userPatch )
			{
				this.userPatch = userPatch;
				DrasaBex.Assert.IsNotNull( userPatch, "must not be null: userPatch DocumentPatch" );
			}
		}
	}
}
