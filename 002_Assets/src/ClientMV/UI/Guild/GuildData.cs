/*
 * Data holders for the guild screens: basic identity, options, a detail aggregate, and several
 * kinds of chat entry. Copy constructors build new nested objects, and GuildDetailData copies each
 * member through GetCopiedMemberList, so a popup can change a copy's members without touching the
 * source. Text getters pass stored text through censored-word filtering for the current target
 * language on every read, while setters store the raw text.
 */
using static ClientMV.Data.DB;
using DrasaBex;
using Melvezo;
using System.Collections.Generic;

namespace ClientMV.UI.Guild
{
    #region class GuildBasicData
    public class GuildBasicData
    {
        public string ID;
        public string GuildName;

        public GuildBasicData()
        {

        }

        /// <summary>
        /// A null copy throws when its fields are read.
        /// </summary>
        public GuildBasicData(GuildBasicData copy)
        {
            this.ID = copy.ID;
            this.GuildName = copy.GuildName;
        }
    }
    #endregion class GuildBasicData

    #region class GuildOptionData
    public class GuildOptionData
    {
        public GuildOptionData()
        {

        }

        public GuildOptionData(GuildOptionData copy)
        {
            this.EmblemName = copy.EmblemName;
            // Reading copy.Notice goes through the censoring getter, so the new object stores
            // already-censored text, not the raw notice.
            this.Notice = copy.Notice;
            this.Location = copy.Location;
            this.LimitType = copy.LimitType;
            this.OpenType = copy.OpenType;
            this.MinLimitLevel = copy.MinLimitLevel;
            this.MaxLimitLevel = copy.MaxLimitLevel;
        }

        public string EmblemName;
        private string notice;
        public string Location;
        public LimitType LimitType;
        public OpenType OpenType;
        public int MinLimitLevel;
        public int MaxLimitLevel;

        /// <summary>
        /// Filtering happens on each get, so a change of target language affects later reads
        /// without re-setting the value.
        /// </summary>
        public string Notice
        {
            get { return CensoredWordDataRepository.GetCensoredChat(LocalizationDataRepository.TargetLanguage, notice); }
            set { notice = value; }
        }
    }
    #endregion class GuildOptionData

    #region class GuildDetailData
    public class GuildDetailData
    {
        public GuildDetailData()
        {
            BasicData = new GuildBasicData();
            OptionData = new GuildOptionData();
            MemberList = new List<GuildMemberScrollData>();
        }

        public GuildDetailData(GuildDetailData copy)
        {
            // Nested basic and option data are cloned, so edits to the copy stay out of the
            // source.
            this.BasicData = new GuildBasicData(copy.BasicData);
            this.OptionData = new GuildOptionData(copy.OptionData);
            this.MemberList = new List<GuildMemberScrollData>();
            // Replaces the empty list created just above with a per-item copy of the source
            // members.
            this.MemberList = copy.GetCopiedMemberList();
            this.GuildMasterName = copy.GuildMasterName;
            GuildLevel = copy.GuildLevel;
            GuildExp = copy.GuildExp;
            MaxExp = copy.MaxExp;
            MemberCount = copy.MemberCount;
            MaxMember = copy.MaxMember;
            WeeklySurpport = copy.WeeklySurpport;
        }

        public GuildBasicData BasicData;
        public GuildOptionData OptionData;
        public string GuildMasterName;
        public int GuildLevel;
        public int GuildExp;
        public int MaxExp;
        public int MemberCount;
        public int MaxMember;
        public int WeeklySurpport;
        public List<GuildMemberScrollData> MemberList;

        public List<GuildMemberScrollData> GetCopiedMemberList()
        {
            List<GuildMemberScrollData> result = new List<GuildMemberScrollData>();
            // Each member is rebuilt through its copy constructor; a null MemberList throws here.
            foreach(GuildMemberScrollData item in MemberList)
            {
                result.Add(new GuildMemberScrollData(item));
            }
            return result;
        }
    }
    #endregion class GuildDetailData

    #region class ChatData_Chat
    public class ChatData_Chat : IChatData, IScrollItemData
    {
        public ChatData_Chat() { }

        public ChatData_Chat(ChatData_Chat copy)
        {
            this.ChatType = copy.ChatType;
            CharacterName = copy.CharacterName;
            CharacterIconName = copy.CharacterIconName;
            FlagIconName = copy.FlagIconName;
            // Copies the filtered text from the getter, so the copy holds censored text as its raw
            // value.
            ChatText = copy.ChatText;
            dateTime = copy.dateTime;
            ChatIndex = copy.ChatIndex;
        }

        public ChatType ChatType
        {
            get; set;
        }

        public string CharacterName;
        public string CharacterIconName;
        public string FlagIconName;
        public string ChatText
        {
            get { return CensoredWordDataRepository.GetCensoredChat(LocalizationDataRepository.TargetLanguage, chatText); }
            set { chatText = value; }
        }
        private string chatText;
        public Timestamp dateTime;

