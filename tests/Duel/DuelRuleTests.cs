/*
 * Builds duels as the game does, from a DuelParameter and a small JSON card set, and checks the
 * rules through them. Each test moves a duel forward with ExecuteAction, asks
 * DuelProcessor.ValidateAction whether an action is allowed, and then reads the battlefield,
 * hands, zones and player values. The NewPveDuel overloads all end in NewDuel, which shares the
 * static card, trigger, enhance and fragment tables. ToMainPhase ends phases until the turn player
 * may act, and most tests call it before each action. The tests cover recruiting, combat by
 * moving, the JSON round trip, AI self-play, triggers, acting power, GrandMasterAction and
 * scenario instructions.
 */
using System.Collections.Generic;
using System.Linq;
using EvtaRel;
using EvtaRel.Data;
using EvtaRel.Duel;
using EvtaRel.Duel.Action;
using EvtaRel.Duel.AI;
using EvtaRel.Duel.Scenario;
using Newtonsoft.Json;
using Xunit;

namespace Tests.Duel
{
    /// <summary>
    /// The duel rules (EvtaRel) through EvtaRel.Duel.Duel built from a DuelParameter, as the game builds it.
    /// </summary>
    public class DuelRuleTests
    {
        // Cards of the test decks: "Hero" and "Squire" cost nothing, "Giant" costs more than a player has at the start.
        private const string CardsJson = @"{
            ""Hero"":  { ""name"": ""Hero"",  ""cardType"": ""MeleeCharacterCard"", ""rarity"": ""Common"", ""season"": ""S1"", ""cost"": 0, ""hp"": 3, ""atk"": 3 },
            ""Squire"": { ""name"": ""Squire"", ""cardType"": ""MeleeCharacterCard"", ""rarity"": ""Common"", ""season"": ""S1"", ""cost"": 0, ""hp"": 2, ""atk"": 1 },
            ""Giant"": { ""name"": ""Giant"", ""cardType"": ""MeleeCharacterCard"", ""rarity"": ""Rare"",   ""season"": ""S1"", ""cost"": 5, ""hp"": 9, ""atk"": 9 }
        }";

        /// <summary>
        /// Card factory over the CardsJson dictionary. The CardDesc overload indexes it directly,
        /// so an unknown name throws KeyNotFoundException, while the string overload returns null.
        /// </summary>
        private class TestCards : ICardFactory
        {
            /// <summary>
            /// Filled once for each TestCards instance. Because Cards is a single static instance,
            /// every test reads the same CardData objects.
            /// </summary>
            private readonly Dictionary<string, CardData> cards = JsonConvert.DeserializeObject<Dictionary<string, CardData>>(CardsJson);
            public CardData GetCardData(CardDesc desc) { return cards[desc.Name]; }
            public CardData GetCardData(string name) { return cards.TryGetValue(name, out var data) ? data : null; }
            public List<string> GetAllCardNames() { return cards.Keys.ToList(); }
        }

        /// <summary>
        /// These tables are shared by every duel and by Deserialize. The trigger table is empty, so
        /// cards have no triggers unless a test passes its own table.
        /// </summary>
        private static readonly TestCards Cards = new TestCards();
        private static readonly TriggerTable Triggers = new TriggerTable(new Dictionary<string, List<TriggerData>>());
        private static readonly CardLevelEnhanceTable Enhance = new CardLevelEnhanceTable(new Dictionary<CardRarity, List<int>>());
        private static readonly TurnByCosmicFragmentTable Fragments = new TurnByCosmicFragmentTable(new Dictionary<string, TurnByCosmicFragmentData>());

        /// <summary>
        /// Returns a new SynergyTable with an empty sheet on each call, so no duel shares synergy
        /// state with another.
        /// </summary>
        private static SynergyTable Synergies()
        {
            return new SynergyTable { SynergyDataTable = JsonSheet<string, SynergyData>.Deserialize("{}") };
        }

