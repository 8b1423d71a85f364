/*
 * Builds the inputs for a duel in each game mode and hands them to the state machine as a
 * scene-switch message. It also supplies the later steps that install and begin the duel. The
 * public CreateDuel overloads, CreatePvpDuel and CreateInfinityDuel are the entry points; several
 * first ask StoryModule, EventModeModule or RPCModule to start the stage and build the duel only
 * in the success callback. Each builder resolves leaders, HP, levels, decks, AI modes, AI scores
 * and initial resources into two-element arrays in seat order (Player1 first) for
 * DuelParameterFactory.Create. It then dispatches SwitchToDuel, or SwitchToPvP when a
 * server-serialized duel exists. CreateDuelModules picks the per-mode scene modules, InitDuel
 * installs the duel and any scenario in DuelModule, and StartDuel chooses how play begins for the
 * duel's type.
 */
using EvtaRel;
using EvtaRel.Duel;
using EvtaRel.Duel.AI;
using ClientMV.Data;
using ClientMV.DeckEditor;
using ClientMV.Protocol;
using ClientMV.Cutscene;
using ClientMV.Roguelike;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using Melvezo;
using static Melvezo.ToyModule;
using SELRINOR;
using SELRINOR.Network;
using UnityEngine;
using DuelType = EvtaRel.Duel.DuelType;
namespace ClientMV.DuelScene
{
    using static ClientMV.Data.DB;
    using DeckType = ClientMV.DeckEditor.DeckType;
    /// <summary>
    /// All members are static and read what they need from GameSystem modules and DB repositories
    /// at call time, so results depend on which modules are registered when a method runs.
    /// </summary>
    public static class DuelFactory
    {
        static Action OnLose;
        static Action OnWin;
        static Action<LogicError> OnError;
        static Action<LogicError> OnFatal;
        /// <summary>
        /// Sets up a server-hosted match from the room info and the server's serialized duel. The
        /// local seat comes from comparing playerA's userId with the logged-in user. Any mismatch
        /// puts the local player on Player2, including a userId left at 0 because ServerDataModule
        /// could not be read.
        /// </summary>
        public static void CreatePvpDuel(DuelType duelType, PVPRoomInfo roomInfo, string serializedDuel)
        {
            // An empty payload is only logged; the method goes on and still passes it to
            // DeserializeServerDuel further down.
            if(serializedDuel.IsNullOrEmpty())
            {
                Debug.LogError("serializedDuel IsNullOrEmpty");
            }
            // The analytics event is dispatched before any setup, so it is sent even if a later
            // step throws.
            ZENMETIXTrackingEvent zenmetixEvent = new ZENMETIXTrackingEvent();
            zenmetixEvent.eventName = "PvP match start";
            zenmetixEvent.Dispatch();

            // Stays 0 if the module lookup throws; the exception is logged and swallowed, so seat
            // selection below still runs and then treats the user as playerB.
            var userId = 0L;
            try
            {
                var serverModel = GameSystem.FindModule<ServerDataModule>();
                userId = serverModel.UserId;
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }

            var playerADeckInfo = roomInfo.playerA.deckInfo;
            var playerBDeckInfo = roomInfo.playerB.deckInfo;

            PlayerNo playerNo;
            string myName;
            string opponentName;
            PVPUserInfo userInfo;
            // Example: playerA.userId 42 and local userId 42 give Player1, with playerA's name as
            // ours and playerB's as the opponent's; any other userId gives the mirror assignment
            // on Player2.
            if (roomInfo.playerA.userId == userId)
            {
                playerNo = PlayerNo.Player1;
                myName = roomInfo.playerA.userName;
                opponentName = roomInfo.playerB.userName;
                userInfo = roomInfo.playerA;
            }
            else
            {
                playerNo = PlayerNo.Player2;
                myName = roomInfo.playerB.userName;
                opponentName = roomInfo.playerA.userName;
                userInfo = roomInfo.playerB;
            }

            // The scene parameter starts with the default battlefield image; the branches below
            // may replace it.
            DuelSceneParameter duelSceneParameter = new PVPDuelSceneParameter(myName, opponentName, roomInfo);

            // Ranking and Blitz types read the background from different tier tables, keyed by the
            // local user's own record tier. A null record is looked up as an empty tier, and a
            // tier with no table entry leaves the default image in place.
            if (duelType == DuelType.RankingPVP || duelType == DuelType.RankingPVE)
            {
                string myTier = userInfo.record == null ? string.Empty : userInfo.record.tier;
                var pvpTier = DuelPVPTierDataRepository.Find(myTier);
                if (pvpTier != null)
                {
                    duelSceneParameter.BattlefieldImage = pvpTier.BattlefieldBackground;
                }
            }
            else if (duelType == DuelType.BlitzServerPVE || duelType == DuelType.BlitzPVP)
            {
                string myTier = userInfo.record == null ? string.Empty : userInfo.record.tier;
                var pvpTier = BlitzPVPTierDataRepository.Find(myTier);
                if (pvpTier != null)
                {
                    duelSceneParameter.BattlefieldImage = pvpTier.BattlefieldBackground;
                }
            }
            else if (duelType == DuelType.LabArena)
            {
                // LabArena ignores tiers and always uses one fixed background name.
                duelSceneParameter.BattlefieldImage = "Laboratory";
            }

            // Base values for the HP formulas and the per-seat starting resource, read from the
            // shared constants table.
            int leaderHpDefault = 1000;
            DB.CommonConstants.TryGetValue("LeaderHpDefault", out leaderHpDefault);
            int initialResouceDefault = 1;
            DB.CommonConstants.TryGetValue("InitialResourceDefault", out initialResouceDefault);        

            // Leaders are built from each deck's leader card with that card's default HP and skill
            // flag, and no skill parameter. The code assumes Find returns an entry for each leader
            // card, since its result is dereferenced at once.
            var leaderData1 = DB.LeaderDataRepository.Find(playerADeckInfo.LeaderCard);
            EvtaRel.Duel.Leader leader1 = DB.LeaderDataRepository.CreateLogicLeader(playerADeckInfo.LeaderCard, leaderData1.DefaultHp, leaderData1.LeaderSkillUsable, null);
            // Blitz types derive HP from the base value and the player's level only. All other
            // types also feed in the leader's own default HP.
            var player1Hp = duelType.IsBlitzMode() ? DuelParameterFactory.GetBlitzPlayerHp(leaderHpDefault, roomInfo.playerA.userLevel) : DuelParameterFactory.GetPlayerHp(leaderHpDefault, roomInfo.playerA.userLevel, leader1.DefaultLeaderHp);

            var leaderData2 = DB.LeaderDataRepository.Find(playerBDeckInfo.LeaderCard);
            EvtaRel.Duel.Leader leader2 = DB.LeaderDataRepository.CreateLogicLeader(playerBDeckInfo.LeaderCard, leaderData2.DefaultHp, leaderData2.LeaderSkillUsable, null);
            var player2Hp = duelType.IsBlitzMode() ? DuelParameterFactory.GetBlitzPlayerHp(leaderHpDefault, roomInfo.playerB.userLevel) : DuelParameterFactory.GetPlayerHp(leaderHpDefault, roomInfo.playerB.userLevel, leader2.DefaultLeaderHp);

            // Seat 0 is never AI-driven here, and its score is looked up for the Disable mode.
            AIMode AI1Mode = AIMode.Disable;
            var playerAIScore = AIDataRepository.GetAIScore(AI1Mode);

            AIMode AI2Mode;
            // Only the two server-hosted PVE types put seat 1 under AIPractice; every other type
            // leaves both seats without AI.
            if (duelType == DuelType.RankingPVE || duelType == DuelType.BlitzServerPVE)
            {
                AI2Mode = AIMode.AIPractice;
            }
            else
            {
                AI2Mode = AIMode.Disable;
            }
            var playerAIScore2 = AIDataRepository.GetAIScore(AI2Mode);

            // Rebuilds the server duel against the local card, trigger, synergy, card-level
            // enhancement and cosmic-fragment tables, then records which seat is local so the duel
            // knows its user side.
            var duel = ResumeDuel.DeserializeServerDuel(serializedDuel,
                                                                                     DB.CardDataRepository,
                                                                                     DB.TriggerDataRepository,
                                                                                     DB.SynergyDataRepository,
                                                                                     new CardLevelEnhanceTable(CardLevelEnhanceDataRepository.EnhanceTable), new TurnByCosmicFragmentTable(CosmicFragmentDropRatioDataRepository.Table));
            duel.MyPlayerNo = playerNo;

            // The type passed on is the deserialized duel's own DuelType, not the duelType
            // argument. HP goes in twice, as current and maximum, so both sides start at full
            // health. Both seats get the same default initial resource, and teamBalance is 0.
            var parameter = DuelParameterFactory.Create(duel.DuelType,
                                                                                    playerNo,
                                                                                    new[] { leader1, leader2 },
                                                                                    new[] { player1Hp, player2Hp },
                                                                                    new[] { player1Hp, player2Hp },
                                                                                    new[] { roomInfo.playerA.userLevel, roomInfo.playerB.userLevel },
                                                                                    new[] { playerADeckInfo, playerBDeckInfo },
                                                                                    new[] { AI1Mode, AI2Mode },
                                                                                    new[] { playerAIScore, playerAIScore2 },
                                                                                    teamBalance: 0,
                                                                                    initialResources: new[] { initialResouceDefault, initialResouceDefault }
                                                                                   );
            // SwitchToPvP carries the already deserialized Duel together with the parameters,
            // unlike the scripted builders, which send SwitchToDuel with no Duel.
            new MVStateModule.SwitchToPvP()
            {
                DuelParameter = parameter,
                DuelSceneParameter = duelSceneParameter,
                Duel = duel
            }
            .Dispatch();          
        }

        /// <summary>
        /// Returns the server user name, or the literal "Player" when ServerDataModule cannot be
        /// found or read; the exception is only logged.
        /// </summary>
        static string GetUserName()
        {
            try
            {
                var serverModel = GameSystem.FindModule<ServerDataModule>();
                return serverModel.UserName;
            }
            catch(Exception e)
            {
                Debug.Log(e);
                return "Player";
            }
        }

