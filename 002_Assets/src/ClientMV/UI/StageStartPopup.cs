/*
 * Fills a single stage-start popup for one of four duel modes (campaign stage, special mission,
 * event mode, operation) and wires its buttons to start, skip or cancel that stage. Each public
 * Init method activates the popup, sets duelType and stageData, picks a battlefield or card-art
 * background, shows the opponent leader and rewards, then (apart from the tutorial campaign path)
 * loads the player's deck through DeckModule. The deck view is rebuilt by SetDeck, both on first
 * load and whenever DeckModule broadcasts UpdateCurrentDeck, and SetDeck writes the chosen deck
 * back to DeckModule and RecentDeckHandler. Opponent and player speech bubbles are queued in a
 * DOTween sequence and torn down by ClearSpeechBubble on close or confirm. stageData also answers
 * GetStageIDFromStageStartPopup queries.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using EvtaRel;
using EvtaRel.Duel;
using EvtaRel.Data;
using ClientMV;
using ClientMV.AssetBundle;
using ClientMV.Cutscene;
using ClientMV.DeckEditor;
using ClientMV.Data;
using ClientMV.DuelScene;
using ClientMV.Protocol;
using ClientMV.Localization;
using ClientMV.Presentation;
using ClientMV.Sound;
using ClientMV.UI.Modal;
using ClientMV.UI.MainMenu;
using ClientMV.UI.SpecialMission;
using Melvezo;
using DG.Tweening;
using IxmeZa;
using static ClientMV.UI.Modal.ModalModule;
using DuelType = EvtaRel.Duel.DuelType;

namespace ClientMV.UI
{
    using static ClientMV.Data.DB;
    using DeckType = ClientMV.DeckEditor.DeckType;
    using Leader = EvtaRel.Duel.Leader;
    internal class StageStartPopup : BasePopup
    {
        // ---------------- DI ----------------
        [Injection]
        StoryModule storyModule;
        [Injection]
        DeckModule deckModule;
        [Injection]
        MainUIModule mainUIModule;

        //----------- SceneObject ---------------
        [SceneObject("./BFBackground")]
        BattlefieldBackground battlefieldBackground;

        [SceneObject("./Background")]
        Image background;

        [SceneObject("./IllustBG")]
        Image illustBG;

        /// <summary>
        /// Same scene path as illustBG: both components sit on one object, and this one carries the
        /// offset and scale that SetupIllustBG applies to the card art.
        /// </summary>
        [SceneObject("./IllustBG")]
        ResizableImage illustBG_Resizeable;

        [SceneObject("./Frame")]
        RectTransform frame;

        [SceneObject("./Frame/Image")]
        RectTransform frameBG;

        [SceneObject("./Block")]
        RectTransform block;

        [SceneObject("./Stage_Number")]
        Text numberText;

        [SceneObject("./Stage_Name")]
        Text nameText;

        [SceneObject("./Stage_Description")]
        Text descText;

        [SceneObject("./CharacterNameGroup")]
        GameObject characterNameGroup;

        [SceneObject("./Text_CharacterName")]
        Text characterNameText;

        [SceneObject("./DifficultyGroup")]
        StatusSelector difficultySelector;

        [SceneObject("./DetailGoalGroup")]
        GameObject goalGroup;

        [SceneObject("./DetailGoal_1")]
        StatusSelector goal1;

        [SceneObject("./DetailGoal_2")]
        StatusSelector goal2;

        [SceneObject("./DetailGoal_3")]
        StatusSelector goal3;

        /// <summary>
        /// Same path as goal1; the Text and the StatusSelector live on one object, so the label and
        /// its cleared or not state are set separately in InitForMission.
        /// </summary>
        [SceneObject("./DetailGoal_1")]
        Text goalText1;

        [SceneObject("./DetailGoal_2")]
        Text goalText2;

        [SceneObject("./DetailGoal_3")]
        Text goalText3;

        [SceneObject("./MyDeckInfo")]
        GameObject myDeckInfo;

        [SceneObject("./DeckList")]
        GameObject deckListGroup;

        [SceneObject("./LeaderCharacterMask/CARD_Leader")]
        CardViewLayout leaderCard;

        [SceneObject("./CharacterMask/CARD_Leader")]
        CardViewLayout opponentLeaderCard;

        [SceneObject("./OpponentLeaderInfo/Text_CharacterName")]
        Text opponentLeaderNameText;

        [SceneObject("./OpponentLeaderInfo/Text_HP")]
        Text opponentLeaderHPText;

        [SceneObject("./OpponentLeaderInfo/Text_Description")]
        Text opponentLeaderDescText;

        [SceneObject("./OpponentLeaderInfo/Text_Line_2")]
        GameObject opponentLeaderDescLine;

        [SceneObject("./RewardList")]
        Transform rewardListGroup;

        [SceneObject("./Button_DeckSelect/Text")]
        Text deckSelectButtonText;

        [SceneObject("./Button_DeckSelect")]
        Button deckSelectButton;

        [SceneObject("./Button_DetailView")]
        Button detailViewButton;

        [SceneObject("./ConfirmButton")]
        Button confirmButton;

        [SceneObject("./Button_Back")]
        Button closeButton;

        [SceneObject("./InstantButton")]
        Button instantButton;

        [SceneObject("./InstantLockedButton")]
        Button instantLockedButton;

        [SceneObject("./StartButton")]
        Button startButton;

        /// <summary>
        /// Bubbles spawned by the speech sequences are kept here so ClearSpeechBubble can destroy
        /// them when the popup closes or a stage starts.
        /// </summary>
        private List<GameObject> speechBubbleInstanceList = new List<GameObject>();

        /// <summary>
        /// Cached compact card prefab; BundleResources.LoadIfNull fills it on the first SetDeck
        /// call and reuses it after that.
        /// </summary>
        private GameObject csPrefab;
        /// <summary>
        /// Stage ID set by the campaign and event mode paths.
        /// </summary>
        private int missionID;
        /// <summary>
        /// The stage shown now; read by GetStageLeaderName, by the campaign confirm handler for the
        /// player's HP, and by the stage ID query handler.
        /// </summary>
        private StageDataBase stageData;
        /// <summary>
        /// Set by each Init method before InitializeDeck, because SetDeck passes it to
        /// RecentDeckHandler.SaveCurrentDuel.
        /// </summary>
        private DuelType duelType;
        /// <summary>
        /// With MAX_DECK_COUNT at 5, the mode deck index is 5 and the recent deck index is 6, one
        /// past it.
        /// </summary>
        private const int MAX_DECK_COUNT = 5;
        private const int MODE_DECK_INDEX = MAX_DECK_COUNT;
        private const int RECENT_DECK_INDEX = MODE_DECK_INDEX + 1;
        /// <summary>
        /// While true, SetDeck skips the leader voice line; InitializeDeck raises it around the
        /// first deck load.
        /// </summary>
        private bool muteSound = false;

        /// <summary>
        /// Holds the pending speech bubble timeline so it can be killed if the popup closes before
        /// the callbacks fire.
        /// </summary>
        Sequence speechBubbleSequence = null;

        protected override void Awake()
        {
            base.Awake();

            // Popup starts hidden; one of the Init methods turns it on when a stage is chosen.
            deckListGroup.SetActive(true);
            rewardListGroup.SetActive(true);
            gameObject.SetActive(false);
            instantLockedButton.SetActive(false);

            closeButton.onClick.AddListener(() =>
            {
                ClearSpeechBubble();
                Close();
                SoundModule.PlayUISound(UISound.Cancel);
            });

            // Opens the deck dropdown anchored to this button, passing its screen position and
            // rect size so the dropdown can place itself.
            deckSelectButton.onClick.AddListener(() =>
            {
                Vector3 pos = Camera.main.WorldToScreenPoint(deckSelectButton.transform.position);
                RectTransform trans = deckSelectButton.transform as RectTransform;
                new OpenDeckSelectDropdownPopup()
                {
                    startPosition = pos,
                    Rect = trans.rect
                }.Dispatch();
                SoundModule.PlayUISound(UISound.Click, deckSelectButton.gameObject);
            });

            detailViewButton.onClick.AddListener(() =>
            {
                new OpenDeckDetailViewPopup().Dispatch();
                SoundModule.PlayUISound(UISound.Click, detailViewButton.gameObject);
            });

            // In the tutorial, or when TutorialModule asks to hide the back button, the popup
            // cannot be dismissed by the close button or by the back key.
            bool isTutorial = JoinBattleLineModule.IsTutorial || GameSystem.FindModule<TutorialModule>().HideBackButton();
            if (isTutorial)
            {
                closeButton.SetActive(false);
                UseBackButton = false;
            }

            // Buttons are enabled on open and disabled on close, so a click during the close
            // transition cannot start or cancel a stage a second time.
            OnOpen += () =>
            {
                confirmButton.enabled = true;
                startButton.enabled = true;
                instantButton.enabled = true;
                closeButton.enabled = true;

                ClientMV.Sound.SoundModule.PlaySoundGroup("UI_Page_Transition");
            };

            OnClose += () =>
            {
                confirmButton.enabled = false;
                startButton.enabled = false;
                instantButton.enabled = false;
                closeButton.enabled = false;
                ClearSpeechBubble();
            };

            // Routes the back key through the close button's listeners, so it runs the same
            // cleanup and mode-specific cancel actions as a click.
            OnBackButton += () =>
            {
                closeButton.onClick.Invoke();
            };
        }

        /// <summary>
        /// Shows the opponent leader's card art as the background when the stage names no known
        /// battlefield image.
        /// </summary>
        private void SetupIllustBG(string opponentLeaderName)
        {
            CardData data = CardDataRepository.GetCardData(opponentLeaderName);
            // A card's tempImage, when set, takes precedence over its own name as the asset to
            // load.
            string imageName = !data.tempImage.IsNullOrEmpty() ? data.tempImage : data.name;

            CardDataImageResolution resolution;
            Sprite spr = AssetBundleManager.LoadCardAsset<Sprite>(imageName, "bg", out resolution);
            if (spr != null)
            {
                illustBG.sprite = spr;

                CardViewData viewData = CardDataRepository.FindCardIllustViewData(opponentLeaderName);
                illustBG_Resizeable.Offset = viewData.BackgroundOffset.ToVector2();
                // The stored scale is divided by the loaded asset's resolution factor, so the art
                // keeps the same on-screen size whatever resolution variant was found.
                illustBG_Resizeable.Scale = viewData.BackgroundScale.ToVector2() / resolution.ResolutionScale();
            }
            else
            {
                // If no "bg" sprite exists for the card, the background image is simply hidden
                // instead of showing a stale sprite.
                illustBG.SetActive(false);
            }
        }

        /// <summary>
        /// Sets up the popup for a campaign stage. The confirm button starts the duel at once, with
        /// no server round trip in this method, and the close button cancels through StoryModule
        /// and returns to the world map.
        /// </summary>
        public void InitForCampaign(int stageID)
        {
            gameObject.SetActive(true);
            confirmButton.SetActive(true);
            instantButton.SetActive(false);
            startButton.SetActive(false);
            goalGroup.SetActive(false);
            characterNameGroup.SetActive(false);

            duelType = DuelType.CampaignStage;

            missionID = stageID;

            CampaignStageData mission = CampaignStageDataManager.stageDataTable[missionID];
            this.stageData = mission;

            int chapterNum = CampaignStageDataManager.GetChapterNumByStageID(missionID);

            // A battlefield image name that matches an entry in BattlefieldBackground gives a full
            // background sprite; otherwise the opponent leader art is used, and exactly one of the
            // two images stays visible.
            BattlefieldBackground.TextureData textureData = battlefieldBackground.Data.Find((tData) => { return tData.name == mission.BattlefieldImage; });
            background.SetActive(textureData != null);
            illustBG.SetActive(textureData == null);
            if (textureData != null)
            {
                background.sprite = BundleResources.Load<Sprite>(textureData.backgroundPath);
            }
            else
            {
                SetupIllustBG(mission.OpponentLeader);
            }

            // Label is chapter and stage number joined by a dash; chapter 2, stage 3 shows "2-3".
            numberText.CheckDefaultFont().text = "" + chapterNum + '-' + mission.Number.ToString();
            nameText.SetTextTranslator(mission.TitleKey);
            // Title and description are hidden when their translation comes back empty, so no
            // blank line takes up space.
            nameText.SetActive(!nameText.text.IsNullOrEmpty());
            descText.SetTextTranslator(mission.CommentKey);
            descText.SetActive(!descText.text.IsNullOrEmpty());

            difficultySelector.Set("None");

            // Opponent leader skill text is never shown here, since isSkill is false.
            SetOpponentLeader(mission.OpponentDeck.LeaderCard, mission.OpponentLife, false);

            // iend is read once and the first child is destroyed immediately on each pass, so a
            // group with 4 children is emptied after 4 passes.
            for (int i = 0, iend = rewardListGroup.transform.childCount; i < iend; ++i)
            {
                UnityEngine.Object.DestroyImmediate(rewardListGroup.transform.GetChild(0).gameObject);
            }

            MakeRewardSlot(mission);

            // Stages up to the tutorial campaign ID use the compact layout: no deck panel, the
            // confirm button centred, no bottom menu, and no deck initialisation.
            if (stageID <= JoinBattleLineModule.TUTORIAL_CAMPAIGN_ID)
            {
                InitFrame(false);
                (confirmButton.transform as RectTransform).anchoredPosition = Vector2.zero;

                InitBackground(false);
            }
            else
            {
                InitFrame(true);
                InitializeDeck();

                InitBackground(true);
            }

            // Built after the deck setup because the player's speech only plays when the leader
            // card is active, and SetDeck sets that.
            speechBubbleSequence = CreateSpeechBubbleSequence(mission);

            // Old listeners are removed so reopening the popup for another stage does not fire the
            // previous stage's start.
            confirmButton.onClick.RemoveAllListeners();
            confirmButton.onClick.AddListener(() =>
            {
                ClearSpeechBubble();

                SendFunnelCampainStart(stageID);

                Close();

                // Ends the scheduler interrupt before the duel begins; the deck and leader below
                // are applied to the existing duel object, then StartDuel runs.
                Scheduler.EndInterrupt();
                DuelModule duel = GameSystem.FindModule<DuelModule>();
                // When a recent deck exists, it replaces the player's deck, and the stage's
                // MyLeader (if set) overrides the deck's leader.
                DeckInfo deck = RecentDeckHandler.LoadRecentDeck();
                if (deck != null)
                {
                    duel.Duel.UserPlayer.SetNewDeck(duel.Duel, deck);

                    DuelSceneMainModule scene = GameSystem.FindModule<DuelSceneMainModule>();

                    string leaderName = GetStageLeaderName(deck.LeaderCard);
                    LeaderData data = LeaderDataRepository.Find(leaderName);
                    Leader leader = LeaderDataRepository.CreateLogicLeader(leaderName, data.DefaultHp, data.LeaderSkillUsable);
                    // The player's HP comes from the stage's MyLife, not from the leader's
                    // DefaultHp; MaxHp is set before SetHp.
                    int hp = stageData.MyLife;

                    duel.Duel.UserPlayer.SetNewLeader(leader);
                    duel.Duel.UserPlayer.MaxHp = hp;
                    duel.Duel.UserPlayer.SetHp(hp);
                    scene.SetNewLeader();
                }
                duel.StartDuel();

                SoundModule.PlayMainDuelPlaylist(mission.PlaylistName, true);
                SoundModule.PlayUISound(UISound.Click, confirmButton.gameObject);
            });
            // Both callbacks given to StoryModule.Cancel send the player back to the world map
            // focused on this stage.
            closeButton.onClick.AddListener(() =>
            {
                storyModule.Cancel(DuelType.CampaignStage, StageDifficulty.Normal, DuelFinishRecord.CreateDummy(false, EnumImpl<LeaderName>.FromRawValue("Me")), () =>
                {
                    GameSystem.Dispatch(new MVStateModule.SwitchToWorldmap() { InitialStageID = stageID });
                }, () =>
                {
                    GameSystem.Dispatch(new MVStateModule.SwitchToWorldmap() { InitialStageID = stageID });
                });
            });
        }

        /// <summary>
        /// Maps fixed campaign stage IDs to funnel labels and reports one when the stage starts;
        /// any other ID sends nothing.
        /// </summary>
        private void SendFunnelCampainStart(int stageID)
        {
            string funnelID = string.Empty;

            switch (stageID)
            {
                case 100001:
                    funnelID = "08_1-1_Start";
                    break;
                case 100002:
                    funnelID = "13_1-2_Start";
                    break;
                case 100003:
                    funnelID = "20_1-3_Start";
                    break;
                case 100004:
                    funnelID = "25_1-4_Start";
                    break;
                case 100005:
                    funnelID = "32_1-5 Start";
                    break;
                case 100006:
                    funnelID = "36_1-6_Start";
                    break;
                case 100007:
                    funnelID = "41_1-7_Start";
                    break;
                case 100008:
                    funnelID = "44_1-8_Start";
                    break;
                case 100009:
                    funnelID = "48_1-9_Start";
                    break;
            }

            if (!funnelID.IsNullOrEmpty())
            {
                ReportFunnelMessage msg = new ReportFunnelMessage();
                msg.FunnelInfo = funnelID;
                msg.Dispatch();
            }
        }

        /// <summary>
        /// Sets up the popup for a special mission: the start button asks the server to begin it,
        /// and the instant button spends one ticket to skip it. The instant button only becomes
        /// usable when all three sub-objectives are cleared and at least one ticket is owned.
        /// </summary>
        public void InitForMission(string titleKey, string descKey, int pageNum, int stageID, int stageNum, string leader, Action onClose, Action onConfirm)
        {
            gameObject.SetActive(true);
            confirmButton.SetActive(false);
            instantButton.SetActive(true);
            startButton.SetActive(true);
            goalGroup.SetActive(true);
            characterNameGroup.SetActive(false);

            InitFrame(true);
            InitBackground(true);

            duelType = DuelType.SpecialMission;

            SpecialMissionData mission = SpecialMissionDataManager.GetMissionDataByID(stageID);
            this.stageData = mission;

            BattlefieldBackground.TextureData textureData = battlefieldBackground.Data.Find(tData => tData.name == mission.BattlefieldImage);
            background.SetActive(textureData != null);
            illustBG.SetActive(textureData == null);
            if (textureData != null)
            {
                background.sprite = BundleResources.Load<Sprite>(textureData.backgroundPath);
            }
            else
            {
                SetupIllustBG(mission.OpponentLeader);
            }

            // Chapter and order within the chapter come from SpecialMissionDataManager, shown as
            // "chapter-order".
            numberText.CheckDefaultFont().text = SpecialMissionDataManager.GetChapterNumberByID(stageID) + "-" + SpecialMissionDataManager.GetStageOrderByID(stageID);
            nameText.SetTextTranslator(titleKey);
            nameText.SetActive(!nameText.text.IsNullOrEmpty());
            descText.SetTextTranslator(descKey);
            descText.SetActive(!descText.text.IsNullOrEmpty());

            StageDifficulty difficulty = SpecialMissionDataManager.GetStageDifficultyByID(mission.ID);
            // The difficulty selector state is the enum name of the mission's difficulty.
            difficultySelector.Set(difficulty.ToString());

            SetOpponentLeader(mission.OpponentDeck.LeaderCard, mission.OpponentLife, false);

            for (int i = 0, iend = rewardListGroup.transform.childCount; i < iend; ++i)
            {
                UnityEngine.Object.DestroyImmediate(rewardListGroup.transform.GetChild(0).gameObject);
            }

            MakeRewardSlot(mission);

            InitializeDeck();

            startButton.onClick.RemoveAllListeners();
            startButton.onClick.AddListener(() =>
            {
                // The caller's onConfirm runs before the start request is sent and before the
                // popup closes.
                if (onConfirm != null) onConfirm();
                var msg = new SpecialMissionMessage.RequestSpecialMissionStart() { StageID = stageID };
                msg.Dispatch();
                Close();

                SoundModule.PlayUISound(UISound.Click, startButton.gameObject);
                SendFunnelMissionStart(stageID);
            });

            instantButton.onClick.RemoveAllListeners();
            instantButton.onClick.AddListener(() =>
            {
                // Skipping reports to the caller through onClose, not onConfirm.
                if (onClose != null) onClose();
                InstantComplete(stageID);
                Close();

                SoundModule.PlayUISound(UISound.Click, instantButton.gameObject);
            });

            closeButton.onClick.AddListener(() =>
            {
                if (onClose != null) onClose();
                Close();
            });

            SubObjectiveData[] stageSubObjData = SubObjectiveDataRepository.GetDatas(stageID);
            // Up to three sub-objective texts are shown; with only 2 defined, the third goal label
            // is blank.
            goalText1.CheckDefaultFont().text = stageSubObjData.Length > 0 ? stageSubObjData[0].GetText() : string.Empty;
            goalText2.CheckDefaultFont().text = stageSubObjData.Length > 1 ? stageSubObjData[1].GetText() : string.Empty;
            goalText3.CheckDefaultFont().text = stageSubObjData.Length > 2 ? stageSubObjData[2].GetText() : string.Empty;
            // Counts cleared sub-objectives from history; each cleared star switches its goal from
            // "Disable" to "Normal".
            int star = 0;
            StoryHistoryModule historyModule = GameSystem.FindModule<StoryHistoryModule>();
            StageHistoryRow info = historyModule.GetSubQuestInfo(stageID);
            if (info.star1)
            {
                goal1.Set("Normal");
                ++star;
            }
            else
            {
                goal1.Set("Disable");
            }
            if (info.star2)
            {
                goal2.Set("Normal");
                ++star;
            }
            else
            {
                goal2.Set("Disable");
            }
            if (info.star3)
            {
                goal3.Set("Normal");
                ++star;
            }
            else
            {
                goal3.Set("Disable");
            }

            MoneyModule.GetMoneyQuery query = new MoneyModule.GetMoneyQuery("InstantCompleteTicket");
            // If the ticket query fails, the count is treated as 0.
            int amount = query.Query() ? query.Money : 0;
            Text instantButtonCostText = instantButton.gameObject.FindChild<Text>("Button/CostText");
            instantButtonCostText.CheckDefaultFont().text = "1 / " + amount;

            // With no tickets the cost is drawn in red, and the instant button's skip handler is
            // replaced by a shortage dialog.
            if (amount == 0)
            {
                instantButtonCostText.color = Color.red;
                instantButton.onClick.RemoveAllListeners();
                instantButton.onClick.AddListener(() =>
                {
                    if (onClose != null) onClose();
                    OpenDialogueMessage msg = new OpenDialogueMessage();
                    msg.Description = LocalizationDataRepository.TranslateText("Text/Stage/InstantComplete/Short");
                    msg.ConfirmText = LocalizationDataRepository.TranslateText("Text/Button/Confirm");
                    msg.Dispatch();
                });
            }

            // All three stars are required to skip; with fewer, the real instant button is hidden
            // and a locked copy shows the same cost and opens an explanation dialog.
            bool isClearAllObjective = (star == 3);
            if (!isClearAllObjective)
            {
                instantButton.SetActive(false);
                instantLockedButton.SetActive(true);
                Text instantLockedButtonCostText = instantLockedButton.gameObject.FindChild<Text>("Button/CostText");
                instantLockedButtonCostText.CheckDefaultFont().text = "1 / " + amount;
                instantLockedButton.gameObject.FindChild("Button/Icon_Lock").SetActive(true);
                instantLockedButton.onClick.RemoveAllListeners();
                instantLockedButton.onClick.AddListener(() =>
                {
                    OpenDialogueMessage msg = new OpenDialogueMessage();
                    msg.Description = LocalizationDataRepository.TranslateText("Text/Stage/InstantComplete/Locked");
                    msg.ConfirmText = LocalizationDataRepository.TranslateText("Text/Button/Confirm");
                    msg.Dispatch();
                });
            }
        }

        /// <summary>
        /// Spends exactly one instant-complete ticket on the given stage.
        /// </summary>
        private void InstantComplete(int stageID)
        {
            new InstantCompleteModule.UseInstantTicket() { StageID = stageID, Count = 1 }.Dispatch();
        }

        /// <summary>
        /// Same funnel reporting as the campaign version, for fixed special mission IDs.
        /// </summary>
        private void SendFunnelMissionStart(int stageID)
        {
            string funnelID = string.Empty;

            switch (stageID)
            {
                case 200001:
                    funnelID = "55_SM-1_Start";
                    break;
                case 200002:
                    funnelID = "57_SM2_Start";
                    break;
                case 200003:
                    funnelID = "59_SM3_Start";
                    break;
                case 200004:
                    funnelID = "62_SM4_Start";
                    break;
            }

            if (!funnelID.IsNullOrEmpty())
            {
                ReportFunnelMessage msg = new ReportFunnelMessage();
                msg.FunnelInfo = funnelID;
                msg.Dispatch();
            }
        }

        /// <summary>
        /// Sets up the popup for an event mode stage; confirm sends StartStage with the entrance
        /// ticket flag, and close only runs the caller's callback.
        /// </summary>
        public void InitForEventMode(int stageID, bool useEntranceTicket, Action onClose, Action onConfirm)
        {
            gameObject.SetActive(true);
            confirmButton.SetActive(true);
            instantButton.SetActive(false);
            startButton.SetActive(false);
            goalGroup.SetActive(false);
            characterNameGroup.SetActive(false);

            duelType = DuelType.OriginalStory;

            missionID = stageID;
            stageData = EventModeDataRepository.GetStageData(stageID);
            
            BattlefieldBackground.TextureData textureData = battlefieldBackground.Data.Find(tData => tData.name == stageData.BattlefieldImage);
            background.SetActive(textureData != null);
            illustBG.SetActive(textureData == null);

            if (textureData != null)
            {
                background.sprite = BundleResources.Load<Sprite>(textureData.backgroundPath);
            }
            else
            {
                SetupIllustBG(stageData.OpponentLeader);
            }

            // Event stages show their plain number, with no chapter prefix.
            numberText.CheckDefaultFont().text = stageData.Number.ToString();
            nameText.SetTextTranslator(stageData.TitleKey);
            nameText.SetActive(!nameText.text.IsNullOrEmpty());
            descText.SetTextTranslator(stageData.CommentKey);
            descText.SetActive(!descText.text.IsNullOrEmpty());

            difficultySelector.Set("None");

            SetOpponentLeader(stageData.OpponentDeck.LeaderCard, stageData.OpponentLife, false);

            for (int i = 0, iend = rewardListGroup.transform.childCount; i < iend; ++i)
            {
                UnityEngine.Object.DestroyImmediate(rewardListGroup.transform.GetChild(0).gameObject);
            }

            MakeRewardSlot(stageData);

            InitializeDeck();

            // Stages with their own fixed deck (MyDeck set) hide the player's deck panel; stages
            // without one show it. InitializeDeck still runs in both cases.
            if (stageData.MyDeck.IsNullOrEmpty())
            {
                InitFrame(true);
            }
            else
            {
                InitFrame(false);
            }
            InitBackground(true);

            confirmButton.onClick.RemoveAllListeners();
            confirmButton.onClick.AddListener(() =>
            {
                if (onConfirm != null) onConfirm();
                new EventModeSceneModule.StartStage() { StageId = stageData.ID, isUsingEntranceTicket = useEntranceTicket, }.Dispatch();
                Close();

                SoundModule.PlayUISound(UISound.Click, startButton.gameObject);
            });

            closeButton.onClick.AddListener(() =>
            {
                if (onClose != null) onClose();
                Close();
            });
        }

        /// <summary>
        /// Sets up the popup for an operation duel against a named opponent, whose deck, level and
        /// HP come from OperationDataManager instead of the stage's own opponent fields.
        /// </summary>
        public void InitForOperation(int stageID, Action onClose, Action onConfirm)
        {
            gameObject.SetActive(true);
            confirmButton.SetActive(true);
            instantButton.SetActive(false);
            startButton.SetActive(false);
            goalGroup.SetActive(false);
            nameText.SetActive(false);
            characterNameGroup.SetActive(true);

            InitFrame(true);
            InitBackground(true);

            duelType = DuelType.Trial;

            OperationData mission = OperationDataManager.OperationDataTable[stageID];
            this.stageData = mission;

            BattlefieldBackground.TextureData textureData = battlefieldBackground.Data.Find(tData => tData.name == mission.BattlefieldImage);

            // Base leader HP defaults to 1000 when LeaderHpDefault is missing from the constants.
            int commonHp = OperationDataManager.CommonConstants.GetOrDefault<string, int>("LeaderHpDefault", 1000);
            int opponentLevel = OperationDataManager.GetOpponentLevel(mission.UserName);
            DeckInfo deckInfo = OperationDataManager.GetDeckInfo(mission.UserName);

            characterNameText.CheckDefaultFont().text = mission.UserName;
            LeaderData data = LeaderDataRepository.Find(deckInfo.LeaderCard);
            // Opponent HP is derived from base HP, opponent level and the leader's default HP by
            // DuelParameterFactory.
            SetOpponentLeader(deckInfo.LeaderCard, DuelParameterFactory.GetPlayerHp(commonHp, opponentLevel, data.DefaultHp), false);

            // Speech Bubble
            IxmeZa.VoiceHelper.SelectedVoice selected = VoiceHelper.SelectFromVoicePool(deckInfo.LeaderCard);
            // A voice line is drawn from the opponent leader's pool, and its script text becomes
            // the bubble; with no voice or no script, no sequence is made.
            string speech = selected == null ? string.Empty : VoiceHelper.GetExactVoiceScript(selected.LeaderName, selected.VoiceType, selected.VoiceIndex);
            if (!speech.IsNullOrEmpty())
            {
                speechBubbleSequence = DOTween.Sequence();

                float trialSpeechDelay = PresentationDataRepository.Data.Common.TrialSpeechDelay;

                speechBubbleSequence.AppendIntervalFix(trialSpeechDelay);
                speechBubbleSequence.AppendCallbackFix(() =>
                {
                    Canvas canvas = gameObject.GetComponentInParent<Canvas>();
                    float t = -1.0f;
                    if (selected != null)
                    {
                        t = VoiceHelper.PlayVoiceAnywhere(selected.LeaderName, selected.VoiceType, selected.VoiceIndex);
                    }

                    // The bubble lasts at least 1.6 seconds; if no voice played, t is -1 and
                    // becomes 1.6.
                    t = Mathf.Max(t, 1.6f);

                    var speechBubble = SpeechBubble.PopInstant(canvas, CardViewType.Leader, deckInfo.LeaderCard, speech, opponentLeaderCard.transform, t);
                    speechBubbleInstanceList.Add(speechBubble.gameObject);
                });
            }

            background.SetActive(textureData != null);
            illustBG.SetActive(textureData == null);

            if (textureData != null)
            {
                background.sprite = BundleResources.Load<Sprite>(textureData.backgroundPath);
            }
            else
            {
                CardData cardData = CardDataRepository.GetCardData(deckInfo.LeaderCard);
                string bundleName;
                if (!cardData.tempImage.IsNullOrEmpty())
                {
                    bundleName = AssetBundleManager.BundleNameOfCardData(cardData.tempImage, false);
                }
                else
                {
                    bundleName = AssetBundleManager.BundleNameOfCardData(cardData.name, false);
                }

                // Leaders whose art lives in the player male or female bundles get no card art
                // background.
                if (bundleName.Contains("playermale") || bundleName.Contains("playerfemale"))
                    illustBG.SetActive(false);
                else
                    SetupIllustBG(deckInfo.LeaderCard);
            }

            MakeRewardSlot(mission);

            InitializeDeck();

            difficultySelector.Set("None");

            numberText.CheckDefaultFont().text = mission.Number.ToString();

            confirmButton.onClick.RemoveAllListeners();
            confirmButton.onClick.AddListener(() =>
            {
                if (onConfirm != null) onConfirm();

                ClearSpeechBubble();

                var msg = new OperationMessage.StartDuelCall()
                {
                    ID = stageID
                };
                msg.Dispatch();
                Close();

                SoundModule.PlayUISound(UISound.Click, startButton.gameObject);
            });

            closeButton.onClick.AddListener(() =>
            {
                if (onClose != null) onClose();
                Close();
            });
        }

        #region Deck, Leader

        /// <summary>
        /// Rebuilds the deck panel whenever DeckModule reports a new current deck, for example
        /// after a pick from the dropdown; muteSound is false here, so the new leader's voice
        /// plays.
        /// </summary>
        [Handler]
        private void Handler(DeckModule.UpdateCurrentDeck msg)
        {
            SetDeck(msg.Index, msg.DeckInfo);
        }

        /// <summary>
        /// Loads the current default deck into the view without playing the leader voice, then
        /// clears the flag so later deck changes are heard.
        /// </summary>
        private void InitializeDeck()
        {
            deckModule.InitCurrentDeck(DeckType.Default);

            // muteing voice here
            muteSound = true;
            SetDeck(deckModule.CurrentDeckIndex, deckModule.CurrentDeckInfo);
            muteSound = false;
        }

        /// <summary>
        /// Rebuilds the player's deck panel for the given deck, then records it in DeckModule and
        /// as the recent deck for the current duel type.
        /// </summary>
        private void SetDeck(int index, DeckInfo deckInfo)
        {
            deckSelectButtonText.text = deckInfo.GetDisplayName();

            // The stage's fixed leader, if any, replaces the deck's leader in the display.
            string leaderName = GetStageLeaderName(deckInfo.LeaderCard);

            // Hidden when there is no leader name; activeInHierarchy of this card later decides
            // whether the player's speech bubble is queued.
            leaderCard.SetActive(!leaderName.IsNullOrEmpty());
            leaderCard.Set(CardDataRepository.GetCardData(leaderName), 1, 0);

            // Old card thumbnails are cleared before one compact card is added per deck entry.
            deckListGroup.transform.ClearChildren();
            foreach (CardInfo cardInfo in deckInfo.Cards)
            {
                GameObject instance = UnityEngine.Object.Instantiate<GameObject>(BundleResources.LoadIfNull(ref csPrefab, "Prefabs/UI/Card/CARD_Compact_RT"),
                    deckListGroup.transform);
                instance.name = "CardSprite";
                // Top-left pivot and 0.6 scale keep the thumbnails aligned from the top-left
                // corner of the list layout.
                instance.GetComponent<RectTransform>().pivot = new Vector2(0f, 1f);
                instance.transform.localScale = new Vector3(0.6f, 0.6f, 1f);

                CardViewImage cardViewImage = instance.GetComponent<CardViewImage>();
                CardData cardData = CardDataRepository.GetCardData(cardInfo.CardName);
                cardViewImage.Set(cardData, cardInfo.Level, 0);
            }

            if (!muteSound)
            {
                // play sound here
                VoiceHelper.SelectedVoice selected = VoiceHelper.SelectFromVoicePool(leaderName);
                if (selected != null)
                {
                    VoiceHelper.PlayVoiceAnywhere(selected.LeaderName, selected.VoiceType, selected.VoiceIndex);
                }
            }

            // Stores the shown deck and its index in DeckModule, then saves it under duelType,
            // which must already hold the current mode.
            deckModule.ScriptedDeckInfo = deckInfo;
            deckModule.CurrentDeckIndex = index;
            RecentDeckHandler.SaveCurrentDuel(deckModule.ScriptedDeckInfo, duelType);
        }

        /// <summary>
        /// Shows the opponent leader card, translated name and HP; the skill description appears
        /// only when isSkill is true and the leader has a description key.
        /// </summary>
        private void SetOpponentLeader(string leaderName, int hp, bool isSkill)
        {
            LeaderData data = LeaderDataRepository.Find(leaderName);
            CardData cardData = CardDataRepository.GetCardData(data.Name);
            string alias = cardData.currentAliasKey;
            string desc = data.DescKey;
            string[] value = LeaderDataRepository.GetLeaderTriggerValue(data.Name).ToArray();

            opponentLeaderCard.Set(cardData, 1, 0);
            opponentLeaderNameText.SetTextTranslator(alias);
            // HP values of 99999 or more are shown as "????"; 2000 shows as "2000".
            opponentLeaderHPText.text = (hp < 99999) ? hp.ToString() : "????";

            if (!isSkill || desc.IsNullOrEmpty())
            {
                opponentLeaderDescLine.SetActive(false);
                opponentLeaderDescText.SetActive(false);
            }
            else
            {
                // The description is a format string filled with the leader's trigger values; line
                // breaks become spaces so it stays on one line.
                string descStr = String.Format(LocalizationDataRepository.TranslateText(desc), value);
                descStr = descStr.Replace('\n', ' ').Replace('\r', ' ');
                opponentLeaderDescText.CheckDefaultFont().text = descStr;
            }
        }

        #endregion

        /// <summary>
        /// Switches between the layout with the player's deck panel (frame higher, smaller opponent
        /// card to the side) and the layout without it (frame lower, larger card near the centre).
        /// </summary>
        private void InitFrame(bool isDeck)
        {
            if (isDeck)
            {
                myDeckInfo.SetActive(true);

                frame.localPosition = frame.localPosition.OverrideY(200f);
                opponentLeaderCard.transform.localPosition = new Vector3(160f, -270f, 0f);
                opponentLeaderCard.transform.localScale = Vector3.one * 1.34f;
            }
            else
            {
                myDeckInfo.SetActive(false);

                frame.localPosition = frame.localPosition.OverrideY(-170f);
                opponentLeaderCard.transform.localPosition = new Vector3(0f, -50f, 0f);
                opponentLeaderCard.transform.localScale = Vector3.one * 1.44f;
            }
        }

        /// <summary>
        /// When the bottom menu is to be visible, it is shown if hidden and hidden again on close,
        /// and the frame and blocker leave 110 units at the bottom for it.
        /// </summary>
        private void InitBackground(bool viewBottomMenu)
        {
            if (viewBottomMenu)
            {
                if (mainUIModule.GetMainMenuState() == MainMenu.State.Hide)
                {
                    mainUIModule.ShowMainMenu(MainMenu.State.Show, false);
                    OnClose += () =>
                    {
                        mainUIModule.ShowMainMenu(MainMenu.State.Hide, true);
                    };
                }

                // Frame height follows its anchored Y, which InitFrame has just set to 200 or
                // -170.
                frame.sizeDelta = frame.sizeDelta.OverrideY(frame.anchoredPosition.y);
                frameBG.sizeDelta = frameBG.sizeDelta.OverrideY(-110f);
                block.sizeDelta = block.sizeDelta.OverrideY(-110f);
            }
            else
            {
                frame.sizeDelta = frame.sizeDelta.OverrideY(frame.anchoredPosition.y);
                frameBG.sizeDelta = frameBG.sizeDelta.OverrideY(0f);
                block.sizeDelta = block.sizeDelta.OverrideY(0f);
            }
        }

        /// <summary>
        /// Looks up the reward table for the stage through the key chosen by CreateRewardKey.
        /// </summary>
        private RewardData GetRewardData(StageDataBase stageData)
        {
            string key = CreateRewardKey(stageData);
            return RewardDataRepository.GetRewardData(key);
        }

        /// <summary>
        /// Cleared stages show the repeat-win reward; stages not yet cleared show the first-win
        /// reward.
        /// </summary>
        private string CreateRewardKey(StageDataBase stageData)
        {
            if (stageData.ClearData.IsCleared())
                return stageData.RepeatWinReward;
            return stageData.FirstWinReward;
        }

        /// <summary>
        /// Rebuilds the reward list with one slot per available product, scaled to 0.8, each
        /// opening the card detail popup with upgrade info when its card is clicked.
        /// </summary>
        private void MakeRewardSlot(StageDataBase stageData)
        {
            RewardSlot_V2 rsPrefab = BundleResources.Load<RewardSlot_V2>(UIPrefabPath.RewardSlot_V2);
            RewardData rewardData = GetRewardData(stageData);

            rewardListGroup.ClearChildren();

            foreach (ProductData data in rewardData.ToAvailableList())
            {
                RewardSlot_V2 rewardSlot = GameObject.Instantiate(rsPrefab, rewardListGroup);
                rewardSlot.transform.localScale = Vector3.one * 0.8f;
                rewardSlot.SetData(data);

                ShowDetailCardPointerHandler handler = rewardSlot.transform.FindChildByName<ShowDetailCardPointerHandler>("CARD_Compact_RT");
                handler.OnClick = (cardView) =>
                {
                    OpenDetailCardPopup msg = new OpenDetailCardPopup();
                    msg.CardInfo = cardView.GetCardInfo();
                    msg.SetupUpgrade = true;
                    msg.Dispatch();
                };
            }
        }

        /// <summary>
        /// Returns the stage's MyLeader when the stage sets one, otherwise the deck's own leader;
        /// with no stage loaded the deck leader is used.
        /// </summary>
        private string GetStageLeaderName(string deckLeaderName)
        {
            string leaderName = deckLeaderName;
            if (stageData != null && !stageData.MyLeader.IsNullOrEmpty())
            {
                leaderName = stageData.MyLeader;
            }
            return leaderName;
        }

        /// <summary>
        /// Stops a pending speech timeline so no new bubble appears after closing, then destroys
        /// bubbles already shown.
        /// </summary>
        private void ClearSpeechBubble()
        {
            if (this.speechBubbleSequence != null && this.speechBubbleSequence.IsActive())
            {
                this.speechBubbleSequence.Kill();
            }

            this.speechBubbleSequence = null;

            foreach (var item in this.speechBubbleInstanceList)
            {
                GameObject.Destroy(item);
            }

            this.speechBubbleInstanceList.Clear();
        }

        /// <summary>
        /// Builds the campaign speech timeline: after a delay the opponent's line, then a gap, then
        /// after another delay the player's line. It stays empty for stages already cleared.
        /// </summary>
        private Sequence CreateSpeechBubbleSequence(StageDataBase stageData)
        {
            Sequence sequence = DOTween.Sequence();
            Canvas canvas = gameObject.GetComponentInParent<Canvas>();

            if (stageData.ClearData.IsCleared() == false)
            {
                if (!stageData.StartStageOpponentSpeechKey.IsNullOrEmpty())
                {
                    string speech = LocalizationDataRepository.TranslateText(stageData.StartStageOpponentSpeechKey);
                    // Falls back to the stage's raw speech text when the translation key gives an
                    // empty string.
                    if (speech.IsNullOrEmpty()) speech = stageData.StartStageOpponentSpeech;

                    float campaignOpponentSpeechDelay = PresentationDataRepository.Data.Common.CampaignOpponentSpeechDelay;
                    sequence.AppendIntervalFix(campaignOpponentSpeechDelay);
                    sequence.AppendCallbackFix(() =>
                    {
                        var speechBubble = SpeechBubble.PopInstant(canvas, CardViewType.Leader, stageData.OpponentLeader, speech, opponentLeaderCard.transform);
                        speechBubbleInstanceList.Add(speechBubble.gameObject);
                    });

                    float campaignSpeechBubbleGap = PresentationDataRepository.Data.Common.CampaignSpeechGap;
                    sequence.AppendIntervalFix(campaignSpeechBubbleGap);
                }

                // The player's line is skipped when the player leader card is hidden, so a bubble
                // never points at an invisible card.
                if (leaderCard.gameObject.activeInHierarchy && !stageData.StartStageMySpeechKey.IsNullOrEmpty())
                {
                    string speech = LocalizationDataRepository.TranslateText(stageData.StartStageMySpeechKey);
                    if (speech.IsNullOrEmpty()) speech = stageData.StartStageMySpeech;

                    float campaignMySpeechDelay = PresentationDataRepository.Data.Common.CampaignMySpeechDelay;
                    sequence.AppendIntervalFix(campaignMySpeechDelay);
                    sequence.AppendCallbackFix(() =>
                    {
                        var speechBubble = SpeechBubble.PopInstant(canvas, CardViewType.Leader, stageData.MyLeader, speech, leaderCard.transform);
                        speechBubbleInstanceList.Add(speechBubble.gameObject);
                    });
                }
            }

            return sequence;
        }

        /// <summary>
        /// Answers the stage ID query from the current stageData; returns false when no stage has
        /// been set up yet.
        /// </summary>
        [Handler]
        public bool Handler(GetStageIDFromStageStartPopup query)
        {
            if (stageData != null)
            {
                query.StageID = stageData.ID;
                return true;
            }

            return false;
        }
    }
}