        private static EvtaRel.Duel.Duel NewPveDuel()
        {
            // four cards: the whole deck is the opening hand
            return NewPveDuel(new List<CardInfo> { new CardInfo("Hero", 1), new CardInfo("Giant", 1), new CardInfo("Hero", 1), new CardInfo("Hero", 1) });
        }

        /// <summary>
        /// Uses the shared empty trigger table.
        /// </summary>
        private static EvtaRel.Duel.Duel NewPveDuel(List<CardInfo> deck)
        {
            return NewPveDuel(deck, Triggers);
        }

        private static EvtaRel.Duel.Duel NewPveDuel(List<CardInfo> deck, TriggerTable triggers)
        {
            return NewDuel(DuelType.PVE, deck, triggers, new BattleConfigData());
        }

        /// <summary>
        /// Both sides get the same card list, and ToList gives the AI side its own copy of it.
        /// Player1 is the local side for every duel built here.
        /// </summary>
        private static EvtaRel.Duel.Duel NewDuel(DuelType type, List<CardInfo> deck, TriggerTable triggers, BattleConfigData config)
        {
            var parameter = new DuelParameter(type, PlayerNo.Player1,
                new[] { new Leader("LeaderA", 20, false), new Leader("LeaderB", 20, false) },
                new[] { 20, 20 }, new[] { 20, 20 }, new[] { 1, 1 },
                new[] { new DeckInfo("Mine", "LeaderA", deck), new DeckInfo("AI", "LeaderB", deck.ToList()) },
                new[] { AIMode.Default, AIMode.Default }, new[] { new AIScore(), new AIScore() },
                0, new[] { 0, 0 }, 0, new List<int> { 60 }, false);
            // The BattleConfigData is passed only here, because Deserialize takes no config.
            return new EvtaRel.Duel.Duel(parameter, Cards, triggers, Synergies(), Enhance, Fragments, config, null);
        }

        // Ends phases as the game does until the turn player may act.
        private static void ToMainPhase(EvtaRel.Duel.Duel duel)
        {
            // The 20-step cap keeps a duel that never reaches MainPhase from looping forever, and
            // the Assert below then fails the test.
            for (var i = 0; i < 20 && duel.Phase != Phase.MainPhase; i++)
            {
                duel.ExecuteAction(duel.CreateEndPhaseAction(false));
            }
            Assert.Equal(Phase.MainPhase, duel.Phase);
        }

        private static int HandCard(EvtaRel.Duel.Duel duel, PlayerNo playerNo, string name)
        {
            // First throws InvalidOperationException when no card of that name is in the hand.
            // With several copies, such as the three Heroes, it returns the first one listed.
            return duel.GetPlayer(playerNo).GetHand().GetCardList().First(card => card.Name == name).CardId;
        }

