using System;
using System.Collections.Generic;
using System.Linq;
using ClientMV;
using ClientMV.Data;
using ClientMV.DuelScene;
using EvtaRel;
using EvtaRel.Duel;
using EvtaRel.Duel.Action;
using EvtaRel.Duel.AI;
using IxmeZa;
using Melvezo;
using SELRINOR.Network;
using Xunit;
using Assert = Xunit.Assert;
using DuelType = EvtaRel.Duel.DuelType;
using Leader = EvtaRel.Duel.Leader;

namespace Tests.Duel
{
    /// <summary>
    /// Faults an AI-vs-AI sweep of the shipped decks found in the duel rules and their data, each through the game's PvE duel module (DuelFactory) on the game's data.
    /// </summary>
    [Collection("Engine")]
    public class DuelSweepTests
    {
        private class Receiver
        {
        }

        private static DuelModule StartPveDuel(string myCard, string aiCard)
        {
            return StartPveDuel(new DeckInfo("Mine", "PlayerMale01", Enumerable.Repeat(new CardInfo(myCard, 1), 12).ToList()),
                new DeckInfo("AI", "PlayerFemale01", Enumerable.Repeat(new CardInfo(aiCard, 1), 12).ToList()));
        }

        private static void LoadData()
        {
            BundleResources.LocalPath = AppDomain.CurrentDomain.BaseDirectory;
            DB.PreAssetBundleInit();
            DB.PostAssetBundleInit();
        }

        private static DuelModule StartPveDuel(DeckInfo mine, DeckInfo ai, DuelType type = DuelType.PVE)
        {
            LoadData();
            GameSystem.Cleanup();
            GameSystem.Initialize();
            GameSystem.Config.SetBool("UseBattleConfig", true);
            // the build config's server kind (Resources/BuildConfig is not shipped)
            GameSystem.Config.Set("FeatureMatrix", "Release");
            // the duel's cards are marked seen on the way (DuelParameterFactory.Create), as the game makes its duels
            GameSystem.RegisterModule(new ServerDataModule());
            GameSystem.RegisterModule(new CardModule());
            var score = DB.AIDataRepository.GetAIScore(AIMode.Default);
            var parameter = DuelParameterFactory.Create(type, PlayerNo.Player1,
                new[] { new Leader("PlayerMale01", 20, false), new Leader("PlayerFemale01", 20, false) },
                new[] { 20, 20 }, new[] { 20, 20 }, new[] { 1, 1 }, new[] { mine, ai },
                new[] { AIMode.Default, AIMode.Default }, new[] { score, score }, 0, new[] { 3, 3 }, 0);
            var module = DuelFactory.CreateDuelModules(type).OfType<DuelModule>().Single();
            GameSystem.RegisterModule(module);
            module.CreateDuel(parameter);
            if (type == DuelType.PVE)
            {
                module.StartDuel();
            }
            return module;
        }

        private static void ToMainPhase(DuelModule module)
        {
            for (var i = 0; i < 20 && module.Duel.Phase != Phase.MainPhase; i++)
            {
                module.AddDuelAction(module.Duel.CreateEndPhaseAction(false));
            }
        }

        // the AI's turn-player action (DuelModuleTests.Think), played
        private static void Think(DuelModule module)
        {
            module.AddDuelAction(DuelModuleTests.Think(module));
        }

