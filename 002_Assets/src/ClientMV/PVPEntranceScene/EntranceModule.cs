/*
 * Runs the VS entrance presentation before a PvP duel and hands control to the duel scene.
 * EntranceStart mutes playlists, fills the duel parameters, sets up tiers and leaders, and
 * dispatches SwitchToPvP. Readiness then arrives as PVPEntranceReady messages, whose three flags
 * OnReady collects; once all are set, DuelStartSequence runs. Graph events pause the VS timeline
 * while the duel scene is not ready and trigger leader speech. SlotEffectEnd unregisters the
 * module, which removes the helper modules and destroys the entrance root.
 */
using EvtaRel;
using EvtaRel.Duel;
using ClientMV.DuelScene;
using DarkTonic.MasterAudio;
using Melvezo;
using DG.Tweening;
using IxmeZa;
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.UI;
using ClientMV.Data;
using EvtaRel.Duel.AI;
using ClientMV.Presentation;
using UnityEngine.Playables;
using Leader = EvtaRel.Duel.Leader;

namespace ClientMV.PVPEntranceScene
{
    [System.Obsolete]
    public class EntranceModule : Module
    {
        /// <summary>
        /// These paths match the name "EntranceRoot" that LoadPresentationPrefab gives the
        /// instantiated prefab.
        /// </summary>
        [SceneObject("EntranceRoot")]
        EntranceEditor editor;
        [SceneObject("EntranceRoot")]
        GameObject rootObject;
        [SceneObject("EntranceRoot/VS")]
        PlayableDirectorHelper vsTimeline;
        [SceneObject("EntranceRoot/VS")]
        Canvas vsCanvas;
        [SceneObject("EntranceRoot/LeaderContainer/MyLeader")]
        LeaderContainer myLeaderContainer;
        [SceneObject("EntranceRoot/LeaderContainer/OpponentLeader")]
        LeaderContainer opponentLeaderContainer;
        [SceneObject("Tier/VS_OpponentTier")]
        Tier opponentTier;
        [SceneObject("Tier/VS_MyTier")]
        Tier myTier;
        [Injection]
        SlotEffect slotEffect;
        [Injection]
        HUD battlefieldHUDMover;
        [Injection]
        Curtain curtain;

        private DuelSceneParameter duelSceneParameter;
        private DuelParameter duelParameter;
        /// <summary>
        /// Readiness flags set by PVPEntranceReady messages; once set, each stays true until
        /// OnReady clears all three together.
        /// </summary>
        bool sequenceReady;
        bool duelSceneReady;
        bool duelStarted;

        /// <summary>
        /// Playlist mute state captured at EntranceStart, so the module unmutes only what it muted
        /// itself.
        /// </summary>
        bool isMutedBeforeThisScene;

        private DuelParameter GetDefaultDuelParameter()
        {
            {
                // Both sides fall back to a fixed leader name when the editor supplies none.
                string leaderName = editor.MyLeaderName ?? "SpiderManPeterParker";
                LeaderData leaderData = DB.LeaderDataRepository.Find(leaderName);
                Leader leader = DB.LeaderDataRepository.CreateLogicLeader(leaderName, leaderData.DefaultHp, leaderData.LeaderSkillUsable, null);

                string empLeaderName = editor.OpponentLeaderName ?? "SpiderManPeterParker";
                LeaderData empLeaderData = DB.LeaderDataRepository.Find(empLeaderName);
                Leader empLeader = DB.LeaderDataRepository.CreateLogicLeader(empLeaderName, empLeaderData.DefaultHp, empLeaderData.LeaderSkillUsable, null);

                int defaults = 1000;
                DB.CommonConstants.TryGetValue("LeaderHpDefault", out defaults);

                int resourceDefault = 1;
                DB.CommonConstants.TryGetValue("InitialResourceDefault", out resourceDefault);
                
                // The arrays are ordered [first leader, second leader] to match the leader array,
                // with AI disabled for the first and default AI for the second. HP and initial
                // resource come from the common constants read above.
                return DuelFactory.CreateDuelParameter(
                        DuelParameter.DuelType.PVE,
                        PlayerNo.Player1,
                        new Leader[] { leader, empLeader },
                        new int[] { defaults, defaults },
                        new DeckInfo[] { (DeckInfo)DB.InitialDeckDataRepository.Get(InitialDeckDataRepository.SampleDeckName1), (DeckInfo)DB.InitialDeckDataRepository.Get(InitialDeckDataRepository.SampleDeckName2) },
                        new AIMode[] { AIMode.Disable, AIMode.Default },
                        new AIScore[] { DB.AIDataRepository.GetAIScore(AIMode.Disable), DB.AIDataRepository.GetAIScore(AIMode.Default) },
                        0,
                        new int[] { resourceDefault, resourceDefault },
                        2
                    );
            }
        }
        