        public long ChatIndex
        {
            get; set;
        }
    }
    #endregion class ChatData_Chat

    #region class ChatData_Notice
    public class ChatData_Notice : IChatData, IScrollItemData
    {
        public ChatData_Notice() { }

        public ChatData_Notice(ChatData_Notice copy)
        {
            this.ChatType = copy.ChatType;
            NoticeType = copy.NoticeType;
            // Only the array reference is copied, so both objects share the same Params array.
            Params = copy.Params;
            // The setter ignores its value; this object's text always comes from NoticeType and
            // Params.
            ChatText = copy.ChatText;
            ChatIndex = copy.ChatIndex;
        }

        public ChatType ChatType
        {
            get; set;
        }
        public string NoticeType { get; set; }
        public object[] Params { get; set; }

        /// <summary>
        /// Builds the text on every read from NoticeType. Unknown types give an empty string.
        /// Example: "Kick" with Params {"A"} formats the Kick template with "A". The grade types
        /// use Params[0] plus the translated grade name, so "Elder" also looks up
        /// Text/Guild/Grade/Elder; there a null or empty Params throws.
        /// </summary>
        public string ChatText
        {
            get
            {
                string strResult = string.Empty;
                switch (NoticeType)
                {
                    case "RoomCreated":
                        strResult = LocalizationDataRepository.TranslateText("Text/Guild/System/Create");
                        break;
                    case "Join":
                        strResult = string.Format(KoreanFormatter.CurrentInfo, LocalizationDataRepository.TranslateText("Text/Guild/System/Join"), Params);
                        break;
                    case "Quit":
                        strResult = string.Format(KoreanFormatter.CurrentInfo, LocalizationDataRepository.TranslateText("Text/Guild/System/Quit"), Params);
                        break;
                    case "Kick":
                        strResult = string.Format(KoreanFormatter.CurrentInfo, LocalizationDataRepository.TranslateText("Text/Guild/System/Kick"), Params);
                        break;
                    case "Member":
                    case "Elder":
                    case "CoLeader":
                    case "Leader":
                        strResult = string.Format(KoreanFormatter.CurrentInfo, LocalizationDataRepository.TranslateText("Text/Guild/System/ChangeGrade"), Params[0], LocalizationDataRepository.TranslateText($"Text/Guild/Grade/{NoticeType}"));
                        break;
                    case "LevelUp":
                        strResult = string.Format(KoreanFormatter.CurrentInfo, LocalizationDataRepository.TranslateText("Text/Guild/System/GuildLevelUp"), Params);
                        break;
                }
                return strResult;
            }
            set { }
        }

        public long ChatIndex
        {
            get; set;
        }
    }
    #endregion class ChatData_Notice

    #region class ChatData_RequestCard
    public class ChatData_RequestCard : IChatData, IScrollItemData
    {
        public long UserId;
        public string UserName;
        public string CardName;
        public int Count;
        public int MaxCount;

        public ClientMV.Protocol.CardRow CardRow;

        public DrasaBex.Timestamp Expire;

        public bool IsMyReqeust;
        public bool Dominateable;


        public ChatData_RequestCard() { }

        public ChatData_RequestCard(ChatData_RequestCard copy)
        {
            this.ChatType = copy.ChatType;
            // As in the chat copy, the censored text becomes the copy's stored text.
            ChatText = copy.ChatText;
            ChatIndex = copy.ChatIndex;
            UserId = copy.UserId;
            UserName = copy.UserName;
            Count = copy.Count;
            MaxCount = copy.MaxCount;
            CardRow = copy.CardRow;
            Expire = copy.Expire;
            IsMyReqeust = copy.IsMyReqeust;
            CardName = copy.CardName;
            Dominateable = copy.Dominateable;
        }

        public ChatType ChatType
        {
            get; set;
        }

        public string ChatText
        {
            get { return CensoredWordDataRepository.GetCensoredChat(LocalizationDataRepository.TargetLanguage, chatText); }
            set { chatText = value; }
        }
        private string chatText;

        public long ChatIndex
        {
            get; set;
        }
    }
    #endregion class ChatData_RequestCard

    #region class ChatData_GuildLevelUp
    public class ChatData_GuildLevelUp : IChatData, IScrollItemData
    {
        public ChatData_GuildLevelUp() { }

        public ChatType ChatType
        {
            get; set;
        }

        public int GuildLevel;

        /// <summary>
        /// Derived from GuildLevel on each read. Example: GuildLevel 5 fills the GuildLevelUp
        /// template with 5. Assigned values are ignored.
        /// </summary>
        public string ChatText
        {
            get { return string.Format(LocalizationDataRepository.TranslateText("Text/Guild/System/GuildLevelUp"), GuildLevel); }
            set { }
        }

        public long ChatIndex
        {
            get; set;
        }
    }
    #endregion class ChatData_GuildLevelUp
}