        /// <summary>
        /// Maps the duel type to the scene-parameter subclass for that mode, each keyed by the
        /// stage ID; unlisted types get a plain DuelSceneParameter.
        /// </summary>
        static DuelSceneParameter CreateScriptedDuelSceneParameter(DuelType duelType, string myName, string opponentName, StageDataBase stageData)
        {
            switch (duelType)
            {
                case DuelType.CampaignStage:
                    return new CampaignDuelSceneParameter(myName, opponentName, stageData.ID);
                case DuelType.SpecialMission:
                    return new SpecialMissionDuelSceneParameter(myName, opponentName, stageData.ID);
                case DuelType.OriginalStory:
                    return new EventModeDuelSceneParameter(myName, opponentName, stageData.ID);
                case DuelType.BlitzPVE:

                    // BlitzPVE gets a plain parameter, but one stage ID is special-cased below.
                    DuelSceneParameter duelParameter = new DuelSceneParameter(myName, opponentName, stageData.ID);

                    // 이벤트뉴비 튜토리얼은 로딩씬으로 패스
                    if (stageData.ID == 700001)
                    {
                        // Only this stage switches to the long fade transition; every other
                        // BlitzPVE stage keeps the default.
                        duelParameter.IsLongFadeTransition = true;
                    }

                    return duelParameter;
                default:
                    return new DuelSceneParameter(myName, opponentName, stageData.ID);
            }
        }