        public override void OnRegistered()
        {
            Debug.Log("EntranceModule OnRegistered");
            // Keeps the entrance root alive across the scene switch that StartPVP requests;
            // OnUnregistering destroys it.
            Object.DontDestroyOnLoad(rootObject);
        }

        public override void OnUnregistering()
        {
            Debug.Log("EntranceModule OnUnregistering");
            GameSystem.UnregisterModule<Curtain>();
            GameSystem.UnregisterModule<SlotEffect>();
            GameSystem.UnregisterModule<HUD>();

            Object.Destroy(rootObject);
        }

        [Handler]
        void OnReady(EntranceMessage.PVPEntranceReady msg)
        {
            // Flags are OR-ed in, so separate messages that each carry one flag add up.
            sequenceReady = sequenceReady || msg.SequenceReady;
            duelSceneReady = duelSceneReady || msg.DuelSceneReady;
            duelStarted = duelStarted || msg.DuelStarted;

            // Runs on every ready message once the duel scene is ready, and only if playlists were
            // not muted before EntranceStart.
            if (duelSceneReady && !isMutedBeforeThisScene)
            {
                // 연출 시작 전 음소거를 풀어줌
                MasterAudio.UnmuteAllPlaylists();
            }

            // Resumes the timeline that DuelSceneLoadingCheck paused.
            if (duelSceneReady && duelStarted)
            {
                // Duel 씬이 시작되면 VS 연출 의 재생을 재개
                if (vsTimeline.IsPaused)
                    vsTimeline.Play();
            }

            // All three flags are cleared before the start, so the duel starts again only if all
            // three are reported again.
            if (sequenceReady && duelSceneReady && duelStarted)
            {
                sequenceReady = false;
                duelSceneReady = false;
                duelStarted = false;

                DuelStartSequence();
            }
        }

        [Handler]
        void OnDuelSceneInitReady(EntranceMessage.DuelSceneInitReady msg)
        {
            // Initializes the injected HUD, slot effect and curtain, starts the VS timeline, and
            // reports DuelSceneReady through the same message that OnReady collects.
            battlefieldHUDMover.Initialize();
            slotEffect.Initialize();
            curtain.Initialize();

            vsTimeline.Play();

            EntranceMessage.PVPEntranceReady readyMsg = new EntranceMessage.PVPEntranceReady();
            readyMsg.DuelSceneReady = true;
            readyMsg.Dispatch(null);
        }

        void DuelStartSequence()
        {
            // The HUD and slot effect start 0.1 s after StartDuel is called.
            DOVirtualEx.DelayedCallFix(0.1f, () => {
                battlefieldHUDMover.Play();
                slotEffect.Play();
            });
            DuelFactory.StartDuel();
        }

        [Handler("CheckDuelLoading")]
        void DuelSceneLoadingCheck(OnGraphStartMessage msg)
        {
            // Graph event that halts the VS timeline here until both duel-scene readiness and duel
            // start have been reported.
            if (!duelSceneReady || !duelStarted)
            {
                vsTimeline.Pause();
            }
        }