        [Fact]
        public void RecruitPutsTheCharacterOnItsSlotAndIsRefusedWhereItsRuleSays()
        {
            var duel = NewPveDuel();
            ToMainPhase(duel);
            var me = duel.TurnSide;
            var other = me.GetOppositePlayerNo();

            // refused: too expensive, not this player's turn
            var giant = HandCard(duel, me, "Giant");
            // Giant costs 5, which is more than the player has, so validation fails.
            Assert.False(DuelProcessor.ValidateAction(duel, new DuelActionRecruitCharacter(me, giant, SlotEnum.Slot5)));
            // The opponent's Hero is refused because it is not that player's turn.
            Assert.False(DuelProcessor.ValidateAction(duel, new DuelActionRecruitCharacter(other, HandCard(duel, other, "Hero"), SlotEnum.Slot5)));
            // Executing a refused action does not throw. The result list holds one entry, the one
            // that returns the card to the hand, and the slot stays empty.
            var refused = duel.ExecuteAction(new DuelActionRecruitCharacter(me, giant, SlotEnum.Slot5));
            Assert.Equal("RecoverHandWhenUseCardActionFail", Assert.Single(refused).name);
            Assert.Null(duel.Battlefield.GetSlot(SlotEnum.Slot5).GetCharacter());

            var hero = HandCard(duel, me, "Hero");
            duel.ExecuteAction(new DuelActionRecruitCharacter(me, hero, SlotEnum.Slot5));

            var character = duel.Battlefield.GetSlot(SlotEnum.Slot5).GetCharacter();
            Assert.Equal(hero, character.CardId);
            Assert.Equal(me, character.Controller);
            // The 3 HP matches Hero's hp in CardsJson.
            Assert.Equal(3, character.GetHp());
            Assert.Null(duel.GetPlayer(me).GetHand().FindCardById(hero));
            // A successful recruit ends the main phase, so each main phase here allows one
            // recruit.
            Assert.NotEqual(Phase.MainPhase, duel.Phase);

            // refused: the slot is taken now
            ToMainPhase(duel);
            // After ToMainPhase it is the other player's turn, and that player's Hero cannot go on
            // the occupied Slot5.
            Assert.False(DuelProcessor.ValidateAction(duel, new DuelActionRecruitCharacter(duel.TurnSide, HandCard(duel, duel.TurnSide, "Hero"), SlotEnum.Slot5)));
        }

        [Fact]
        public void MovingOntoAnEnemyAttacksItAndKnockedOutCharactersLeaveTheField()
        {
            var duel = NewPveDuel();
            ToMainPhase(duel);
            var first = duel.TurnSide;
            duel.ExecuteAction(new DuelActionRecruitCharacter(first, HandCard(duel, first, "Hero"), SlotEnum.Slot5));
            ToMainPhase(duel);
            var second = duel.TurnSide;
            // The recruit and the end phases in between pass the turn, so the two sides differ.
            Assert.NotEqual(first, second);
            var defender = HandCard(duel, second, "Hero");
            duel.ExecuteAction(new DuelActionRecruitCharacter(second, defender, SlotEnum.Slot4));
            ToMainPhase(duel);

            // a character may not move onto an ally, nor further than its neighbours
            Assert.False(DuelProcessor.ValidateAction(duel, new DuelActionMoveCharacter(first, SlotEnum.Slot5, SlotEnum.Slot5)));
            // Slot12 is not next to Slot5, so the move is refused.
            Assert.False(DuelProcessor.ValidateAction(duel, new DuelActionMoveCharacter(first, SlotEnum.Slot5, SlotEnum.Slot12)));

            var attacker = duel.Battlefield.GetSlot(SlotEnum.Slot5).GetCharacter().CardId;
            // Slot4 holds the enemy Hero, so this move is resolved as an attack.
            duel.ExecuteAction(new DuelActionMoveCharacter(first, SlotEnum.Slot5, SlotEnum.Slot4));

            // 3 attack against 3 HP both ways: both are knocked out and go to their owners' used zones
            Assert.Null(duel.Battlefield.FindCharacter(attacker));
            Assert.Null(duel.Battlefield.FindCharacter(defender));
            Assert.NotNull(duel.GetPlayer(first).GetUsedZone().FindCardById(attacker));
            Assert.NotNull(duel.GetPlayer(second).GetUsedZone().FindCardById(defender));
            // Only the mover's record is checked, and it shows one knock-out even though both
            // characters fell.
            Assert.Equal(1, duel.GetPlayer(first).Records.Get(ObjectiveType.KnockOut));
        }