        /// <summary>
        /// Builds a duel against a stage-defined opponent. The switch fills the local leader, name,
        /// deck and HP, plus the opponent's leader, deck and AI mode, each per duel type. The code
        /// after it takes the seat order from stageData.MeFirst and lays out every per-seat array
        /// to match. Opponent HP always comes from stageData.OpponentLife, and the opponent's level
        /// is fixed at 1.
        /// </summary>
        static void CreateScriptedDuel(DuelType duelType, StageDataBase stageData)
        {
            EvtaRel.Duel.Leader myLeader;
            EvtaRel.Duel.Leader opponentLeader;
            string myPlayerName;
            DeckInfo myDeck;
            DeckInfo opponentDeck;

            // Supplies the local player's level for HP formulas and for the seat-level array
            // below.
            UserLevelDataModule userLevelModel = GameSystem.FindModule<UserLevelDataModule>();
            // Every switch branch assigns this before it is read.
            int myHp = 0;

            AIMode opponentAIMode;

            switch (duelType)
            {
                case DuelType.SpecialMission:

                    // Prefers the deck staged in DeckModule for scripted play and falls back to
                    // the deck last saved for this duel type.
                    var smDeckInfo = GameSystem.FindModule<DeckModule>().ScriptedDeckInfo;
                    if (smDeckInfo == null)
                        smDeckInfo = RecentDeckHandler.LoadDeck(duelType);

                    // An empty leader card on the deck falls back to the "Me" leader ID.
                    var smMyLeaderID = !smDeckInfo.LeaderCard.IsNullOrEmpty() ? smDeckInfo.LeaderCard : "Me";
                    var smMyLeaderData = DB.LeaderDataRepository.Find(smMyLeaderID);
                    myLeader = DB.LeaderDataRepository.CreateLogicLeader(smMyLeaderID, smMyLeaderData.DefaultHp, smMyLeaderData.LeaderSkillUsable, null);

                    // A stage without an opponent leader gets 0 default HP; the empty ID is still
                    // passed to CreateLogicLeader.
                    var smOppLeaderDefaultHP = !stageData.OpponentLeader.IsNullOrEmpty() ? DB.LeaderDataRepository.Find(stageData.OpponentLeader).DefaultHp : 0;
                    var smOppLeaderSkillValue = stageData.GetOpponentLeaderSkillParam();
                    opponentLeader = DB.LeaderDataRepository.CreateLogicLeader(stageData.OpponentLeader, smOppLeaderDefaultHP, stageData.OpponentLeaderSkillUsable, smOppLeaderSkillValue);
                    // Only the SpecialMission and CampaignStage branches set this flag on the
                    // opponent leader.
                    opponentLeader.IsStageLeader = true;

                    myPlayerName = GetUserName();
                    myDeck = smDeckInfo;
                    opponentDeck = stageData.OpponentDeck;
                    // Unlike TryGetValue above, GetOrDefault states the fallback inline, here
                    // 1000.
                    var smLeaderHpDefault = DB.CommonConstants.GetOrDefault("LeaderHpDefault", 1000);
                    // SpecialMission HP is level-scaled, from the base value, the local level and
                    // the leader's default HP.
                    myHp = DuelParameterFactory.GetPlayerHp(smLeaderHpDefault, userLevelModel.Level, myLeader.DefaultLeaderHp);
                    opponentAIMode = AIMode.Default;
                    break;

                case DuelType.CampaignStage:
                    // Deck precedence is the stage's fixed card list, then the scripted deck in
                    // DeckModule, then the named initial deck used as a last resort.
                    if (!stageData.MyDeck.IsNullOrEmpty())
                    {
                        myDeck = new DeckInfo(stageData.MyDeck);
                    }
                    else
                    {
                        myDeck = GameSystem.FindModule<DeckModule>().ScriptedDeckInfo;
                    }

                    if (myDeck == null)
                    {
                        myDeck = (DeckInfo)DB.InitialDeckDataRepository.Get("Sandbag(Test)");
                    }

                    // Leader ID precedence: stage MyLeader, then the deck's leader card, then
                    // "Me". Example: stage MyLeader empty and deck leader "X" give "X"; both empty
                    // give "Me".
                    var campaignPlayerLeaderID = !stageData.MyLeader.IsNullOrEmpty() ? stageData.MyLeader : myDeck.LeaderCard;
                    var campaignMyLeaderID = !campaignPlayerLeaderID.IsNullOrEmpty() ? campaignPlayerLeaderID : "Me";
                    var campaignMyLeaderData = DB.LeaderDataRepository.Find(campaignMyLeaderID);
                    myLeader = DB.LeaderDataRepository.CreateLogicLeader(campaignMyLeaderID, campaignMyLeaderData.DefaultHp, campaignMyLeaderData.LeaderSkillUsable, null);

                    var campaignOppLeaderDefaultHP = !stageData.OpponentLeader.IsNullOrEmpty() ? DB.LeaderDataRepository.Find(stageData.OpponentLeader).DefaultHp : 0;
                    // Unlike SpecialMission, an empty opponent leader here becomes "Me" rather
                    // than being passed through empty; its default HP is still 0.
                    var campaignOppLeaderID = !stageData.OpponentLeader.IsNullOrEmpty() ? stageData.OpponentLeader : "Me";
                    var campaignOppLeaderSkillValue = stageData.GetOpponentLeaderSkillParam();
                    opponentLeader = DB.LeaderDataRepository.CreateLogicLeader(campaignOppLeaderID, campaignOppLeaderDefaultHP, stageData.OpponentLeaderSkillUsable, campaignOppLeaderSkillValue);
                    opponentLeader.IsStageLeader = true;

                    myPlayerName = GetUserName();
                    opponentDeck = stageData.OpponentDeck;
                    // Campaign HP is the stage's MyLife taken as is, with no level scaling.
                    myHp = stageData.MyLife;
                    opponentAIMode = AIMode.Default;
                    break;

                case DuelType.OriginalStory:

                    // With no fixed stage deck, the player's currently selected deck is used;
                    // otherwise the stage deck is built together with the stage's leader.
                    if (stageData.MyDeck.IsNullOrEmpty())
                    {
                        var deckModule = GameSystem.FindModule<DeckModule>();
                        myDeck = deckModule.CurrentDeckInfo;
                    }
                    else
                    {
                        myDeck = new DeckInfo(stageData.MyDeck, stageData.MyLeader);
                    }

                    // Same precedence chain as in the campaign branch: stage MyLeader, then the
                    // deck's leader, then "Me".
                    var orLeaderID = !stageData.MyLeader.IsNullOrEmpty() ? stageData.MyLeader : myDeck.LeaderCard;
                    var orLeaderID2 = !orLeaderID.IsNullOrEmpty() ? orLeaderID : "Me";
                    var orLeaderData = DB.LeaderDataRepository.Find(orLeaderID2);
                    myLeader = DB.LeaderDataRepository.CreateLogicLeader(orLeaderID2, orLeaderData.DefaultHp, orLeaderData.LeaderSkillUsable, null);

                    myPlayerName = GetUserName();

                    var orLeaderHpDefault = DB.CommonConstants.GetOrDefault("LeaderHpDefault", 1000);
                    myHp = DuelParameterFactory.GetPlayerHp(orLeaderHpDefault, userLevelModel.Level, myLeader.DefaultLeaderHp);


                    // No empty-ID guard here: the code assumes the stage names an opponent leader
                    // and that Find returns an entry for it.
                    var orOppLeaderData = DB.LeaderDataRepository.Find(stageData.OpponentLeader);
                    var orOppLeaderSkillParam = stageData.GetOpponentLeaderSkillParam();
                    opponentLeader = DB.LeaderDataRepository.CreateLogicLeader(stageData.OpponentLeader, orOppLeaderData.DefaultHp, stageData.OpponentLeaderSkillUsable, orOppLeaderSkillParam);

                    opponentDeck = stageData.OpponentDeck;
                    opponentAIMode = AIMode.Default;

                    // A stage can override the default opponent AI mode when its AIMode has a
                    // value.
                    var orOppAIMode = stageData.AIMode;
                    if (orOppAIMode.HasValue)
                        opponentAIMode = orOppAIMode.Value;

                    break;
                case DuelType.Roguelike:
                    // Deck and HP come from the roguelike run's saved status; MaxHp is used as the
                    // starting HP, so the duel begins at full health.
                    var roguelikeModel = GameSystem.FindModule<RoguelikeModule>();

                    myDeck = roguelikeModel.UserStatus.DeckInfo;
                    var myLeaderData = DB.LeaderDataRepository.Find(myDeck.LeaderCard);
                    myLeader = DB.LeaderDataRepository.CreateLogicLeader(myDeck.LeaderCard, myLeaderData.DefaultHp, myLeaderData.LeaderSkillUsable, null);

                    myPlayerName = GetUserName();
                    myHp = roguelikeModel.UserStatus.MaxHp;

                    var roOppLeaderDefaultHP = !stageData.OpponentLeader.IsNullOrEmpty() ? DB.LeaderDataRepository.Find(stageData.OpponentLeader).DefaultHp : 0;
                    // Roguelike opponents get no leader skill parameter.
                    opponentLeader = DB.LeaderDataRepository.CreateLogicLeader(stageData.OpponentLeader, roOppLeaderDefaultHP, stageData.OpponentLeaderSkillUsable, null);

                    opponentDeck = stageData.OpponentDeck;
                    opponentAIMode = AIMode.Default;
                    break;

                case DuelType.BlitzPVE:
                    // Read both for the saved Blitz deck and, later, for the leader fallback.
                    var scriptedDuelModule = GameSystem.FindModule<DeckModule>();

                    if (!stageData.MyDeck.IsNullOrEmpty())
                    {
                        myDeck = new DeckInfo(stageData.MyDeck);
                    }
                    else
                    {
                        // The saved Blitz deck is used only if DeckValidHelper accepts its cards
                        // for the Blitz deck type; otherwise the sample deck below takes over.
                        var savedBlitzDeck = scriptedDuelModule.GetDeckInfo(DeckType.Blitz);

                        var isValid = DeckValidHelper.IsValid(savedBlitzDeck.Cards, DeckType.Blitz);
                        if (isValid)
                        {
                            myDeck = savedBlitzDeck;
                        }
                        else
                        {
                            myDeck = null;
                        }
                    }

                    // Reached when the saved deck was rejected; the named sample deck becomes the
                    // player's deck.
                    if (myDeck == null)
                    {
                        myDeck = (DeckInfo)DB.InitialDeckDataRepository.Get("SampleSlotMachineDeck2");
                    }

                    var bzPlayerLeaderID = !stageData.MyLeader.IsNullOrEmpty() ? stageData.MyLeader : myDeck.LeaderCard;
                    // If neither the stage nor the chosen deck names a leader, the leader of the
                    // currently selected deck is used.
                    if (bzPlayerLeaderID.IsNullOrEmpty())
                    {
                        var curDeck = scriptedDuelModule.CurrentDeckInfo;
                        bzPlayerLeaderID = curDeck.LeaderCard;
                    }

                    var blitzLeaderHpDefault = DB.CommonConstants.GetOrDefault("LeaderHpDefault", 1000);
                    myPlayerName = GetUserName();
                    var bzMyLeaderData = DB.LeaderDataRepository.Find(bzPlayerLeaderID);
                    // The local leader's skill is switched off in BlitzPVE regardless of its data
                    // entry.
                    myLeader = DB.LeaderDataRepository.CreateLogicLeader(bzPlayerLeaderID, bzMyLeaderData.DefaultHp, false, null);
                    // Blitz stages still use the level-scaled GetPlayerHp here, not
                    // GetBlitzPlayerHp.
                    myHp = DuelParameterFactory.GetPlayerHp(blitzLeaderHpDefault, userLevelModel.Level, myLeader.DefaultLeaderHp);

                    // The opponent leader is created with 0 default HP; the opponent's life comes
                    // from stageData.OpponentLife later.
                    opponentLeader = DB.LeaderDataRepository.CreateLogicLeader(stageData.OpponentLeader, 0, stageData.OpponentLeaderSkillUsable, null);
                    opponentDeck = stageData.OpponentDeck;
                    // BlitzPVE opponents always play under AIPractice, not the Default mode of the
                    // other stage branches.
                    opponentAIMode = AIMode.AIPractice;
                    break;

                default:
                    // Unlisted types use the stage leader or "Me" and the stage's own deck list.
                    var defaultStoryPlayerLeaderID = !stageData.MyLeader.IsNullOrEmpty() ? stageData.MyLeader : "Me";
                    var defaultStoryMyLeaderID = !defaultStoryPlayerLeaderID.IsNullOrEmpty() ? defaultStoryPlayerLeaderID : "Me";
                    var defaultStoryLeaderData = DB.LeaderDataRepository.Find(defaultStoryMyLeaderID);
                    myLeader = DB.LeaderDataRepository.CreateLogicLeader(defaultStoryMyLeaderID, defaultStoryLeaderData.DefaultHp, defaultStoryLeaderData.LeaderSkillUsable);

                    var defaultStoryOppLeaderDefaultHP = !stageData.OpponentLeader.IsNullOrEmpty() ? DB.LeaderDataRepository.Find(stageData.OpponentLeader).DefaultHp : 0;
                    opponentLeader = DB.LeaderDataRepository.CreateLogicLeader(stageData.OpponentLeader, defaultStoryOppLeaderDefaultHP, stageData.OpponentLeaderSkillUsable);

                    myPlayerName = GetUserName();
                    myDeck = new DeckInfo(stageData.MyDeck);
                    opponentDeck = stageData.OpponentDeck;
                    // Here the stage's MyLife is the base HP fed to the level formula, not the
                    // shared LeaderHpDefault constant.
                    myHp = DuelParameterFactory.GetPlayerHp(stageData.MyLife, userLevelModel.Level, myLeader.DefaultLeaderHp);
                    opponentAIMode = AIMode.Default;
                    break;
            }

            PlayerNo myPlayerNo;
            EvtaRel.Duel.Leader[] playersLeader;
            int[] playerHP;
            int[] playerOrdinalNumber;
            DeckInfo[] playersDeck;

            AIMode[] playersAIModes;
            int[] playersInitialResource;
            int initialResourceDefault = 1;
            // Shared default for stages that leave their initial resource fields at 0.
            DB.CommonConstants.TryGetValue("InitialResourceDefault", out initialResourceDefault);

            int myInitialResource = 0;
            int opponentInitialResource = 0;
            // Campaign stages up to the last tutorial stage start both sides with 0 resource.
            // Example: with LastStageOfTutorial at 5, stage 3 gives 0 and 0, while stage 6 reads
            // the stage values.
            if(duelType == DuelType.CampaignStage && stageData.ID <= AssetBundle.AssetBundleModule.LastStageOfTutorial)
            {
                myInitialResource = 0;
                opponentInitialResource = 0;
            }
            else
            {
                // 0 in the stage data means unset and picks the shared default, so a stage cannot
                // ask for 0 through these fields. Example: MyInitialResource 3 gives 3; 0 gives
                // the default.
                myInitialResource = stageData.MyInitialResource != 0 ? stageData.MyInitialResource : initialResourceDefault;
                opponentInitialResource = stageData.OpponentInitialResource != 0 ? stageData.OpponentInitialResource : initialResourceDefault;
            }
            
            // MeFirst decides the seat. True puts the local player on Player1 and every array
            // reads [me, opponent]; false puts us on Player2 and every array is reversed, so index
            // i always means seat i.
            if (stageData.MeFirst)
            {
                myPlayerNo = PlayerNo.Player1;
                playersLeader = new[] { myLeader, opponentLeader };
                playerHP = new[] { myHp, stageData.OpponentLife };
                // The opponent's level is fixed at 1 in either seat order.
                playerOrdinalNumber = new[] { userLevelModel.Level, 1 };
                playersDeck = new[] { myDeck, opponentDeck };
                // The local seat is never AI-driven in scripted duels.
                playersAIModes = new[] { AIMode.Disable, opponentAIMode };
                playersInitialResource = new[] { myInitialResource, opponentInitialResource };
            }
            else
            {
                myPlayerNo = PlayerNo.Player2;
                playersLeader = new[] { opponentLeader, myLeader };
                playerHP = new[] { stageData.OpponentLife, myHp };
                playerOrdinalNumber = new[] { 1, userLevelModel.Level };
                playersDeck = new[] { opponentDeck, myDeck };
                playersAIModes = new[] { opponentAIMode, AIMode.Disable };
                playersInitialResource = new[] { opponentInitialResource, myInitialResource };
            }

            // Scores are looked up from the seat-ordered modes, so they line up with the other
            // arrays.
            var playersAIScore = new[]
            {
                AIDataRepository.GetAIScore(playersAIModes[0]),
                AIDataRepository.GetAIScore(playersAIModes[1])
            };

            // HP goes in twice, as current and maximum, and teamBalance is 0. The stage's field
            // resource is passed as is.
            var parameter = DuelParameterFactory.Create(duelType, myPlayerNo, playersLeader, playerHP, playerHP, playerOrdinalNumber, playersDeck, playersAIModes, playersAIScore, 0, playersInitialResource, initialFieldResource: stageData.InitialFieldResource);
            // The stage ID is set after Create; InitDuel and StartDuel read it back through the
            // duel to choose scenarios.
            parameter.stageID = stageData.ID;
            // The opponent name is left null for all scripted duels.
            DuelSceneParameter duelSceneParameter = CreateScriptedDuelSceneParameter(duelType, myPlayerName, null, stageData);
            var msg = new MVStateModule.SwitchToDuel
            {
                DuelParameter = parameter,
                DuelSceneParameter = duelSceneParameter,
            };
            msg.Dispatch();
        }