        [Handler]
        private void EntranceStart(EntranceMessage.PVPEntranceStart msg)
        {
            // Records the mute state before muting, so OnReady can restore it.
            isMutedBeforeThisScene = MasterAudio.PlaylistsMuted;
            if (!isMutedBeforeThisScene)
            {
                // 연출 시작 전까지 음소거
                MasterAudio.MuteAllPlaylists();
            }
            
            // Missing parameters fall back to empty scene parameters and the default PVE setup.
            duelSceneParameter = msg.DuelSceneParameter ?? new DuelSceneParameter();
            duelParameter = msg.DuelParameter ?? GetDefaultDuelParameter();
            
            // Challenge duels show arena tiers, ranking duels show rank tiers, and every other
            // type hides both tier displays.
            if (duelParameter.Type == DuelType.Challenge)
            {
                myTier.InitializeArena(msg.MyTierInfo.Tier, msg.MyTierInfo.Score);
                opponentTier.InitializeArena(msg.OpponentTierInfo.Tier, msg.OpponentTierInfo.Score);
            }
            else if (duelParameter.Type == DuelType.RankingPVP || duelParameter.Type == DuelType.RankingPVE)
            {
                myTier.InitializeRank(msg.MyTierInfo.Tier, msg.MyTierInfo.Score);
                opponentTier.InitializeRank(msg.OpponentTierInfo.Tier, msg.OpponentTierInfo.Score);
            }else
            {
                opponentTier.SetActive(false);
                myTier.SetActive(false);
            }

            myLeaderContainer.Initialize(duelSceneParameter.MyName, duelParameter.MyLeader.Name, true);
            opponentLeaderContainer.Initialize(duelSceneParameter.OpponentName, duelParameter.OpponentLeader.Name, false);
            // Timeline completion reports SequenceReady; OnTimelineEnd reports the same flag from
            // the SequenceEnd graph event.
            vsTimeline.SetOnComplete(() => {
                EntranceMessage.PVPEntranceReady readyMsg = new EntranceMessage.PVPEntranceReady();
                readyMsg.SequenceReady = true;
                readyMsg.Dispatch(null);
            });

            vsCanvas.renderMode = RenderMode.WorldSpace;

            // Debug path: StartPVP runs after a 10-second delay instead of at once.
            if (msg.DelayedStartDebug)
            {
                // 시작 대기 10초
                DOVirtualEx.DelayedCallFix(10f, StartPVP);
                return;
            }

            StartPVP();
        }

        [Handler("SequenceEnd")]
        void OnTimelineEnd(OnGraphStartMessage msg)
        {
            EntranceMessage.PVPEntranceReady readyMsg = new EntranceMessage.PVPEntranceReady();
            readyMsg.SequenceReady = true;
            readyMsg.Dispatch(null);
        }

        [Handler]
        void OnEntranceFinish(EntranceMessage.SlotEffectEnd msg)
        {
            // Unregistering triggers OnUnregistering, which removes the helper modules and
            // destroys the root.
            GameSystem.UnregisterModule<EntranceModule>();
        }

        [Handler("PlaySound")]
        void OnPlaySound(OnGraphStartMessage msg)
        {
            // Call Leader Enter SFX
            float delay = myLeaderContainer.PlayLeaderEnterSpeech();
            // The opponent's speech waits for my leader's speech length, at least 1.5 s, plus 0.3
            // s. For example, a 1 s speech starts the opponent at 1.8 s and a 2 s speech at 2.3 s.
            delay = delay < 1.5f ? 1.5f : delay;

            Sequence sequence = DOTween.Sequence();
            sequence.AppendIntervalFix(delay + 0.3f);
            sequence.AppendCallbackFix(() => opponentLeaderContainer.PlayLeaderEnterSpeech());
        }

        void StartPVP()
        {
            MVStateModule.SwitchToPvP msg = new MVStateModule.SwitchToPvP();
            msg.DuelParameter = duelParameter;
            msg.DuelSceneParameter = duelSceneParameter;
            msg.Dispatch(null);
        }

        public static void LoadPresentationPrefab()
        {
            // Names the instance "EntranceRoot" to match the paths in the SceneObject attributes.
            GameObject prototype = BundleResources.Load<GameObject>("Prefabs/Cutscene/PVPEntrance/PVP_EntranceRoot");
            GameObject playerObj = GameObject.Instantiate(prototype);
            playerObj.name = "EntranceRoot";
            playerObj.transform.SetAsLastSibling();
        }

        public void StartWithoutDuel()
        {
            // Plays the VS sequence with default parameters and fixed sample tiers without
            // dispatching SwitchToPvP, so no duel starts.
            vsTimeline.Reset();

            duelSceneParameter = new DuelSceneParameter();
            duelParameter = GetDefaultDuelParameter();
            myLeaderContainer.Initialize(duelSceneParameter.MyName, duelParameter.MyLeader.Name, true);
            opponentLeaderContainer.Initialize(duelSceneParameter.OpponentName, duelParameter.OpponentLeader.Name, false);
            opponentTier.InitializeArena("Silver", 1000);
            myTier.InitializeArena("Gold", 2500);
            
            vsCanvas.renderMode = RenderMode.WorldSpace;
            vsTimeline.Play();
        }

        public class TierInfo
        {
            public string Tier;
            public int Score;
        }
    }
}