        [Fact]
        public void TheAiPlaysTheAiPracticesSampleDecks()
        {
            // InitialDeckDataRepository.GetAIPracticeDeck gives the AI practice's opponent one of SampleDeck1-4; SampleDeck2-4 name
            // EinherjarGuard and IronManBlackAndGoldArmorTonyStark, which Data/CardData lacked: the AI failed on them in its hand
            // The practice the duel scene opened (with its line attack options), both sides played by the AI (AIModule) on the
            // frame loop, the phases no one plays ended by the scene.
            Tests.DuelScene.PresentationDuel.Boot("EinherjarGuard");
            GameSystem.Config.SetBool("AI_RunOnMT", false);
            var parameter = new DuelParameter(DuelType.PVE, PlayerNo.Player1,
                new[] { new Leader("PlayerMale01", 20, false), new Leader("PlayerFemale01", 20, false) },
                new[] { 20, 20 }, new[] { 20, 20 }, new[] { 1, 1 },
                new[] { (DeckInfo)DB.InitialDeckDataRepository.Get("SampleDeck2"), (DeckInfo)DB.InitialDeckDataRepository.Get("SampleDeck3") },
                new[] { AIMode.Default, AIMode.Default }, new[] { new AIScore(), new AIScore() },
                0, new[] { 3, 3 }, 0, new List<int> { 60 }, false);
            UnityEngine.StandIn.EngineLoop.FrameSeconds = 1f;
            try
            {
                var duel = Tests.DuelScene.PresentationDuel.Open(parameter, new Receiver(), null, new AllOutAttackOptionModule()).Duel;
                // 15 turns: each side has drawn most of its deck, both of those cards among them
                for (var frame = 0; frame < 20000 && duel.Turn <= 15 && !duel.IsDuelEnd; frame++)
                {
                    UnityEngine.StandIn.EngineLoop.Step();
                }
                Assert.True(duel.Turn > 15 || duel.IsDuelEnd);
            }
            finally
            {
                UnityEngine.StandIn.EngineLoop.FrameSeconds = 1f / 60f;
                Tests.DuelScene.PresentationDuel.Restore();
            }
        }

        [Fact]
        public void TheDefaultAiFillsABattleLineToAttackTheOpponentsLeader()
        {
            // Data/AIScore's Default weighed the opponent leader's hp the wrong way (AICalculator scores it as lost hp): the AI
            // kept away from every battle-line attack and duels between AIs never ended
            var module = StartPveDuel("SpiderManPeterParker", "SpiderManPeterParker");
            var duel = module.Duel;
            foreach (var slot in new[] { SlotEnum.Slot1, SlotEnum.Slot10, SlotEnum.Slot2, SlotEnum.Slot11 })
            {
                ToMainPhase(module);
                duel.GetPlayer(duel.TurnSide).ResourceCount = 2;
                module.AddDuelAction(new DuelActionRecruitCharacter(duel.TurnSide, duel.GetPlayer(duel.TurnSide).GetHand().GetCardList().First().CardId, slot));
            }
            ToMainPhase(module);
            var me = duel.TurnSide;
            duel.GetPlayer(me).ResourceCount = 2;

            Think(module);

            // Slot3 fills the first line: its three characters (attack 2 each) hit the opponent's leader
            Assert.Equal(PlayerNo.Player1, me);
            Assert.Equal(me, duel.Battlefield.GetSlot(SlotEnum.Slot3).GetCharacter()?.Controller);
            Assert.Equal(14, duel.GetPlayer(me.GetOppositePlayerNo()).HP);
            GameSystem.Cleanup();
        }

        [Fact]
        public void AnOriginalStoryTurnEndGivesTheNextPlayerItsResourcesFromTheFragmentTable()
        {
            // Data/BattleConfig's OriginalStory uses the fragment table, which TurnByCosmicFragmentTable reads by turn and side
            // ("1A", "1B", ...); Data/CosmicFragmentCreateRatio's rows were keyed by turn only and every turn end failed
            var deck = new DeckInfo("Mine", "PlayerMale01", Enumerable.Repeat(new CardInfo("SpiderManPeterParker", 1), 12).ToList());
            var module = StartPveDuel(deck, deck, DuelType.OriginalStory);
            // the rules' part of EventModeDuelModule (whose StartDuel and AddDuelAction first set up and check the duel scene's objectives)
            var duel = module.Duel;
            PveModule.AddDuelAction(new DuelActionStartDuel(duel.MyPlayerNo), duel, null);
            for (var i = 0; i < 20 && (duel.Turn, duel.TurnSide) != (1, PlayerNo.Player2); i++)
            {
                PveModule.AddDuelAction(duel.CreateEndPhaseAction(false), duel, null);
            }
            Assert.Equal(PlayerNo.Player2, duel.TurnSide);
            Assert.InRange(duel.GetPlayer(PlayerNo.Player2).ResourceCount, 3, 6);
            GameSystem.Cleanup();
        }
    }
}