        /// <summary>
        /// 무한 대전 이어하기
        /// </summary>
        public static MVStateModule.SwitchToDuel CreateInfinityDuel(PVPRoomInfo roomInfo, string serializedDuel, StageDataBase stageData, bool isContinue)
        {
            // Rebuilds an Infinity duel from the server. Leaders, current and maximum HP and AI
            // modes come from the deserialized duel, while decks and the player name come from the
            // room info. An empty payload is only logged.
            if(serializedDuel.IsNullOrEmpty())
            {
                Trace.Error("serializedDuel IsNullOrEmpty");
            }

            var duel = ResumeDuel.DeserializeServerDuel(serializedDuel, DB.CardDataRepository, DB.TriggerDataRepository, DB.SynergyDataRepository, new CardLevelEnhanceTable(CardLevelEnhanceDataRepository.EnhanceTable), new TurnByCosmicFragmentTable(CosmicFragmentDropRatioDataRepository.Table));
            // Fallbacks if the server data cannot be read: userId 0, which makes playerB count as
            // local below, and level 1.
            long userId = 0;
            int myLevel = 1;
            try
            {
                var serverModel = ServerDataModule.GetInstance();
                userId = serverModel.UserId;
                var levelAndExp = serverModel.User.LevelAndExp.TryRead();
                myLevel = levelAndExp.level;
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }

            // Three separate userId checks pick the name, our deck and the opponent's deck, all
            // from the same side of the room.
            var playerName = roomInfo.playerA.userId == userId ? roomInfo.playerA.userName : roomInfo.playerB.userName;
            var myDeck = roomInfo.playerA.userId == userId ? roomInfo.playerA.deckInfo : roomInfo.playerB.deckInfo;
            var opponentDeck = roomInfo.playerA.userId == userId ? roomInfo.playerB.deckInfo : roomInfo.playerA.deckInfo;

            // HP is taken from the duel in progress, so a continued run keeps damage already taken
            // instead of resetting to maximum.
            EvtaRel.Duel.Leader myLeader = duel.UserPlayer.Leader;
            EvtaRel.Duel.Leader opponentLeader = duel.OpponentPlayer.Leader;
            int myMaxHP = duel.UserPlayer.MaxHp;
            int myHP = duel.UserPlayer.HP;
            int opponentMaxHP = duel.OpponentPlayer.MaxHp;
            int opponentHP = duel.OpponentPlayer.HP;

            EvtaRel.Duel.Leader[] playersLeader;
            int[] playerHP;
            int[] playerMaxHP;
            int[] playerOrdinalNumber;
            DeckInfo[] playersDeck;
            AIMode[] playersAIMode;

            // The seat layout follows the duel's own MyPlayerNo. When we are Player2 the AIPlayers
            // entries are swapped as well, so AIPlayers[1] becomes seat 0's mode.
            if (duel.MyPlayerNo == PlayerNo.Player1)
            {
                playersLeader = new[] { myLeader, opponentLeader };
                playerHP = new[] { myHP, opponentHP };
                playerMaxHP = new[] { myMaxHP, opponentMaxHP };
                playerOrdinalNumber = new[] { myLevel, 1 };
                playersDeck = new[] { myDeck, opponentDeck };
                playersAIMode = new[] { duel.AIPlayers[0].AIMode, duel.AIPlayers[1].AIMode };
            }
            else
            {
                playersLeader = new[] { opponentLeader, myLeader };
                playerHP = new[] { opponentHP, myHP };
                playerMaxHP = new[] { opponentMaxHP, myMaxHP };
                playerOrdinalNumber = new[] { 1, myLevel };
                playersDeck = new[] { opponentDeck, myDeck };
                playersAIMode = new[] { duel.AIPlayers[1].AIMode, duel.AIPlayers[0].AIMode };
            }

            var playersAIScore = new[]
            {
                AIDataRepository.GetAIScore(playersAIMode[0]),
                AIDataRepository.GetAIScore(playersAIMode[1])
            };

            // The type is always Infinity. Initial resources are the duel's recorded
            // InitialPlayerResource, while the field resource comes from the stage data argument.
            var parameter = DuelParameterFactory.Create(DuelType.Infinity, duel.MyPlayerNo, playersLeader, playerHP, playerMaxHP, playerOrdinalNumber, playersDeck, playersAIMode, playersAIScore, 0, duel.InitialPlayerResource, initialFieldResource: stageData.InitialFieldResource);
            // The stage ID comes from the deserialized duel, not from stageData.ID.
            parameter.stageID = duel.StageID;
            InfinityDuelSceneParameter duelSceneParameter = new InfinityDuelSceneParameter(playerName, null, duel.StageID);
            var msg = new MVStateModule.SwitchToDuel()
            {
                DuelParameter = parameter,
                DuelSceneParameter = duelSceneParameter,
                Duel = duel
            };
            // When continuing, the message is only built and returned so the caller decides what
            // to do with it; a fresh start dispatches it at once.
            if (!isContinue)
                msg.Dispatch();
            return msg;
        }

        /// <summary>
        /// Asks StoryModule to start the stage with the selected deck index. success runs only from
        /// its success callback; the error callback is empty, so a failed start builds nothing and
        /// reports nothing here.
        /// </summary>
        public static void CreateStoryDuel(DuelType duelType, StageDifficulty difficulty, int stageID, Action success)
        {
            var deckModule = GameSystem.FindModule<DeckModule>();
            var storyModule = GameSystem.FindModule<StoryModule>();
            storyModule.Start(duelType, difficulty, stageID, deckModule.CurrentDeckIndex, () =>
            {
                success();
            }, () => {
                // error
            });
        }

        /// <summary>
        /// Special missions look up their difficulty by ID; the duel itself is built only after the
        /// server start succeeds.
        /// </summary>
        public static void CreateDuel(SpecialMissionData smData)
        {
            Action success = () =>
            {
                CreateScriptedDuel(DuelType.SpecialMission, smData);
            };

            StageDifficulty difficulty = DB.SpecialMissionDataManager.GetStageDifficultyByID(smData.ID);
            CreateStoryDuel(DuelType.SpecialMission, difficulty, smData.ID, success);
        }

        /// <summary>
        /// Campaign stages always start at Normal difficulty before the scripted duel is built.
        /// </summary>
        public static void CreateDuel(CampaignStageData csData)
        {
            Action success = () =>
            {
                CreateScriptedDuel(DuelType.CampaignStage, csData);
            };

            CreateStoryDuel(DuelType.CampaignStage, StageDifficulty.Normal, csData.ID, success);
        }

        /// <summary>
        /// Event stages start through EventModeModule, which is also given whether an entrance
        /// ticket is used. The scripted duel is built as OriginalStory on success; the error
        /// callback is empty.
        /// </summary>
        public static void CreateDuel(EventModeStageData eventModeStageData, bool isUsingEntranceTicket)
        {
            var eventModeModule = GameSystem.FindModule<EventModeModule>();
            var deckModel = GameSystem.FindModule<DeckModule>();
            eventModeModule.Start(eventModeStageData.ID, deckModel.CurrentDeckIndex, isUsingEntranceTicket, () =>
            {
                CreateScriptedDuel(DuelType.OriginalStory, eventModeStageData);
            }, () => 
            {
                //on error
            });

        }

        /// <summary>
        /// Trials go through the same story start but build their duel with CreateTrialDuel instead
        /// of CreateScriptedDuel.
        /// </summary>
        public static void CreateDuel(OperationData opData)
        {
            Action success = () =>
            {
                CreateTrialDuel(opData);
            };

            CreateStoryDuel(DuelType.Trial, StageDifficulty.Normal, opData.ID, success);
        }

        /// <summary>
        /// Roguelike stages skip any server start call and build the duel immediately.
        /// </summary>
        public static void CreateDuel(RoguelikeStageData roguelikeStageData)
        {
            CreateScriptedDuel(DuelType.Roguelike, roguelikeStageData);
        }

        /// <summary>
        /// Starts the Infinity stage on the server with the stage ID as a string and the selected
        /// deck index. On success the returned room and duel are built with isContinue false, so
        /// the switch message is dispatched; a failure is only logged.
        /// </summary>
        public static void CreateDuel(InfinityStageData data)
        {
            var rpcModule = GameSystem.FindModule<RPCModule>();
            rpcModule.Infinity.StartAsync(
                data.ID.ToString(),
                DeckModule.GetInstance().CurrentDeckIndex,
                (result) => {
                    CreateInfinityDuel(result.roomInfo, result.serializedDuel, data, isContinue: false);
                },
                (error) => {
                    Trace.Error($"Infinity.StartAsync is Failed: {error.msg}");
                });
        }

        /// <summary>
        /// Blitz stages also need the story start to succeed before the scripted duel is built.
        /// </summary>
        public static void CreateDuel(BlitzModeStageData blitzStageData)
        {
            Action success = () =>
            {
                CreateScriptedDuel(DuelType.BlitzPVE, blitzStageData);
            };

            CreateStoryDuel(DuelType.BlitzPVE, StageDifficulty.Normal, blitzStageData.ID, success);
        }

        // Blitz trial stage: the stage is started on the server (Stage.Start), then played with the blitz deck against the blitz trial's opponent
        public static void CreateDuel(BlitzTrialData btData)
        {
            CreateStoryDuel(DuelType.BlitzTrial, StageDifficulty.Normal, btData.ID, () => CreateBlitzTrialDuel(btData));
        }

