/*
 * Renders one row of the friend list and turns its buttons into friend-module requests. SetData
 * stores the row's FriendScrollData and picks an init routine by FriendType. Each routine sets the
 * row's tab state, leader card, name, level, guild text and online state. The click handlers read
 * that same stored data later, so SetData must run before any button is clicked. Play starts a
 * duel for every type, while the delete, send, cancel, accept and decline buttons act only for
 * user rows.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine.Video;
using Melvezo;
using static Melvezo.GameSystem;
using DG.Tweening;
using ClientMV.Data;
using EvtaRel.Data;
using ClientMV.Localization;
using ClientMV.Sound;

namespace ClientMV.UI.Friend
{
    using static ClientMV.Data.DB;
    public class FriendScrollItem : ScrollItem
    {
        [SceneObject("./")]
        StateSelector.StateSelector_V3 selector;
        [SceneObject("./OnOffLine")]
        StateSelector.StateSelector_V3 connectSelector;
        [SceneObject("./Text_Time")]
        Text timeText;
        [SceneObject("./CARD_Leader")]
        CardView cardView;
        [SceneObject("./CharacterName")]
        Text characterNameText;
        [SceneObject("./Text_LV")]
        Text levelText;
        [SceneObject("./Text_GuildName")]
        Text guildNameText;
        [SceneObject("./GuildEmblem")]
        Image guildEmblem;
        [SceneObject("./PlayButton")]
        Button playButton;
        [SceneObject("./Button_X")]
        Button deleteButton;
        [SceneObject("./FriendRequestButton")]
        Button sendButton;
        [SceneObject("./CancleButton")]
        Button cancelButton;
        [SceneObject("./AcceptButton")]
        Button acceptButton;
        [SceneObject("./DeclineButton")]
        Button declineButton;

        /// <summary>
        /// Row data from the last SetData call; every click handler reads it, so it is null until
        /// SetData runs.
        /// </summary>
        FriendScrollData data;

        protected override void Awake()
        {
            base.Awake();

            // Listeners are attached once; each handler reads the current data field, so binding
            // new data through SetData retargets them without registering again.
            playButton.onClick.AddListener(OnClickPlayButton);
            deleteButton.onClick.AddListener(OnClickDeleteButton);
            sendButton.onClick.AddListener(OnClickSendButton);
            cancelButton.onClick.AddListener(OnClickCancelButton);
            acceptButton.onClick.AddListener(OnClickAcceptButton);
            declineButton.onClick.AddListener(OnClickDeclineButton);
        }

        /// <summary>
        /// 외부 데이터를 불러와 Set하는 로직
        /// </summary>
        public override void SetData(IScrollItemData scrollData)
        {
            this.data = scrollData as FriendScrollData;
            // An unrecognised type only logs a warning, leaving the row's widgets as an earlier
            // bind set them.
            switch (data.FriendType)
            {
                case FriendType.User:
                    InitUser();
                    break;
                case FriendType.Ai:
                    InitAI();
                    break;
                case FriendType.Test:
                    InitTest();
                    break;
                default:
                    Debug.LogWarning($"정의되지 않은 FriendType 입니다. : {data.FriendType}");
                    break;
            }
        }

        /// <summary>
        /// 유저 셋팅
        /// </summary>
        void InitUser()
        {
            // The tab enum's name is used directly as the selector state key, so a Friend tab
            // selects the state named "Friend".
            selector.Set(data.FriendTab.ToString());
            // The leader card changes only when the profile image key is set and resolves to card
            // data; otherwise the card view keeps what it showed before.
            if (!data.UserCache.profileImage.IsNullOrEmpty())
            {
                var cardData = CardDataRepository.GetCardData(data.UserCache.profileImage);
                if (cardData != null)
                {
                    cardView.Set(cardData, 1, 0);
                }
            }
            FontManager.CheckDefaultFont(timeText).text = string.Empty;
            FontManager.CheckDefaultFont(characterNameText).text = data.UserCache.userName;
            FontManager.CheckDefaultFont(levelText).text = $"LV.{data.UserCache.level}";

            // Online status is worked out only on the friend tab; other tabs, such as the
            // Recommend rows built by the search popup, show Online and leave the play button's
            // interactable state as it was.
            if (data.FriendTab == FriendListType.Friend)
            {
                bool isOnline = data.OnlineFriend != null;
                // Any status value counts as in battle. No OnlineFriend gives Offline with play
                // disabled; an OnlineFriend with no status gives Online with play enabled; one
                // with a status gives Online with play disabled.
                bool isInBattle = data.OnlineFriend != null && data.OnlineFriend.status.HasValue;
                connectSelector.Set(isOnline ? "Online" : "Offline");
                playButton.interactable = isOnline && !isInBattle;
            }
            else
            {
                connectSelector.Set("Online");
            }
            
            // The guild emblem is hidden in both branches; only the guild name text differs,
            // showing the cached name for guild members and staying empty otherwise.
            if (data.UserCache.isInGuild)
            {
                FontManager.CheckDefaultFont(guildNameText).text = data.UserCache.guildName;
                guildEmblem.SetActive(false);
            }
            else
            {
                FontManager.CheckDefaultFont(guildNameText).text = string.Empty;
                guildEmblem.SetActive(false);
            }
        }

        /// <summary>
        /// AI 셋팅
        /// </summary>
        void InitAI()
        {
            selector.Set(data.FriendTab.ToString());
            // AI rows use a fixed card key for the leader card and take the shown name from that
            // card's localized alias rather than from the user cache; the level still comes from
            // UserCache.
            var cardData = CardDataRepository.GetCardData("SHIELDTrainingHumanoid");
            if (cardData != null)
            {
                cardView.Set(cardData, 1, 0);
            }
            FontManager.CheckDefaultFont(timeText).text = string.Empty;
            FontManager.CheckDefaultFont(characterNameText).text = LocalizationDataRepository.TranslateText(cardData.currentAliasKey);
            FontManager.CheckDefaultFont(levelText).text = $"LV.{data.UserCache.level}";
            connectSelector.Set("Online");
            FontManager.CheckDefaultFont(guildNameText).text = string.Empty;
            guildEmblem.SetActive(false);
            // Hides the delete button, matching OnClickDeleteButton's early return for non-user
            // rows.
            deleteButton.SetActive(false);
        }

        /// <summary>
        /// Test 셋팅
        /// </summary>
        void InitTest()
        {
            selector.Set(data.FriendTab.ToString());
            // Test rows use a fixed card key but keep the cached user name and level, unlike AI
            // rows.
            var cardData = CardDataRepository.GetCardData("Dummy");
            if (cardData != null)
            {
                cardView.Set(cardData, 1, 0);
            }
            FontManager.CheckDefaultFont(timeText).text = string.Empty;
            FontManager.CheckDefaultFont(characterNameText).text = data.UserCache.userName;
            FontManager.CheckDefaultFont(levelText).text = $"LV.{data.UserCache.level}";
            connectSelector.Set("Online");
            FontManager.CheckDefaultFont(guildNameText).text = string.Empty;
            guildEmblem.SetActive(false);
        }

        void OnClickPlayButton()
        {
            // The click sound plays before the type switch, so it sounds for every row type.
            SoundModule.PlayUISound(UISound.Click, playButton.gameObject);
            switch (data.FriendType)
            {
                case FriendType.User:
                    FriendUIModule.FriendDuelRequest friendDuelRequest = new FriendUIModule.FriendDuelRequest();
                    // User rows ask for a duel with the row's user id, while the friend-management
                    // handlers below identify the target by user name.
                    friendDuelRequest.UserID = data.UserCache.userId;
                    friendDuelRequest.Dispatch(null);
                    break;
                case FriendType.Ai:
                    FriendUIModule.AiDuelRequest aiDuelRequest = new FriendUIModule.AiDuelRequest();
                    // AI rows request a duel on the stage id held by JoinBattleLineModule's
                    // constant.
                    aiDuelRequest.stageId = JoinBattleLineModule.TUTORIAL_AI_PRACTICE_ID;
                    aiDuelRequest.Dispatch(null);
                    break;
                case FriendType.Test:
                    FriendUIModule.AiDuelRequest req = new FriendUIModule.AiDuelRequest();
                    // Test rows read their stage id from the config key TestStageId at click time,
                    // so a config change applies on the next click.
                    req.stageId = GameSystem.Config.GetInt("TestStageId");
                    req.Dispatch(null);
                    break;
            }
        }

        void OnClickDeleteButton()
        {
            SoundModule.PlayUISound(UISound.Click, deleteButton.gameObject);
            // Friend management applies only to user rows; AI and test rows still hear the click
            // sound but send nothing.
            if (data.FriendType != FriendType.User)
                return;

            FriendUIModule.DeleteFriendRequest friendDeleteReq = new FriendUIModule.DeleteFriendRequest();
            friendDeleteReq.FriendName = data.UserCache.userName;
            friendDeleteReq.Dispatch(null);
        }

        void OnClickSendButton()
        {
            SoundModule.PlayUISound(UISound.Click, sendButton.gameObject);
            if (data.FriendType != FriendType.User)
                return;

            FriendUIModule.SendFriendRequest sendFriendRequest = new FriendUIModule.SendFriendRequest();
            sendFriendRequest.FriendName = data.UserCache.userName;
            sendFriendRequest.Dispatch(null);
        }

        void OnClickCancelButton()
        {
            SoundModule.PlayUISound(UISound.Cancel, cancelButton.gameObject);
            if (data.FriendType != FriendType.User)
                return;

            FriendUIModule.CancelFriendRequest cancelFriendRequest = new FriendUIModule.CancelFriendRequest();
            cancelFriendRequest.FriendName = data.UserCache.userName;
            cancelFriendRequest.Dispatch(null);
        }
        void OnClickAcceptButton()
        {
            // Accept plays the Confirm sound, while cancel and decline play the Cancel sound.
            SoundModule.PlayUISound(UISound.Confirm, acceptButton.gameObject);
            if (data.FriendType != FriendType.User)
                return;

            FriendUIModule.AcceptFriendRequest acceptFriendRequest = new FriendUIModule.AcceptFriendRequest();
            acceptFriendRequest.FriendName = data.UserCache.userName;
            acceptFriendRequest.Dispatch(null);
        }
        void OnClickDeclineButton()
        {
            SoundModule.PlayUISound(UISound.Cancel, declineButton.gameObject);
            if (data.FriendType != FriendType.User)
                return;

            FriendUIModule.RejectFriendRequest rejectFriendRequest = new FriendUIModule.RejectFriendRequest();
            rejectFriendRequest.FriendName = data.UserCache.userName;
            rejectFriendRequest.Dispatch(null);
        }
    }
}