        [Fact]
        public void TheDuelSerialisesToJsonAndBackToTheSameState()
        {
            var duel = NewPveDuel();
            ToMainPhase(duel);
            duel.ExecuteAction(new DuelActionRecruitCharacter(duel.TurnSide, HandCard(duel, duel.TurnSide, "Hero"), SlotEnum.Slot7));

            // Serialises after a recruit, so a character on Slot7 is part of the state.
            var json = duel.Serialize();
            var restored = EvtaRel.Duel.Duel.Deserialize(json, Cards, Triggers, Synergies(), Enhance, Fragments);

            // Comparing the re-serialised string checks everything in the JSON. The checks below
            // name the turn side and the slot's character explicitly.
            Assert.Equal(json, restored.Serialize());
            Assert.Equal(duel.TurnSide, restored.TurnSide);
            Assert.Equal(duel.Battlefield.GetSlot(SlotEnum.Slot7).GetCharacter().CardId, restored.Battlefield.GetSlot(SlotEnum.Slot7).GetCharacter().CardId);
            Assert.Equal(duel.Battlefield.GetSlot(SlotEnum.Slot7).GetCharacter().Controller, restored.Battlefield.GetSlot(SlotEnum.Slot7).GetCharacter().Controller);
        }

        [Fact]
        public void TheAiPlaysBothSidesOfAPveDuelToAWinner()
        {
            // Twelve free Heroes mean the AI never holds a card it cannot pay for.
            // Enumerable.Repeat puts the same CardInfo reference in every position.
            var deck = Enumerable.Repeat(new CardInfo("Hero", 1), 12).ToList();
            var duel = NewPveDuel(deck);
            // the game's duel module starts a duel with DuelActionStartDuel from its own side: turn 1, Player1 begins
            duel.ExecuteAction(new DuelActionStartDuel(duel.MyPlayerNo));
            // Compares turn, turn side and the DuelStarted flag as one tuple.
            Assert.Equal((1, PlayerNo.Player1, true), (duel.Turn, duel.TurnSide, duel.HasFlag(DuelFlag.DuelStarted)));
            // The 2000-step cap ends a duel that never finishes, and the Assert below then fails
            // the test.
            for (var step = 0; step < 2000 && !duel.IsDuelEnd; step++)
            {
                if (duel.Phase != Phase.MainPhase)
                {
                    duel.ExecuteAction(duel.CreateEndPhaseAction(false));
                    continue;
                }
                // the actions the AI may take: recruit a hand card to a slot, move a character
                var playerNo = duel.TurnSide;
                var candidates = new List<IDuelAction>();
                foreach (var card in duel.GetPlayer(playerNo).GetHand().GetCardList())
                {
                    // Builds every hand card paired with every slot, and the filter below drops
                    // the invalid pairs.
                    candidates.AddRange(duel.Battlefield.GetSlotEnumList().Select(slot => (IDuelAction)new DuelActionRecruitCharacter(playerNo, card.CardId, slot)));
                }
                foreach (var slot in duel.Battlefield.GetCharacterSlots(playerNo))
                {
                    // Builds every own character paired with every destination slot, including its
                    // own slot and ones too far away.
                    candidates.AddRange(duel.Battlefield.GetSlotEnumList().Select(to => (IDuelAction)new DuelActionMoveCharacter(playerNo, slot.SlotEnum, to)));
                }
                // The AI is offered only actions that pass the same validation the tests use.
                candidates = candidates.Where(action => DuelProcessor.ValidateAction(duel, action)).ToList();
                // ClientMV.DuelScene.AICalculator scores them and picks one, as the game's AIBrain calls it
                var chosen = ClientMV.DuelScene.AICalculator.CalculateAction(duel, playerNo, duel.GetAIPlayer(playerNo), ref candidates);
                // When no action is chosen, the phase is ended, so the loop always moves the duel
                // forward.
                duel.ExecuteAction(chosen ?? duel.CreateEndPhaseAction(false));
                if (chosen != null)
                {
                    // The chosen action is stored on that side's AI player only after it has run.
                    duel.GetAIPlayer(playerNo).EnqueueAIBestAction(chosen);
                }
            }

            Assert.True(duel.IsDuelEnd);
            // The loser's HP is at or below zero, and the winner's is above it.
            Assert.True(duel.GetPlayer(duel.Winner.GetOppositePlayerNo()).HP <= 0);
            Assert.True(duel.GetPlayer(duel.Winner).HP > 0);
        }

