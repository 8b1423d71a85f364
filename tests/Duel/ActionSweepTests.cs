using System;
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
using Character = EvtaRel.Duel.Character;
using Leader = EvtaRel.Duel.Leader;

namespace Tests.Duel
{
    /// <summary>
    /// Faults a sweep of the duel rules' player actions and the shipped cards' abilities found, each through the duel the duel scene
    /// opens or, for the rules the server plays (Elimination), the duel as DuelFactory's module makes it, from the game's data.
    /// </summary>
    [Collection("Engine")]
    public class ActionSweepTests
    {
        /// <summary>
        /// This builds the duel the way the server does, using the single DuelModule that
        /// DuelFactory makes for the type. Each deck is 12 copies of one card, so every draw is
        /// that card.
        /// </summary>
        private static DuelModule CreateDuel(DuelType type, string myCard, string otherCard)
        {
            BundleResources.LocalPath = AppDomain.CurrentDomain.BaseDirectory;
            DB.PreAssetBundleInit();
            DB.PostAssetBundleInit();
            // Cleanup before Initialize, so that modules from an earlier test in the collection do
            // not remain.
            GameSystem.Cleanup();
            Host.Program.GiveBuildConfig();
            GameSystem.Initialize();
            GameSystem.RegisterModule(new ServerDataModule());
            GameSystem.RegisterModule(new CardModule());
            // Both sides use the default AI score from the data tables.
            var score = DB.AIDataRepository.GetAIScore(AIMode.Default);
            var parameter = DuelParameterFactory.Create(type, PlayerNo.Player1,
                new[] { new Leader("PlayerMale01", 20, false), new Leader("PlayerFemale01", 20, false) },
                new[] { 20, 20 }, new[] { 20, 20 }, new[] { 1, 1 },
                new[] { new DeckInfo("Mine", "PlayerMale01", Enumerable.Repeat(new CardInfo(myCard, 1), 12).ToList()),
                    new DeckInfo("Other", "PlayerFemale01", Enumerable.Repeat(new CardInfo(otherCard, 1), 12).ToList()) },
                new[] { AIMode.Default, AIMode.Default }, new[] { score, score }, 0, new[] { 3, 3 }, 0);
            // Single throws unless the factory gives exactly one DuelModule for the type.
            var module = DuelFactory.CreateDuelModules(type).OfType<DuelModule>().Single();
            GameSystem.RegisterModule(module);
            module.CreateDuel(parameter);
            return module;
        }

        [Fact]
        public void AnEventCardAimedAtTheOpponentLeaderIsPlayedOnAnyFieldSlot()
        {
            // ThorJaneFoster targets the opponent leader (not a non-targetting card): the duel scene offers it the slots
            // GetValidatedSlotList finds, and the AI tries it on each slot. DuelCalculator.CheckEventCardUsable asked the slot to
            // be a target's slot, which a leader target has none of: no slot was valid and the card could never be played
            // the practice the duel scene opened, played to my main phase; the card played as the scene's input sends it
            var module = Tests.DuelScene.PresentationDuel.Start("ThorJaneFoster", this);
            // The finally block restores the shared duel scene state, even when an assertion
            // fails, so it does not leak into later tests.
            try
            {
                Tests.DuelScene.PresentationDuel.ToMainPhase(module, PlayerNo.Player1);
                var duel = module.Duel;
                var me = PlayerNo.Player1;
                var card = duel.GetPlayer(me).GetHand().GetCardList().First().CardId;
                // The card costs 3, so exactly 3 resources make it playable and leave 0
                // afterwards.
                duel.GetPlayer(me).ResourceCount = 3;

                var slots = module.GetValidatedSlotList(me, card);
                Assert.NotEmpty(slots);
                new DuelSceneMainModule.AddActionMessage { Action = new DuelActionUseActionCard(me, card, slots[0].SlotEnum) }.Dispatch();

                // The opponent leader drops from 20 to 19, one damage.
                Assert.Equal(19, duel.GetPlayer(me.GetOppositePlayerNo()).HP);
                Assert.Equal(0, duel.GetPlayer(me).ResourceCount);
            }
            finally
            {
                Tests.DuelScene.PresentationDuel.Restore();
            }
        }
    
        [Fact]
        public void AnEliminationCharacterWithNoOneToItsSideOfTheFrontLaneFindsNoTarget()
        {
            // Elimination combat: each character attacks the opposite front lane, looking from its own line towards the middle and on;
            // EliminationDuelCalculator.AttackTarget walks off the lane's ends and gives up after 100 steps. SlotEnumExtMethod's
            // ConvertIndexToSlotEnum threw on an index off the field: the combat failed whenever a character had no one to attack that way
            var module = CreateDuel(DuelType.Elimination, "AsgardianWarrior", "ThorThorOdinson");
            var duel = module.Duel;
            // the server's way (Duel.ExecuteAction) with the actions EliminationDuelModule sends
            duel.ExecuteAction(new EliminationStartDuel(duel.MyPlayerNo));
            // At most 10 phase ends are allowed, so a phase order that never reaches combat fails
            // the test instead of looping.
            for (var i = 0; i < 10 && duel.Phase != Phase.EliminationCombatPhase; i++)
            {
                duel.ExecuteAction(duel.CreateEndPhaseAction(false));
            }
            // The field is emptied so that only the two characters placed below take part in the
            // combat.
            duel.Battlefield.ForEachSlot(slot => duel.Battlefield.RemoveCharacter(slot.SlotEnum));
            // lanes of EliminationRow (6) slots: mine at the far end of my front lane (1), Thor nearer the middle of the opponent's (2)
            var mine = new Character(duel.DuelType, duel.GetPlayer(PlayerNo.Player1).GetHand().GetCardList().First(), DB.CardDataRepository.GetCardData("AsgardianWarrior"), duel.CardEnhanceTable.EnhanceTable);
            var thor = new Character(duel.DuelType, duel.GetPlayer(PlayerNo.Player2).GetHand().GetCardList().First(), DB.CardDataRepository.GetCardData("ThorThorOdinson"), duel.CardEnhanceTable.EnhanceTable);
            duel.Battlefield.RecruitCharacter(EliminationSlotHelper.GetEliminationSlotEnum(5, 1), mine, false);
            duel.Battlefield.RecruitCharacter(EliminationSlotHelper.GetEliminationSlotEnum(3, 2), thor, false);

            // Ending the phase runs the combat.
            duel.ExecuteAction(duel.CreateEndPhaseAction(false));

            // Thor finds no one; the warrior (attack 1) hits Thor (hp 7)
            Assert.Equal(6, duel.Battlefield.FindCharacter(thor.CardId).GetHp());
            // The warrior keeps its hp of 2: Thor found no one to hit.
            Assert.Equal(2, duel.Battlefield.FindCharacter(mine.CardId).GetHp());
            GameSystem.Cleanup();
        }
    }
}