        /// <summary>
        /// The local player always takes Player1 with the Blitz deck; the opponent's deck and level
        /// come from BlitzTrialDataManager by the trial's user name. The AI-mode array is
        /// seat-ordered: seat 0 gets opponentAIMode (AIPractice only with the AutoPVE config on,
        /// else Disable), and seat 1 gets myAIMode, always AIPractice.
        /// </summary>
        public static void CreateBlitzTrialDuel(BlitzTrialData btData)
        {
            var opponentAIMode = GameSystem.IsConfigOn("AutoPVE") ? AIMode.AIPractice : AIMode.Disable;
            var myAIMode = AIMode.AIPractice;
            var userLevelModel = GameSystem.FindModule<UserLevelDataModule>();
            var myDeck = GameSystem.FindModule<DeckModule>().GetBlitzDeckInfo();
            var opponentDeck = BlitzTrialDataManager.GetDeckInfo(btData.UserName);
            var opponentLevel = BlitzTrialDataManager.GetOpponentLevel(btData.UserName);
            int leaderHpDefault = DB.CommonConstants.GetOrDefault("LeaderHpDefault", 1000);
            // Both leaders have their skills switched off and no skill parameter.
            var myLeader = DB.LeaderDataRepository.CreateLogicLeader(myDeck.LeaderCard, DB.LeaderDataRepository.Find(myDeck.LeaderCard).DefaultHp, false);
            var opponentLeader = DB.LeaderDataRepository.CreateLogicLeader(opponentDeck.LeaderCard, DB.LeaderDataRepository.Find(opponentDeck.LeaderCard).DefaultHp, false);
            // HP uses the Blitz formula from the base value and each side's level, with no leader
            // HP term.
            var player1Hp = DuelParameterFactory.GetBlitzPlayerHp(leaderHpDefault, userLevelModel.Level);
            var player2Hp = DuelParameterFactory.GetBlitzPlayerHp(leaderHpDefault, opponentLevel);

            int initialResouceDefault = 1;
            DB.CommonConstants.TryGetValue("InitialResourceDefault", out initialResouceDefault);
            // As in scripted stages, 0 in the trial data means unset and falls back to the shared
            // default.
            var myInitialResource = btData.MyInitialResource != 0 ? btData.MyInitialResource : initialResouceDefault;
            var opponentInitialResource = btData.OpponentInitialResource != 0 ? btData.OpponentInitialResource : initialResouceDefault;

            var parameter = DuelParameterFactory.Create(DuelType.BlitzTrial,
                                        PlayerNo.Player1,
                                        new[] { myLeader, opponentLeader },
                                        new[] { player1Hp, player2Hp },
                                        new[] { player1Hp, player2Hp },
                                        new[] { userLevelModel.Level, opponentLevel },
                                        new[] { myDeck, opponentDeck },
                                        new[] { opponentAIMode, myAIMode },
                                        new[]{
                                            AIDataRepository.GetAIScore(opponentAIMode),
                                            AIDataRepository.GetAIScore(myAIMode)
                                        },
                                        0,
                                        new int[] { myInitialResource, opponentInitialResource },
                                        initialFieldResource: btData.InitialFieldResource);
            parameter.stageID = btData.ID;
            var serverModel = GameSystem.FindModule<ServerDataModule>();
            // The scene names come from the server user name and the trial's opponent user name.
            new MVStateModule.SwitchToDuel
            {
                DuelParameter = parameter,
                DuelSceneParameter = new BlitzTrialDuelSceneParameter(serverModel.UserName, btData.UserName, btData.ID)
            }
            .Dispatch();
        }

        // Trial stage 
        public static void CreateTrialDuel(OperationData opData)
        {
            // Builds a trial duel with the local player on Player1 using the scripted deck from
            // DeckModule. The opponent's deck and level come from OperationDataManager by the
            // trial's user name.
            var duelType = DuelType.Trial;
            // Seat 0's mode: ServerPlayer when the AutoPVE config is on, otherwise Disable.
            var opponentAIMode = GameSystem.IsConfigOn("AutoPVE") ? AIMode.ServerPlayer : AIMode.Disable;

            AIMode myAiMode = AIMode.Challenge;

            // A non-empty OpponentAIMode config entry replaces myAiMode, which is seat 1's mode in
            // the array below. Example: with the entry absent seat 1 plays Challenge; with it set,
            // seat 1 plays the converted mode.
            if (GameSystem.Config.Contain("OpponentAIMode"))
            {
                var configAIModeStr = GameSystem.Config.Get("OpponentAIMode");
                if (!configAIModeStr.IsNullOrEmpty())
                {
                    myAiMode = configAIModeStr.ConvertConfigModeString();
                }
            }

            var gameTestModule = GameSystem.FindModule<DeckModule>();
            // Dereferenced below without a null check, so a scripted deck must already be staged
            // in DeckModule.
            var scriptedDeck = gameTestModule.ScriptedDeckInfo;
            var userLevelModel = GameSystem.FindModule<UserLevelDataModule>();
            var opponentDeck = OperationDataManager.GetDeckInfo(opData.UserName);

            int leaderHpDefault = DB.CommonConstants.GetOrDefault("LeaderHpDefault", 1000);
            var myLeaderData = DB.LeaderDataRepository.Find(scriptedDeck.LeaderCard);
            var myLeader = DB.LeaderDataRepository.CreateLogicLeader(scriptedDeck.LeaderCard, myLeaderData.DefaultHp, myLeaderData.LeaderSkillUsable);
            // Both sides use the level-scaled formula with their own leader's default HP.
            var player1Hp = DuelParameterFactory.GetPlayerHp(leaderHpDefault, userLevelModel.Level, myLeader.DefaultLeaderHp);

            var OpponentLeaderData = DB.LeaderDataRepository.Find(opponentDeck.LeaderCard);
            var opponentLeader = DB.LeaderDataRepository.CreateLogicLeader(opponentDeck.LeaderCard, OpponentLeaderData.DefaultHp, OpponentLeaderData.LeaderSkillUsable);
            var opponentLevel = OperationDataManager.GetOpponentLevel(opData.UserName);
            var player2Hp = DuelParameterFactory.GetPlayerHp(leaderHpDefault, opponentLevel, opponentLeader.DefaultLeaderHp);

            int initialResouceDefault = 1;
            DB.CommonConstants.TryGetValue("InitialResourceDefault", out initialResouceDefault);
            var myInitialResource = opData.MyInitialResource != 0 ? opData.MyInitialResource : initialResouceDefault;
            var opponentInitialResource = opData.OpponentInitialResource != 0 ? opData.OpponentInitialResource : initialResouceDefault;

            var parameter = DuelParameterFactory.Create(duelType,
                                        PlayerNo.Player1,
                                        new[] { myLeader, opponentLeader },
                                        new[] { player1Hp, player2Hp },
                                        new[] { player1Hp, player2Hp },
                                        new[] { userLevelModel.Level, opponentLevel },
                                        new[] { scriptedDeck, opponentDeck },
                                        new[] { opponentAIMode, myAiMode },
                                        new[]{
                                            AIDataRepository.GetAIScore(opponentAIMode),
                                            AIDataRepository.GetAIScore(myAiMode)
                                        },
                                        0,
                                        new int[] { myInitialResource, opponentInitialResource },
                                        initialFieldResource: opData.InitialFieldResource);
            parameter.stageID = opData.ID;
            var serverModel = GameSystem.FindModule<ServerDataModule>();
            // Scene names come from the server user name and the trial's opponent user name.
            OperationDuelSceneParameter duelSceneParameter = new OperationDuelSceneParameter(serverModel.UserName, opData.UserName, opData.ID);
            new MVStateModule.SwitchToDuel
            {
                DuelParameter = parameter,
                DuelSceneParameter = duelSceneParameter
            }
            .Dispatch();
        }

        /// <summary>
        /// Arena or Challenge Duel 생성 
        /// </summary>
        /// <param name="arenaUser">상대방 정보</param>
        /// <param name="myInfo">내 정보</param>
        /// <param name="serializedDuel">대전 시작 정보</param>
        public static void CreateDuel(ChallengeUserInfo arenaUser, ChallengeSeasonRecordRow myInfo, string serializedDuel)
        {
            // Builds an arena duel against a stored opponent. Leaders, HP and scene data are
            // computed locally, but the duel itself is deserialized from the server payload and
            // sent with SwitchToPvP.
            var opponentDeck = arenaUser.deck;
            var opponentName = arenaUser.userName;

            var duelType = DuelType.Challenge;
            // Seat 0 gets ArenaPlayer under AutoPVE, otherwise Disable. Seat 1 gets Arena unless a
            // non-empty OpponentAIMode config entry replaces it.
            var opponentAIMode = GameSystem.IsConfigOn("AutoPVE") ? AIMode.ArenaPlayer : AIMode.Disable;
            var arenaAIMode = AIMode.Arena;

            if (GameSystem.Config.Contain("OpponentAIMode"))
            {
                var configAIModeStr = GameSystem.Config.Get("OpponentAIMode");
                if (!configAIModeStr.IsNullOrEmpty())
                {
                    arenaAIMode = configAIModeStr.ConvertConfigModeString();
                }
            }

            // Analytics event for a PvE start, sent before the decks are read.
            ZENMETIXTrackingEvent zenmetixEvent = new ZENMETIXTrackingEvent();
            zenmetixEvent.eventName = "PvE match start";
            zenmetixEvent.Dispatch();
    
            var deckModule = GameSystem.FindModule<DeckModule>();
            var userLevelModel = GameSystem.FindModule<UserLevelDataModule>();

            int leaderHpDefault = DB.CommonConstants.GetOrDefault("LeaderHpDefault", 1000);

            // The local side always uses the currently selected deck.
            var myDeck = deckModule.CurrentDeckInfo;
            var myLeaderData = DB.LeaderDataRepository.Find(myDeck.LeaderCard);
            var myLeader = DB.LeaderDataRepository.CreateLogicLeader(myDeck.LeaderCard, myLeaderData.DefaultHp, myLeaderData.LeaderSkillUsable);
            var player1Hp = DuelParameterFactory.GetPlayerHp(leaderHpDefault, userLevelModel.Level, myLeader.DefaultLeaderHp);

            var arenaUserLeaderData = DB.LeaderDataRepository.Find(opponentDeck.LeaderCard);
            var arenaUserLeader = DB.LeaderDataRepository.CreateLogicLeader(opponentDeck.LeaderCard, arenaUserLeaderData.DefaultHp, arenaUserLeaderData.LeaderSkillUsable);
            var player2Hp = DuelParameterFactory.GetPlayerHp(leaderHpDefault, arenaUser.userLevel, arenaUserLeader.DefaultLeaderHp);

            int initialResouceDefault = 1;
            DB.CommonConstants.TryGetValue("InitialResourceDefault", out initialResouceDefault);

            var challengeModule = GameSystem.FindModule<ChallengeModule>();

            // Tier precedence: ChallengeModule's tier, then the season record's tier, then the
            // icon of the first entry from AdvancedArenaDataRepository when there is no record.
            // First() throws if that tier list is empty.
            var myTier = challengeModule.MyTier;
            if (myTier.IsNullOrEmpty())
            {
                var lowestTierData = AdvancedArenaDataRepository.GetAllTierData().First();
                myTier = myInfo == null ? lowestTierData.Icon : myInfo.tier;
            }
            
            // The score is 0 when there is no season record; the opponent's tier and score come
            // straight from the arena user data.
            var myTierInfo = new ChallengeDuelSceneParameter.TierInfo
            {
                Score = myInfo == null ? 0 : myInfo.tierScore,
                Tier = myTier
            };
            var opponentTierInfo = new ChallengeDuelSceneParameter.TierInfo
            {
                Score = arenaUser.score,
                Tier = arenaUser.tier
            };
            var duelSceneParameter = new ChallengeDuelSceneParameter(GetUserName(), opponentName, myTierInfo, opponentTierInfo);

            // Both seats get the shared default initial resource; no stage data is involved.
            var parameter = DuelParameterFactory.Create(duelType,
                                                                                    PlayerNo.Player1,
                                                                                    new[] { myLeader, arenaUserLeader },
                                                                                    new[] { player1Hp, player2Hp },
                                                                                    new[] { player1Hp, player2Hp },
                                                                                    new[] { userLevelModel.Level, arenaUser.userLevel },
                                                                                    new[] { myDeck, opponentDeck },
                                                                                    new[] { opponentAIMode, arenaAIMode },
                                                                                    new[]{
                                                                                       AIDataRepository.GetAIScore(opponentAIMode),
                                                                                       AIDataRepository.GetAIScore(arenaAIMode)
                                                                                    },
                                                                                    teamBalance: 0,
                                                                                    initialResources: new[] { initialResouceDefault, initialResouceDefault }
                                                                                );

            // The parameters are built before the server duel is deserialized, and both go out
            // together in the switch message.
            var duel = ResumeDuel.DeserializeServerDuel(serializedDuel, DB.CardDataRepository, DB.TriggerDataRepository, DB.SynergyDataRepository, new CardLevelEnhanceTable(CardLevelEnhanceDataRepository.EnhanceTable), new TurnByCosmicFragmentTable(CosmicFragmentDropRatioDataRepository.Table));

            new MVStateModule.SwitchToPvP()
            {
                DuelParameter = parameter,
                DuelSceneParameter = duelSceneParameter,
                Duel = duel
            }
            .Dispatch();

            // Runs after the switch is dispatched and records the deck under DuelType.Challenge.
            RecentDeckHandler.SaveCurrentDuel(myDeck, DuelType.Challenge);
        }

