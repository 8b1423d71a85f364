/*
 * Request and reply pairs for arena calls: queueing with a deck, cancelling, confirming, finishing
 * a duel, checking queue status, reading rankings, claiming rewards, and reading reward info and
 * the season record. Each call is a class with a nested Arg and Ret, both marked IJsonMessage.
 * Several Ret constructors store their fields and then assert that one field is not null. The
 * remaining fields, including the nullable counts, ranks and results, may still be null.
 */
using EvtaRel;
using DrasaBex;
using System.Collections.Generic;

namespace ClientMV.Protocol
{
    /// <summary>
    /// Queue request; the reply returns a user document patch.
    /// </summary>
    public class SakaarArena_Wait
    {
        public class Arg : IJsonMessage
        {
            /// <summary>
            /// The deck index is passed unchanged, with no range check here.
            /// </summary>
            public int deckIndex;

            public Arg(int deckIndex)
            {
                this.deckIndex = deckIndex;
            }
        }

        public class Ret : IJsonMessage
        {
            public DocumentPatch userPatch;


            /// <summary>
            /// Unlike the other patch replies, this constructor does not assert that userPatch is
            /// non-null.
            /// </summary>
            public Ret(DocumentPatch userPatch)
            {
                this.userPatch = userPatch;
            }
        }
    }


    public class SakaarArena_Cancel
    {
        public class Arg : IJsonMessage
        {
            /// <summary>
            /// Empty argument: the cancel call carries no data either way.
            /// </summary>
            public Arg() { }
        }
        public class Ret : IJsonMessage
        {
            public Ret() { }
        }
    }


    public class SakaarArena_Confirm
    {
        public class Arg : IJsonMessage
        {
            /// <summary>
            /// Confirm also carries no data in either direction.
            /// </summary>
            public Arg() { }
        }
        public class Ret : IJsonMessage
        {
            public Ret() { }
        }
    }


    public class SakaarArena_FinishDuel
    {
        public class Arg : IJsonMessage
        {
            /// <summary>
            /// The duel's finish record is sent as the only argument.
            /// </summary>
            public DuelFinishRecord finishRecord;

            public Arg(DuelFinishRecord finishRecord)
            {
                this.finishRecord = finishRecord;
            }
        }

        public class Ret : IJsonMessage
        {
            public DocumentPatch userPatch;
            /// <summary>
            /// Nullable, so a reply without a result leaves this with no value and callers must
            /// check it.
            /// </summary>
            public PVPResult? serverResult;


            public Ret(DocumentPatch userPatch, PVPResult? serverResult)
            {
                this.userPatch = userPatch;
                this.serverResult = serverResult;
                // The assert runs after both fields are set and covers only userPatch.
                Assert.IsNotNull(userPatch, "must not be null: userPatch DocumentPatch");
            }
        }
    }


    public class SakaarArena_IsInQueue
    {
        public class Arg : IJsonMessage
        {
            public Arg() { }
        }
        public class Ret : IJsonMessage
        {
            /// <summary>
            /// True when the server reports the user as queued.
            /// </summary>
            public bool inQueue;

            public Ret(bool inQueue)
            {
                this.inQueue = inQueue;
            }
        }
    }


    public class SakaarArena_ReadRanking
    {
        public class Arg : IJsonMessage
        {
            public Arg() { }
        }

        public class Ret : IJsonMessage
        {
            /// <summary>
            /// The caller's own ranking entry is stored without a null check.
            /// </summary>
            public PVPRanker myInfo;
            /// <summary>
            /// Nullable, so callers must handle a reply with no count.
            /// </summary>
            public int? totalCount;
            /// <summary>
            /// The three ranker lists are not asserted, so any of them may be null.
            /// </summary>
            public List<PVPRanker> topRankers;
            public List<PVPRanker> nearbyRankers;
            public List<PVPRanker> friends;
            /// <summary>
            /// Keyed by a long ID. This is the only field here that is asserted non-null.
            /// </summary>
            public Dictionary<long, UserCacheItem> userCaches;


            public Ret(PVPRanker myInfo, int? totalCount, List<PVPRanker> topRankers, List<PVPRanker> nearbyRankers,
                List<PVPRanker> friends, Dictionary<long, UserCacheItem> userCaches)
            {
                this.myInfo = myInfo;
                this.totalCount = totalCount;
                this.topRankers = topRankers;
                this.nearbyRankers = nearbyRankers;
                this.friends = friends;
                this.userCaches = userCaches;
                Assert.IsNotNull(userCaches, "must not be null: userCaches Dictionary<long, UserCacheItem>");
            }

        }
    }

    public class SakaarArena_ReadTopRanking
    {
        public class Arg : IJsonMessage
        {
            /// <summary>
            /// The start position of the requested slice, passed unchanged with no check that it is
            /// non-negative.
            /// </summary>
            public int from;

            public Arg(int from)
            {
                this.from = from;
            }
        }

        public class Ret : IJsonMessage
        {
            public List<PVPRanker> result;
            /// <summary>
            /// The cache dictionary is asserted non-null, but the result list is not.
            /// </summary>
            public Dictionary<long, UserCacheItem> userCaches;


            public Ret(List<PVPRanker> result, Dictionary<long, UserCacheItem> userCaches)
            {
                this.result = result;
                this.userCaches = userCaches;
                Assert.IsNotNull(userCaches, "must not be null: userCaches Dictionary<long, UserCacheItem>");
            }
        }
    }


    public class SakaarArena_ReceiveReward
    {
        public class Arg : IJsonMessage
        {
            public Arg() { }

        }
        public class Ret : IJsonMessage
        {
            public DocumentPatch userPatch;


            public Ret(DocumentPatch userPatch)
            {

                this.userPatch = userPatch;
                // Claiming a reward must return a patch; a null patch fails the assert.
                Assert.IsNotNull(userPatch, "must not be null: userPatch DocumentPatch");
            }
        }
    }


    public class SakaarArena_ReadRewardInfo
    {
        public class Arg : IJsonMessage
        {
            public Arg() { }
        }
        public class Ret : IJsonMessage
        {
            /// <summary>
            /// The available flag, a nullable rank and the record are stored with no assert, so the
            /// record may be null here, unlike in ReadSeasonRecord.
            /// </summary>
            public bool available;
            public int? rank;
            public SeasonRecordRow record;


            public Ret(bool available, int? rank, SeasonRecordRow record)
            {
                this.available = available;
                this.rank = rank;
                this.record = record;
            }
        }
    }


    public class SakaarArena_ReadSeasonRecord
    {
        public class Arg : IJsonMessage
        {
            public Arg() { }
        }

        public class Ret : IJsonMessage
        {
            public DocumentPatch userPatch;
            public SeasonRecordRow record;

            /// <summary>
            /// Only the record is asserted here, so userPatch may be null in this reply.
            /// </summary>
            public Ret(DocumentPatch userPatch, SeasonRecordRow record)
            {
                this.userPatch = userPatch;
                this.record = record;
                Assert.IsNotNull(record, "must not be null: record SeasonRecordRow");
            }
        }
    }
}
