/*
 * Turns a guild inbox payload, a JSON array whose first element is a string tag, into a typed
 * GuildMessage subclass. Parse switches on the tag, reads positional arguments for the tags that
 * carry data, and returns the built message. A data-carrying tag with too few elements is logged
 * and yields null, while a null or unrecognized tag throws. The subclasses only hold those
 * arguments.
 */
using System;
using System.Linq;
using Melvezo;
using UnityEngine;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace ClientMV
{
    /// <summary>
    /// InboxType.Guild의 서버 -> 클라메시지용 클래스
    /// </summary>
    class GuildMessage : MessageBase
    {
        public GuildMessage() { }

        /// <summary>
        /// Example: ["level_and_exp_changed", 5, 1200] yields a GuildLevelExpUpMessage with Level 5
        /// and Exp 1200, and ["kicked"] yields a GuildKickedMessage with no fields.
        /// </summary>
        public static GuildMessage Parse(String msg)
        {
            var array = Newtonsoft.Json.Linq.JArray.Parse(msg);
            GuildMessage result = null;

            // A JSON null first element gives a null tag, which skips the switch and ends at the
            // throw below.
            var tag = array[0].Value<string>();
            if (tag is not null)
            {
                switch (tag)
                {
                    case "accepted": result = new GuildAcceptedMessage(); break;
                    case "kicked": result = new GuildKickedMessage(); break;
                    case "rejected": result = new GuildJoinRejectMessage(); break;
                    case "level_and_exp_changed":
                        // Level and exp sit at positions 1 and 2, so an array of fewer than three
                        // elements returns null rather than throwing.
                        if (array.Count < 3)
                        {
                            Debug.LogErrorFormat("InboxType.Guild[{0}]에 잘못된 형식의 msg가 전달 되었습니다.", tag);
                            return null;
                        }

                        var levelMessage = new GuildLevelExpUpMessage();
                        levelMessage.Level = array[1].Value<int>();
                        levelMessage.Exp = array[2].Value<int>();
                        result = levelMessage;
                        break;
                    // All three tags build the same GuildJoinRequestedMessage carrying the current
                    // request count, so receivers cannot tell them apart.
                    case "join_requested":
                    case "join_canceled":
                    case "join_rejected":
                        if (array.Count < 2)
                        {
                            Debug.LogErrorFormat("InboxType.Guild[{0}]에 잘못된 형식의 msg가 전달 되었습니다.", tag);
                            return null;
                        }
                        var join = new GuildJoinRequestedMessage();
                        join.JoinRequestCount = array[1].Value<int>();
                        result = join;
                        break;
                    case "card_donated":
                        if (array.Count < 2)
                        {
                            Debug.LogErrorFormat("InboxType.Guild[{0}]에 잘못된 형식의 msg가 전달 되었습니다.", tag);
                            return null;
                        }
                        var card_donated = new GuildCardDonatedMessage();
                        // The second element must be a JSON object; any other token type makes
                        // this cast throw InvalidCastException.
                        card_donated.Patch = ((Newtonsoft.Json.Linq.JObject)array[1]).ToObject<DrasaBex.DocumentPatch>();
                        result = card_donated;
                        break;
                }
            }

            // Only tags outside the switch reach here with null, because the short-array cases
            // have already returned.
            if(result is null)
            {
                throw new Exception("InboxType.Guild - 알 수 없는 메시지 타입: " + tag);
            }

            return result;
        }
    }

    /// <summary>
    /// 길드 가입이 승인되었습니다.
    /// </summary>
    class GuildAcceptedMessage : GuildMessage
    {
        public GuildAcceptedMessage() { }
    }

    /// <summary>
    /// 길드원으로 부터 추방되었습니다.
    /// </summary>
    class GuildKickedMessage : GuildMessage
    {
        public GuildKickedMessage() { }
    }

    /// <summary>
    /// 길드 가입이 거부되었습니다.
    /// </summary>
    class GuildJoinRejectMessage : GuildMessage
    {
        public GuildJoinRejectMessage() { }
    }

    /// <summary>
    /// 길드의 레벨과 경험치가 상승되었습니다.
    /// </summary>
    class GuildLevelExpUpMessage : GuildMessage
    {
        public int Level;
        public int Exp;

        public GuildLevelExpUpMessage() { }
    }

    /// <summary>
    /// 길드 가입 신청 목록 수가 변경되었습니다.
    /// </summary>
    class GuildJoinRequestedMessage : GuildMessage
    {
        /// <summary>
        /// The handler shows the join-request indicator when this is positive and hides it at zero.
        /// </summary>
        public int JoinRequestCount;

        public GuildJoinRequestedMessage() { }
    }

    /// <summary>
    /// 길드 카드 기부가 발생했습니다.
    /// </summary>
    class GuildCardDonatedMessage : GuildMessage
    {
        /// <summary>
        /// The handler patches the server data document with this only when it is not null.
        /// </summary>
        public DrasaBex.DocumentPatch Patch;

        public GuildCardDonatedMessage() { }
    }
}