        /// <summary>
        /// Starts a local BlitzPVE duel with no stage: the opponent uses a fixed sample deck and an
        /// AI leader created from the player's own leader card. The scene parameter is
        /// default-constructed and no stage ID is set.
        /// </summary>
        public static void CreateBlitzDuel()
        {
            var duelType = DuelType.BlitzPVE;
            var opponentAIMode = GameSystem.IsConfigOn("AutoPVE") ? AIMode.AIPractice : AIMode.Disable;
            var myAIMode = AIMode.AIPractice;

            // A non-empty OpponentAIMode config entry replaces myAIMode, which fills seat 1 below.
            if (GameSystem.Config.Contain("OpponentAIMode"))
            {
                var configAIModeStr = GameSystem.Config.Get("OpponentAIMode");
                if (!configAIModeStr.IsNullOrEmpty())
                {
                    myAIMode = configAIModeStr.ConvertConfigModeString();
                }
            }

            DuelSceneParameter duelSceneParameter = new DuelSceneParameter();
            var userLevelModel = GameSystem.FindModule<UserLevelDataModule>();
            var deckModule = GameSystem.FindModule<DeckModule>();
            int leaderHpDefault = DB.CommonConstants.GetOrDefault("LeaderHpDefault", 1000);

            var myDeck = deckModule.CurrentDeckInfo;
            var myLeaderData = DB.LeaderDataRepository.Find(myDeck.LeaderCard);
            // The local leader's skill is switched off.
            var myLeader = DB.LeaderDataRepository.CreateLogicLeader(myDeck.LeaderCard, myLeaderData.DefaultHp, false);
            var player1Hp = DuelParameterFactory.GetPlayerHp(leaderHpDefault, userLevelModel.Level, myLeader.DefaultLeaderHp);

            var AILeader = AILeaderFactory.CreateAILeader(myDeck.LeaderCard, false, false);
            var opponentDeck = (DeckInfo)DB.InitialDeckDataRepository.Get("SampleSlotMachineDeck2");
            // The opponent's level is at least 5. Example: local level 3 gives 5; level 8 gives 8.
            // The same floor is used in the level array below.
            var player2Hp = DuelParameterFactory.GetPlayerHp(leaderHpDefault, Mathf.Max(userLevelModel.Level, 5), AILeader.DefaultLeaderHp);

            int initialResouceDefault = 1;
            DB.CommonConstants.TryGetValue("InitialResourceDefault", out initialResouceDefault);

            DuelParameter parameter = DuelParameterFactory.Create(duelType,
                                                                  PlayerNo.Player1,
                                                                  new[] { myLeader, AILeader },
                                                                  new[] { player1Hp, player2Hp },
                                                                  new[] { player1Hp, player2Hp },
                                                                  new[] { userLevelModel.Level, Mathf.Max(userLevelModel.Level, 5) },
                                                                  new[] { myDeck, opponentDeck },
                                                                  new[] { opponentAIMode, myAIMode },
                                                                  new[]{
                                                                      AIDataRepository.GetAIScore(opponentAIMode),
                                                                      AIDataRepository.GetAIScore(myAIMode)
                                                                  },
                                                                  teamBalance: 0,
                                                                  initialResources: new[] { initialResouceDefault, initialResouceDefault });

            var msg = new MVStateModule.SwitchToDuel
            {
                DuelParameter = parameter,
                DuelSceneParameter = duelSceneParameter
            };

            msg.Dispatch();
        }

        /// <summary>
        /// Builds an elimination duel with the local player on Player1 and no AI, and the given
        /// opponent under AIPractice. The opponent's name, level and deck come from the arguments;
        /// the battlefield image is one fixed name.
        /// </summary>
        public static void CreateEliminationDuel(string oppUserName, int oppLevel, DeckInfo oppDeckInfo)
        {
            var duelType = DuelType.Elimination;
            var myAIMode = AIMode.Disable;
            var opponentAIMode = AIMode.AIPractice;


            UserLevelDataModule userLevelModel = GameSystem.FindModule<UserLevelDataModule>();
            DeckModule deckModule = GameSystem.FindModule<DeckModule>();

            // The dedicated elimination deck wins; with none, the currently selected deck is used.
            var myDeck = deckModule.GetEliminationDeckInfo();
            if (myDeck == null)
            {
                myDeck = deckModule.CurrentDeckInfo;
            }
            int leaderHpDefault = DB.CommonConstants.GetOrDefault("LeaderHpDefault", 1000);
            var myLeaderData = DB.LeaderDataRepository.Find(myDeck.LeaderCard);
            // The local leader's skill is switched off.
            var myLeader = DB.LeaderDataRepository.CreateLogicLeader(myDeck.LeaderCard, myLeaderData.DefaultHp, false);
            var player1Hp = DuelParameterFactory.GetPlayerHp(leaderHpDefault, userLevelModel.Level, myLeader.DefaultLeaderHp);

            // The opponent's AI leader is built from the opponent deck's leader card.
            var AILeader = AILeaderFactory.CreateAILeader(oppDeckInfo.LeaderCard, false, false);
            var opponentDeck = oppDeckInfo;
            var player2Hp = DuelParameterFactory.GetPlayerHp(leaderHpDefault, oppLevel, AILeader.DefaultLeaderHp);

            int initialResouceDefault = 1;
            DB.CommonConstants.TryGetValue("InitialResourceDefault", out initialResouceDefault);

            var parameter = DuelParameterFactory.Create(duelType,
                                                                                    PlayerNo.Player1,
                                                                                    new[] { myLeader, AILeader },
                                                                                    new[] { player1Hp, player2Hp },
                                                                                    new[] { player1Hp, player2Hp },
                                                                                    new[] { userLevelModel.Level, oppLevel },
                                                                                    new[] { myDeck, opponentDeck },
                                                                                    new[] { myAIMode, opponentAIMode },
                                                                                    new[]{
                                                                                       AIDataRepository.GetAIScore(myAIMode),
                                                                                       AIDataRepository.GetAIScore(opponentAIMode)
                                                                                    },
                                                                                    teamBalance: 0,
                                                                                    initialResources: new[] { initialResouceDefault, initialResouceDefault }

                                                                                );

            DuelSceneParameter duelSceneParameter = new DuelSceneParameter()
            {
                MyName = GetUserName(),
                OpponentName = oppUserName,
                BattlefieldImage = "Wakanda"
            };

            new MVStateModule.SwitchToDuel
            {
                DuelParameter = parameter,
                DuelSceneParameter = duelSceneParameter
            }
            .Dispatch();
        }

        /// <summary>
        /// Asks the server to start AI practice with the selected deck index, and builds the local
        /// duel only on success. A failure is logged with the server message.
        /// </summary>
        public static void CreateDuel(int stageId)
        {
            var deckModule = GameSystem.FindModule<DeckModule>();
            // Only sent to the server; CreateDuelInternal reads CurrentDeckInfo again when the
            // callback runs.
            var selectedIndex = deckModule.CurrentDeckIndex;

            var rpcModule = GameSystem.FindModule<RPCModule>();

            //aipractice요청만 돌아오고 여기가 실직적인 모드 세팅
            rpcModule.Stage.StartAIPracticeAsync(
                selectedIndex,
                (result) => {
                    CreateDuelInternal(stageId);
                },
                (result) => {
                    Trace.Error("AIPractice Start is Failed " + result.msg);
                });
        }