        [Fact]
        public void AnEnterTheBattlefieldTriggerFiresWhenItsCharacterIsRecruited()
        {
            // "Hero" deals 5 damage to the opponent's leader when it enters the battlefield (TriggerAction.Damage)
            var damage = new TriggerData("HeroEntrance", TriggerType.EnterTheBattlefield,
                new TargettingData(false, new List<TargettingInfo> { new TargettingInfo(TargettingBase.OpponentLeader, null, null) }),
                ActionType.Damage, new Dictionary<int, Dictionary<string, string>> { { 1, new Dictionary<string, string> { { "Damage", "5" } } } });
            // The trigger list is keyed by card name, so only "Hero" carries the damage trigger,
            // and every Hero recruit fires it.
            var triggers = new TriggerTable(new Dictionary<string, List<TriggerData>> { { "Hero", new List<TriggerData> { damage } } });
            var duel = NewPveDuel(new List<CardInfo> { new CardInfo("Hero", 1), new CardInfo("Giant", 1), new CardInfo("Hero", 1), new CardInfo("Hero", 1) }, triggers);
            ToMainPhase(duel);
            var me = duel.TurnSide;
            var other = me.GetOppositePlayerNo();
            // Both leaders start at 20 HP, as NewDuel sets.
            Assert.Equal(20, duel.GetPlayer(other).HP);

            duel.ExecuteAction(new DuelActionRecruitCharacter(me, HandCard(duel, me, "Hero"), SlotEnum.Slot5));

            // 20 - 5 = 15 on the opponent's leader. The recruiting side's leader is untouched.
            Assert.Equal(15, duel.GetPlayer(other).HP);
            Assert.Equal(20, duel.GetPlayer(me).HP);
        }

        // In the Sakaar arena gaining a resource spends one acting power, and with none left it is refused
        [Fact]
        public void GainingAResourceInTheSakaarArenaSpendsActingPowerAndIsRefusedWithoutIt()
        {
            // Acting power is on, and gaining a resource costs acting power.
            var config = new BattleConfigData { UseActingPower = true, AbleToGetResourceUseActingPower = true };
            // A two-Hero deck in a SakaarArena duel, built with this config rather than a default
            // one.
            var duel = NewDuel(DuelType.SakaarArena, new List<CardInfo> { new CardInfo("Hero", 1), new CardInfo("Hero", 1) }, Triggers, config);
            ToMainPhase(duel);
            var me = duel.TurnSide;
            var player = duel.GetPlayer(me);
            var before = player.ResourceCount;
            // the turn's acting power: one action
            new EvtaRel.Duel.Execution.SetActingPower(me, 1, true).Execute(duel);

            // Acting power goes from 1 to 0 and resources go up by one. Unlike recruiting, the
            // duel stays in MainPhase.
            duel.ExecuteAction(new GainResourceAction(me));
            Assert.Equal((before + 1, 0, Phase.MainPhase), (player.ResourceCount, player.ActingPower, duel.Phase));

            // With no acting power left, validation fails.
            Assert.False(DuelProcessor.ValidateAction(duel, new GainResourceAction(me)));
            duel.ExecuteAction(new GainResourceAction(me));
            // Executing the refused gain anyway leaves the resource count unchanged.
            Assert.Equal(before + 1, player.ResourceCount);
        }

