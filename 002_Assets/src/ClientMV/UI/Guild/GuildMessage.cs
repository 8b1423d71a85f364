/*
 * Declares the guild messages that the guild screens dispatch and handle, grouped as nested
 * classes of GuildMessage. MessageBase types carry only a payload. RequestBase types add fields
 * marked [Reply] for the answer, and QueryBase types mark theirs [QueryReply]. GuildOptionUI, for
 * example, calls Query() on GetLocationList and reads its list only when that returns true.
 */
using Melvezo;
using System;
using System.Collections.Generic;
using ClientMV.UI;
using ClientMV.Localization;
using ClientMV.Sound;
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using ClientMV.Protocol;
using ClientMV;
using EvtaRel;
using UObject = UnityEngine.Object;
using Random = UnityEngine.Random;

namespace ClientMV.UI.Guild
{
    public class GuildMessage
    {
        public class ChangeTab : MessageBase { public GuildTabUI.Tab Tab; }

        public class Call_GuildEtcPopup : MessageBase { }
        public class Call_GuildGradePopup : MessageBase { }
        public class Call_GuildJoinRequestPopup : MessageBase { }
        public class Call_GuildOptionPopup : MessageBase { }
        public class Call_GuildJoinPopup : MessageBase { public GuildBasicData GuildBasicData; }

        public class Call_RequestCardListPopup : MessageBase { }

        public class Call_CreateGuildPopup : MessageBase { }

        /// <summary>
        /// The guild name and its option set travel together, and IsSuccess is the only field
        /// marked as the reply.
        /// </summary>
        public class CreateGuild : RequestBase { public string GuildName; public GuildOptionData CreateData; [Reply] public bool IsSuccess; }
        public class ApplyGuild : MessageBase { public GuildBasicData GuildBasicData; public string IntroduceText; }

        public class LeaveGuild : MessageBase { }
        public class DisbandGuild : MessageBase { }
        public class AcceptJoin : MessageBase { public string UserName; }
        public class RejectJoin : MessageBase { public string UserName; }
        /// <summary>
        /// Dispatched by GuildOptionPopup with the values that GuildOptionUI.GetData reads back
        /// from the form.
        /// </summary>
        public class ChangeGuildOptionData : MessageBase { public GuildOptionData OptionData; }
        /// <summary>
        /// Dispatched by GuildNoticePopup with the input field text exactly as typed, so Notice can
        /// be empty.
        /// </summary>
        public class ChangeGuildNotice : MessageBase { public string Notice; }
        public class ChangeMemberGrade : MessageBase { public GuildMemberScrollData MemberData; }
        public class KickMember : MessageBase { public string MemberName; }

        public class RequestSearchedGuildList : RequestBase { public string GuildName; [Reply] public List<GuildDetailData> SearchedDataList; }
        public class RequestRecommendGuild : RequestBase { [Reply] public List<GuildDetailData> RecommendDataList; }

        public class RequestChatDataList : RequestBase { [Reply] public List<IChatData> ChatDataList; }
        public class RequestPrevChatDataList : RequestBase { [Reply] public List<IChatData> ChatDataList; }
        public class SendChatData : MessageBase { public IChatData ChatData; }
        public class RequestCard : MessageBase { public CardRow CardRow; }
        /// <summary>
        /// The chat entry being answered is identified by ChatIndex, alongside the user ID and the
        /// card name.
        /// </summary>
        public class SupportCard : MessageBase { public long UserID; public long ChatIndex; public string CardName; }

        public class CardRequestable : QueryBase { public CardRarity CardRarity; }


        public class JoiningGuild : MessageBase { public bool IsJoin; }

        public class ReceiveChatData : MessageBase { public IChatData ChatData; }
        public class RemoveChatItem : MessageBase { public long ChatIndex; }
        /// <summary>
        /// Carries both the index to look up and the replacement data, whereas RemoveChatItem needs
        /// only the index.
        /// </summary>
        public class UpdateChatItem : MessageBase { public long ChatIndex; public IChatData ChatData; }

        public class UpdateJoinRequestReddotUI : MessageBase { }
        public class UpdateCardRequestChat : MessageBase { }

        /// <summary>
        /// GuildOptionUI.ResetOption reads entry 0 of LocationDataList whenever Query() returns
        /// true, so an answer that reports success needs at least one location.
        /// </summary>
        public class GetLocationList : QueryBase { [QueryReply] public List<GuildLocationData> LocationDataList; }
        /// <summary>
        /// Handled by GuildOptionUI.OnSelectLocation, which stores the string as the chosen
        /// location and shows it on the location button label.
        /// </summary>
        public class SelectLocation : MessageBase { public string SelectedLocation; }
    }
}