        /// <summary>
        /// Builds the AI-practice duel after the server start. The EnableServerPVE config switches
        /// the type between ServerPVE and PVE, and AutoPVE puts seat 0 under AIPractice. A stored
        /// scene parameter for the stage is used when present, otherwise a new one keyed by the
        /// stage ID.
        /// </summary>
        static void CreateDuelInternal(int stageId)
        {
            DuelType duelType;
            AIMode opponentAIMode;

            duelType = GameSystem.IsConfigOn("EnableServerPVE") ? DuelType.ServerPVE : DuelType.PVE;
            opponentAIMode = GameSystem.IsConfigOn("AutoPVE") ? AIMode.AIPractice : AIMode.Disable;

            AIMode aiMode = AIMode.AIPractice;

            // A non-empty OpponentAIMode config entry replaces seat 1's mode, AIPractice by
            // default.
            if (GameSystem.Config.Contain("OpponentAIMode"))
            {
                var configAIModeStr = GameSystem.Config.Get("OpponentAIMode");
                if (!configAIModeStr.IsNullOrEmpty())
                {
                    aiMode = configAIModeStr.ConvertConfigModeString();
                }
            }
            
            ZENMETIXTrackingEvent zenmetixEvent = new ZENMETIXTrackingEvent();
            zenmetixEvent.eventName = "PvE match start";
            zenmetixEvent.Dispatch();

            var duelSceneParameter = DB.DuelSceneParameterDataRepository.Get(stageId);
            if (duelSceneParameter == null)
            {
                duelSceneParameter = new DuelSceneParameter(stageId);
            }

            UserLevelDataModule userLevelModel = GameSystem.FindModule<UserLevelDataModule>();
            DeckModule deckModule = GameSystem.FindModule<DeckModule>();

            var myDeck = deckModule.CurrentDeckInfo;
            int leaderHpDefault = DB.CommonConstants.GetOrDefault("LeaderHpDefault", 1000);
            var myLeaderData = DB.LeaderDataRepository.Find(myDeck.LeaderCard);
            var myLeader = DB.LeaderDataRepository.CreateLogicLeader(myDeck.LeaderCard, myLeaderData.DefaultHp, myLeaderData.LeaderSkillUsable);
            var player1Hp = DuelParameterFactory.GetPlayerHp(leaderHpDefault, userLevelModel.Level, myLeader.DefaultLeaderHp);

            EvtaRel.Duel.Leader opponentLeader = null;
            DeckInfo opponentDeck = null;
            int player2Hp;
            // The tutorial practice stage uses the starter deck and an AI leader created with a
            // different flag pair. A missing starter deck is only logged, and the null deck is
            // still passed on.
            if (stageId == JoinBattleLineModule.TUTORIAL_AI_PRACTICE_ID)
            {
                opponentLeader = AILeaderFactory.CreateAILeader(myDeck.LeaderCard, true, false);
                opponentDeck = (DeckInfo)DB.InitialDeckDataRepository.Get("StarterDeck");
                if (opponentDeck == null)
                {
                    Debug.LogError("StarterDeck is not available");
                }
                // The opponent's level is at least 5, as in the level array below.
                player2Hp = DuelParameterFactory.GetPlayerHp(leaderHpDefault, Mathf.Max(userLevelModel.Level, 5), opponentLeader.DefaultLeaderHp);
            }
            else
            {
                // Other stages pick the opponent's practice deck by the AI leader's name.
                opponentLeader = AILeaderFactory.CreateAILeader(myDeck.LeaderCard, false, true);
                opponentDeck = DB.InitialDeckDataRepository.GetAIPracticeDeck(opponentLeader.Name);
                player2Hp = DuelParameterFactory.GetPlayerHp(leaderHpDefault, Mathf.Max(userLevelModel.Level, 5), opponentLeader.DefaultLeaderHp);
            }

            int initialResouceDefault = 1;
            DB.CommonConstants.TryGetValue("InitialResourceDefault", out initialResouceDefault);

            DuelParameter parameter = DuelParameterFactory.Create(duelType,
                                                                              PlayerNo.Player1,
                                                                              new[] { myLeader, opponentLeader },
                                                                              new[] { player1Hp, player2Hp },
                                                                              new[] { player1Hp, player2Hp },
                                                                              new[] { userLevelModel.Level, Mathf.Max(userLevelModel.Level, 5) },
                                                                              new[] { myDeck, opponentDeck },
                                                                              new[] { opponentAIMode, aiMode },
                                                                              new[]{
                                                                                  AIDataRepository.GetAIScore(opponentAIMode),
                                                                                  AIDataRepository.GetAIScore(aiMode)
                                                                              },
                                                                              teamBalance: 0,
                                                                              initialResources: new[] { initialResouceDefault, initialResouceDefault }

                                                                              );
            // Set after Create; StartDuel and InitDuel read it back through the duel for scenario
            // lookup.
            parameter.stageID = stageId;

            var msg = new MVStateModule.SwitchToDuel
            {
                DuelParameter = parameter,
                DuelSceneParameter = duelSceneParameter
            };
            msg.Dispatch();
        }

        /// <summary>
        /// Collects the scene modules for a duel type in a fixed order: the main mode module, then
        /// any AI module, then any ObjectiveController, then a turn marker unless blitz, then the
        /// wait-for-opponent message for PvP types. Example: CampaignStage gives StoryDuelModule,
        /// AIModule and ObjectiveController before the last two checks.
        /// </summary>
        public static List<IModule> CreateDuelModules(DuelType type)
        {
            List<IModule> modules = new List<IModule>();

            switch (type)
            {
                case DuelType.RandomPVP:
                    modules.Add(new RandomPvpModule());
                    break;

                case DuelType.FriendPVP:
                    modules.Add(new FriendPvpModule());
                    break;

                case DuelType.RankingPVP:
                    modules.Add(new RankingPVPModule());
                    break;

                case DuelType.RankingPVE:
                    modules.Add(new RankingPVEModule());
                    break;

                case DuelType.LabArena:
                    modules.Add(new LabArenaPVPModule());
                    break;

                case DuelType.SpecialMission:
                case DuelType.CampaignStage:
                case DuelType.Trial:
                    modules.Add(new StoryDuelModule());
                    break;

                case DuelType.OriginalStory:
                    modules.Add(new EventModeDuelModule());
                    break;

                case DuelType.PVE:
                    modules.Add(new AIPracticeDuelModule());
                    break;

                case DuelType.ServerPVE:
                    modules.Add(new ServerPveModule());
                    break;

                case DuelType.Challenge:
                    modules.Add(new ArenaDuelModule());
                    break;

                case DuelType.Roguelike:
                    modules.Add(new RoguelikeDuelModule());
                    break;

                case DuelType.Replay:
                    modules.Add(new ObserverDuelModule());
                    break;

                // Blitz types add BlitzTurnMarker here; the generic TurnMarkerController below is
                // skipped when IsBlitzMode is true.
                case DuelType.BlitzPVP:
                    modules.Add(new BlitzPvpModule());
                    modules.Add(new BlitzTurnMarker());
                    break;
                case DuelType.BlitzPVE:
                case DuelType.BlitzTrial:
                    modules.Add(new BlitzPveModule());
                    modules.Add(new BlitzTurnMarker());
                    break;
                case DuelType.BlitzServerPVE:
                    modules.Add(new BlitzRankServerPVEModule());
                    modules.Add(new BlitzTurnMarker());
                    break;

                case DuelType.Elimination:
                    modules.Add(new EliminationDuelModule());
                    break;

                case DuelType.Infinity:
                    modules.Add(new InfinityDuelModule());
                    modules.Add(new ClientMV.UI.PlayRewardModule());
                    break;

                // An unlisted type throws before anything is returned, so each playable type needs
                // a case here.
                default:
                    throw new ArgumentOutOfRangeException("type", type, null);
            }

            // Types not listed here get no AI module.
            switch (type)
            {
                case DuelType.PVE:
                case DuelType.ServerPVE:
                case DuelType.SpecialMission:
                case DuelType.CampaignStage:
                case DuelType.OriginalStory:
                case DuelType.Trial:
                case DuelType.Challenge:
                case DuelType.Roguelike:
                case DuelType.RankingPVE:
                case DuelType.Infinity:
                    modules.Add(new AIModule());
                    break;

                // The Blitz AI module is bound to Player2.
                case DuelType.BlitzPVE:
                case DuelType.BlitzServerPVE:
                case DuelType.BlitzTrial:
                    modules.Add(new BlitzAIModule(PlayerNo.Player2));
                    break;
            }

            // ObjectiveController is added only for these types and is given the type.
            switch (type)
            {
                case DuelType.RankingPVP:
                case DuelType.SpecialMission:
                case DuelType.CampaignStage:
                case DuelType.OriginalStory:
                case DuelType.Trial:
                case DuelType.Challenge:
                case DuelType.RankingPVE:
                case DuelType.BlitzPVE:
                case DuelType.Infinity:
                case DuelType.LabArena:
                    modules.Add(new ObjectiveController(type));
                    break;
            }

            if (!type.IsBlitzMode())
            {
                modules.Add(new TurnMarkerController());
            }

            if (type.IsPvp())
            {
                modules.Add(new ShowWaitOpponentMessageModule());
            }

            return modules;
        }


        /// <summary>
        /// Installs a ready Duel and starts the scene. A null duel is only logged and is still
        /// passed to SetDuel. Unlike the other overload, no scenario or dialogues are attached
        /// here.
        /// </summary>
        public static void InitDuel(DuelParameter duelParameter, DuelSceneParameter duelSceneParameter, Duel duel)
        {
            if (duel == null)
            {
                Debug.LogError("Duel == null");
            }

            // Reads AIModes[0] and [1], so the parameter must hold two AI modes.
            Debug.Log("P1 : " + duelParameter.AIModes[0].ToString() + ", P2 : " + duelParameter.AIModes[1].ToString());

            var duelModule = GameSystem.FindModule<DuelModule>();
            duelModule.SetDuel(duel);

            // Observer data is recorded only when the SaveObserveData config flag is on.
            if (GameSystem.Config.GetBool("SaveObserveData", false))
            {
                GameSystem.FindModule<ObserveDataModule>().SetDuelParameter(duelParameter, duel);
            }

            var duelMainModule = GameSystem.FindModule<DuelSceneMainModule>();
            // Starts the scene from the local seat in the parameters.
            duelMainModule.StartDuel(duelParameter.MyPlayerNo, duelSceneParameter);
        }