        // The grand master makes the strongest character that has an enemy next to it attack, passing over stronger ones with none
        [Fact]
        public void TheGrandMasterPassesOverAStrongerCharacterWithNoEnemyNextToIt()
        {
            // The Squire (attack 1) is the weaker character, placed next to the enemy.
            var duel = NewPveDuel(new List<CardInfo> { new CardInfo("Hero", 1), new CardInfo("Squire", 1), new CardInfo("Hero", 1), new CardInfo("Hero", 1) });
            ToMainPhase(duel);
            var me = duel.TurnSide;
            // Slot1 has no enemy next to it in this layout.
            duel.ExecuteAction(new DuelActionRecruitCharacter(me, HandCard(duel, me, "Hero"), SlotEnum.Slot1));
            ToMainPhase(duel);
            // The opponent's Hero on Slot9 is the enemy that the Squire on Slot12 touches.
            duel.ExecuteAction(new DuelActionRecruitCharacter(duel.TurnSide, HandCard(duel, duel.TurnSide, "Hero"), SlotEnum.Slot9));
            ToMainPhase(duel);
            var squire = HandCard(duel, me, "Squire");
            duel.ExecuteAction(new DuelActionRecruitCharacter(me, squire, SlotEnum.Slot12));

            // candidates by attack: the Hero (3, nobody next to it), then the Squire (1, next to the enemy on Slot9)
            var candidates = new List<TargetInfo> { new TargetInfo(duel.Battlefield.GetSlot(SlotEnum.Slot1)), new TargetInfo(duel.Battlefield.GetSlot(SlotEnum.Slot12)) };
            // The candidates are passed by ref, and the leader id of "me" is the source of the
            // action.
            var executions = TriggerAction.GrandMasterAction(duel, me, EvtaRel.Duel.Duel.GetLeaderId(me), ref candidates);

            // Assert.Single fails unless exactly one CombatCharacter is produced.
            var combat = Assert.Single(executions.OfType<EvtaRel.Duel.Execution.CombatCharacter>()).MainAttackResult;
            // The Squire attacks the Slot9 Hero, even though the Slot1 Hero has more attack.
            Assert.Equal((squire, SlotEnum.Slot9), (combat.Attacker.CardID, combat.Defender.SlotEnum));
            // The call leaves the Squire first in the list it writes back.
            Assert.Equal(squire, candidates[0].CharacterId);
        }

        [Fact]
        public void AScenarioInstructionActsOnlyWhenItsConditionsHold()
        {
            // the scenario ends Player2's first main phase at once
            var duel = NewPveDuel();
            // The instruction applies to Player2's MainPhase, and AddEndPhase makes it end that
            // phase.
            var instruction = new Instruction(PlayerNo.Player2, Phase.MainPhase);
            instruction.AddEndPhase();
            duel.Scenario = new Scenario(new List<Instruction> { instruction });

            var seen = new List<(PlayerNo, Phase)>();
            // Each state is recorded after an end-phase action. The loop stops once Player2 is
            // seen resting in MainPhase, or after 40 steps.
            for (var i = 0; i < 40 && seen.Count(state => state == (PlayerNo.Player2, Phase.MainPhase)) < 1; i++)
            {
                duel.ExecuteAction(duel.CreateEndPhaseAction(false));
                seen.Add((duel.TurnSide, duel.Phase));
            }

            // Remains of 0 shows the instruction was used up.
            Assert.Equal(0, instruction.Remains);
            var firstPlayer2Main = seen.IndexOf((PlayerNo.Player2, Phase.MainPhase));
            var player1Main = seen.IndexOf((PlayerNo.Player1, Phase.MainPhase));
            // Player1 reached a main phase, so its turns were not affected.
            Assert.True(player1Main >= 0);
            // Player2's first turn passed its main phase without stopping there; its next one stops
            var firstPlayer2BattleLineAttack = seen.IndexOf((PlayerNo.Player2, Phase.BattleLineAttackPhase));
            // Player2 reached its BattleLineAttackPhase during its first turn.
            Assert.True(firstPlayer2BattleLineAttack >= 0);
            // Player2 is first seen resting in MainPhase after that phase, so the main phase of
            // its first turn was ended by the scenario.
            Assert.True(firstPlayer2Main > firstPlayer2BattleLineAttack);
        }
    }
}