        /// <summary>
        /// Installs the server duel if one is given, or has DuelModule create one from the
        /// parameters. It then optionally replaces the local player's hand, attaches a stage
        /// scenario and dialogues, and starts the scene.
        /// </summary>
        public static void InitDuel(DuelParameter duelParameter, DuelSceneParameter duelSceneParameter, EvtaRel.Duel.Hand userHand = null, Duel serverDuel = null)
        {
            Debug.Log("P1 : " + duelParameter.AIModes[0].ToString() + ", P2 : " + duelParameter.AIModes[1].ToString());

            var duelModule = GameSystem.FindModule<DuelModule>();
            if (serverDuel != null)
            {
                duelModule.SetDuel(serverDuel);
            }
            else
            {
                duelModule.CreateDuel(duelParameter);
            }

            // The given hand replaces the local player's hand after the duel exists, whichever way
            // it was created.
            if (userHand != null)
            {
                var duel = duelModule.Duel;
                duel.UserPlayer.SetHand(userHand);
            }

            // Scenarios are attached only when the registered DuelModule is a ScenarioDuelModule;
            // other modules skip this block.
            var scenarioDuelModule = duelModule as ScenarioDuelModule;
            if (scenarioDuelModule != null)
            {
                var duel = duelModule.Duel;
                var type = duel.DuelType;
                // Each case parses dialogues and a scenario by stage ID. The scenario's second
                // argument comes from a per-mode source: the mission Number, the campaign chapter
                // number, or the stage Number for event and roguelike stages, while PVE and
                // BlitzPVE pass 0. Types without a case get no scenario.
                switch (type)
                {
                    case DuelType.SpecialMission:
                        var smDialogues = DialougeFactory.DialoguesJsonParse(duel.StageID);
                        var smMissionData = SpecialMissionDataManager.GetMissionDataByID(duel.StageID);
                        var smScenario = StageScenarioFactory.JsonParse(duel.StageID, smMissionData.Number, duel.MyPlayerNo, true);
                        scenarioDuelModule.Scenario = smScenario;
                        duel.Dialogues = smDialogues;
                        break;
                    case DuelType.CampaignStage:
                        var csDialogues = DialougeFactory.DialoguesJsonParse(duel.StageID);
                        var csChapterNum = CampaignStageDataManager.GetChapterNumByStageID(duel.StageID);
                        var csScenario = StageScenarioFactory.JsonParse(duel.StageID, csChapterNum, duel.MyPlayerNo, true);
                        scenarioDuelModule.Scenario = csScenario;
                        duel.Dialogues = csDialogues;
                        break;
                    case DuelType.OriginalStory:
                        var osDialogues = DialougeFactory.DialoguesJsonParse(duel.StageID);
                        // The event-mode repository is checked first, with the original-story
                        // manager as fallback; Number is read without a null check.
                        var osEventModeStageData = (StageDataBase)ClientMV.Data.DB.EventModeDataRepository.GetStageData(duel.StageID) ?? DB.OriginalStoryDataManager.GetStageDataByID(duel.StageID);
                        var osScenario = StageScenarioFactory.JsonParse(duel.StageID, osEventModeStageData.Number, duel.MyPlayerNo, true);
                        scenarioDuelModule.Scenario = osScenario;
                        duel.Dialogues = osDialogues;
                        break;
                    case DuelType.Roguelike:
                        var rgDialogues = DialougeFactory.DialoguesJsonParse(duel.StageID);
                        var rgStageData = ClientMV.Data.DB.RoguelikeDataRepository.GetStageData(duel.StageID);
                        var rgScenario = StageScenarioFactory.JsonParse(duel.StageID, rgStageData.Number, duel.MyPlayerNo, true);
                        scenarioDuelModule.Scenario = rgScenario;
                        duel.Dialogues = rgDialogues;
                        break;
                    case DuelType.PVE:
                        var aipracticeStoryId = duel.StageID;
                        var aipracticeDialogues = Cutscene.DialougeFactory.DialoguesJsonParse(aipracticeStoryId);
                        var aipracticeScenario = StageScenarioFactory.JsonParse(aipracticeStoryId, 0, duel.MyPlayerNo, true);
                        scenarioDuelModule.Scenario = aipracticeScenario;
                        duel.Dialogues = aipracticeDialogues;
                        break;
                    case DuelType.BlitzPVE:
                        var blitzStoryId = duel.StageID;
                        var blitzDialogues = Cutscene.DialougeFactory.DialoguesJsonParse(blitzStoryId);
                        var blitzScenario = StageScenarioFactory.JsonParse(blitzStoryId, 0, duel.MyPlayerNo, true);
                        scenarioDuelModule.Scenario = blitzScenario;
                        duel.Dialogues = blitzDialogues;
                        break;
                }
            }

            // Runs after any scenario is attached, so the recorded duel is the one in DuelModule.
            if (GameSystem.Config.GetBool("SaveObserveData", false))
            {
                var duel = duelModule.Duel;
                GameSystem.FindModule<ObserveDataModule>().SetDuelParameter(duelParameter, duel);
            }

            var duelMainModule = GameSystem.FindModule<DuelSceneMainModule>();
            duelMainModule.StartDuel(duelParameter.MyPlayerNo, duelSceneParameter);
        }

        /// <summary>
        /// Runs the scenario, then starts the duel for every type except CampaignStage, which is
        /// not started here. The cast result is used without a null check, so duelMain is expected
        /// to be a ScenarioDuelModule.
        /// </summary>
        static void StartScenario(DuelModule duelMain)
        {
            var scenarioDuelModule = duelMain as ScenarioDuelModule;
            scenarioDuelModule.ProcessScenario();
            if (duelMain.Duel.DuelType != DuelType.CampaignStage)
                duelMain.StartDuel();
        }

        /// <summary>
        /// Begins play for the duel held by DuelModule, choosing per type between starting directly
        /// and running the scenario first. A missing DuelModule only logs a warning.
        /// </summary>
        public static void StartDuel()
        {
            var duelMain = GameSystem.FindModule<DuelModule>();
            if (duelMain == null)
            {
                Debug.LogWarning("StartDuel.DuelModule is null");
                return;
            }

            var duel = duelMain.Duel;
            switch (duel.DuelType)
            {
                case DuelType.RandomPVP:
                case DuelType.FriendPVP:
                case DuelType.RankingPVP:
                case DuelType.BlitzServerPVE:
                case DuelType.BlitzPVP:
                case DuelType.LabArena:
                    duelMain.StartDuel();
                    break;

                case DuelType.Elimination:
                    duelMain.StartDuel();
                    break;
                // With the BattleTestMode config on, PVE adds the DisableKO flag and starts
                // directly, skipping the scenario; otherwise the scenario runs first.
                case DuelType.PVE:
                    if (GameSystem.Config.GetBool("BattleTestMode"))
                    {
                        duelMain.Duel.Flags.AddIfNotExist(DuelFlag.DisableKO);
                        duelMain.StartDuel();
                    }
                    else
                    {
                        StartScenario(duelMain);
                    }
                    break;

                // BattleTestMode adds DisableKO for these types too, but they always start
                // directly, with no scenario.
                case DuelType.Trial:
                case DuelType.Challenge:
                case DuelType.RankingPVE:
                    if (GameSystem.Config.GetBool("BattleTestMode"))
                    {
                        duelMain.Duel.Flags.AddIfNotExist(DuelFlag.DisableKO);
                    }
                    duelMain.StartDuel();
                    break;

                case DuelType.ServerPVE:
                case DuelType.Infinity:
                    duelMain.StartDuel();
                    break;

                // Scripted stage types always go through StartScenario.
                case DuelType.CampaignStage:
                case DuelType.SpecialMission:
                case DuelType.OriginalStory:
                case DuelType.Roguelike:
                    StartScenario(duelMain);
                    break;

                case DuelType.BlitzPVE:
                case DuelType.BlitzTrial:
                    duelMain.StartDuel();
                    break;

                // Types not handled here, Replay for example, are only logged and the duel is not
                // started.
                default:
                    Debug.LogError("StartDuel : NOT HANDLED DUELTYPE " + duel.DuelType);
                    break;
            }
        }

        // The forms that the other version's callers use.
        public static MVStateModule.SwitchToDuel CreateInfinityDuel(PVPRoomInfo roomInfo, string serializedDuel, StageDataBase stageData)
        {
            // the caller starts the next stage in the running duel scene itself
            return CreateInfinityDuel(roomInfo, serializedDuel, stageData, true);
        }

        /// <summary>
        /// Casts the nested DuelType to DuelType by enum value and uses the same HP array for
        /// current and maximum HP.
        /// </summary>
        public static DuelParameter CreateDuelParameter(DuelParameter.DuelType type, PlayerNo myPlayerNo, EvtaRel.Duel.Leader[] leaders, int[] hps, DeckInfo[] deckInfos, AIMode[] aiModes, AIScore[] aiScores, int aiPenaltyStat, int[] initialPlayerResources, int initialFieldResource)
        {
            // no levels given: level 1 on both sides, as the debug duels pass
            return DuelParameterFactory.Create((DuelType)type, myPlayerNo, leaders, hps, hps, new[] { 1, 1 }, deckInfos, aiModes, aiScores, aiPenaltyStat, initialPlayerResources, initialFieldResource);
        }

        /// <summary>
        /// Original story stages share the story start path and build a scripted OriginalStory duel
        /// on success.
        /// </summary>
        public static void CreateDuel(OriginalStoryStageData osData)
        {
            Action success = () =>
            {
                CreateScriptedDuel(DuelType.OriginalStory, osData);
            };

            CreateStoryDuel(DuelType.OriginalStory, StageDifficulty.Normal, osData.ID, success);
        }

        /// <summary>
        /// Deserializes with the given card factory, trigger and enhancement tables, while synergy
        /// and cosmic-fragment data always come from DB.
        /// </summary>
        public static Duel DeserializePvpDuel(string serializedDuel, ICardFactory cardFactory, TriggerTable triggerTable, CardLevelEnhanceTable enhanceTable)
        {
            return ResumeDuel.DeserializeServerDuel(serializedDuel, cardFactory, triggerTable, DB.SynergyDataRepository, enhanceTable, new TurnByCosmicFragmentTable(CosmicFragmentDropRatioDataRepository.Table));
        }

        /// <summary>
        /// Delegates to the duel's own finish record.
        /// </summary>
        public static DuelFinishRecord CreateDuelFinishRecord(Duel duel)
        {
            return duel.CreateFinishRecord();
        }

        /// <summary>
        /// Delegates resumption entirely to ResumeDuel with the same arguments.
        /// </summary>
        public static void ResumePVPDuel(string serializedDuel, PVPRoomInfo roomInfo, long userId)
        {
            ResumeDuel.ResumeServerDuel(serializedDuel, roomInfo, userId);
        }
    }
}
