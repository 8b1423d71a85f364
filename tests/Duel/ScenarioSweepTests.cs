using System.Collections.Generic;
using System.Linq;
using ClientMV;
using EvtaRel;
using EvtaRel.Data;
using EvtaRel.Duel;
using EvtaRel.Duel.Action;
using EvtaRel.Duel.AI;
using EvtaRel.Duel.Execution;
using EvtaRel.Duel.Objective;
using Newtonsoft.Json;
using Xunit;

namespace Tests.Duel
{
    /// <summary>
    /// The scenario rules of a stage duel: its wave's objectives (EvtaRel.Duel.Objective), checked by the
    /// WaveProgressAction that ScenarioDuelModule adds after each action.
    /// </summary>
    public class ScenarioSweepTests
    {
        /// <summary>
        /// One card, Hero, at cost 0. The CardDesc overload throws on any other name, while the
        /// string overload returns null.
        /// </summary>
        private class TestCards : ICardFactory
        {
            private readonly Dictionary<string, CardData> cards = JsonConvert.DeserializeObject<Dictionary<string, CardData>>(
                @"{ ""Hero"": { ""name"": ""Hero"", ""cardType"": ""MeleeCharacterCard"", ""rarity"": ""Common"", ""season"": ""S1"", ""cost"": 0, ""hp"": 3, ""atk"": 3 } }");
            public CardData GetCardData(CardDesc desc) { return cards[desc.Name]; }
            public CardData GetCardData(string name) { return cards.TryGetValue(name, out var data) ? data : null; }
            public List<string> GetAllCardNames() { return cards.Keys.ToList(); }
        }

        private static readonly TestCards Cards = new TestCards();
        /// <summary>
        /// Empty tables: Hero has no triggers, and no level-enhance or fragment rows are given.
        /// </summary>
        private static readonly TriggerTable Triggers = new TriggerTable(new Dictionary<string, List<TriggerData>>());
        private static readonly CardLevelEnhanceTable Enhance = new CardLevelEnhanceTable(new Dictionary<CardRarity, List<int>>());
        private static readonly TurnByCosmicFragmentTable Fragments = new TurnByCosmicFragmentTable(new Dictionary<string, TurnByCosmicFragmentData>());

        /// <summary>
        /// A new synergy table on every call, for the duel and for each resumed copy.
        /// </summary>
        private static SynergyTable Synergies()
        {
            return new SynergyTable { SynergyDataTable = JsonSheet<string, SynergyData>.Deserialize("{}") };
        }

        // a stage duel (not PVP: its scenario's script actions may act)
        private static EvtaRel.Duel.Duel NewStageDuel()
        {
            // ToList gives the second deck its own list, so the two decks never share one.
            var deck = Enumerable.Repeat(new CardInfo("Hero", 1), 4).ToList();
            var parameter = new DuelParameter(DuelType.PVE, PlayerNo.Player1,
                new[] { new Leader("LeaderA", 20, false), new Leader("LeaderB", 20, false) },
                new[] { 20, 20 }, new[] { 20, 20 }, new[] { 1, 1 },
                new[] { new DeckInfo("Mine", "LeaderA", deck), new DeckInfo("AI", "LeaderB", deck.ToList()) },
                new[] { AIMode.Default, AIMode.Default }, new[] { new AIScore(), new AIScore() },
                0, new[] { 0, 0 }, 0, new List<int> { 60 }, DuelType.PVE.IsDebugUsable());
            return new EvtaRel.Duel.Duel(parameter, Cards, Triggers, Synergies(), Enhance, Fragments, new BattleConfigData(), null);
        }

        // The wave is lost once the player's leader has less than 15 hp (LeaderHpRemained, as MaintainLeaderHpMission
        // sets it). A saved duel (DuelSnapshot: SerializeToBase64Encoded, resumed by DeserializeFromBase64Encoded) kept
        // the objective's required value but not its current one (Current/Required had no [JsonProperty], their
        // setters are private): the resumed wave was no longer lost. Its number came back as the first (the
        // constructor's no_ is no saved name, and No's setter is private).
        [Fact]
        public void ASavedDuelKeepsItsWaveObjectivesProgress()
        {
            var duel = NewStageDuel();
            // The requirement is 14 with format "{0}/{1}", so the progress reads as
            // current/required.
            var toLose = new List<IObjective> { new LeaderHpRemained(PlayerNo.Player1, "{0}/{1}", 14) };
            // The wave is started as Second, so a resumed wave that came back as the first would
            // fail the No check.
            duel.ExecuteAction(new AddExecutionScript(PlayerNo.Player1, new StartWave(Wave.Number.Second, "", "", new List<IObjective>(), toLose, PlayerNo.Player2, new List<WaveDeckData>())));
            // A leader HP of 10 is below 15, so the wave is lost and its progress reads "10/14".
            duel.ExecuteAction(new AddExecutionScript(PlayerNo.Player1, new SetLeaderHp(PlayerNo.Player1, 10, 10)));
            // ScenarioDuelModule would add this after each action; here it is added by hand.
            duel.ExecuteAction(new WaveProgressAction(PlayerNo.Player1));
            duel.ExecuteAction(new WaveProgressAction(PlayerNo.Player1));
            // The wave is lost before the save, so a false after resuming can only come from the
            // save.
            Assert.True(duel.Wave.CheckLose());

            // A full round trip through the Base64 string, with the same tables the duel was built
            // with.
            var resumed = EvtaRel.Duel.Duel.DeserializeFromBase64Encoded(duel.SerializeToBase64Encoded(), Cards, Triggers, Synergies(), Enhance, Fragments);

            Assert.True(resumed.Wave.CheckLose());
            Assert.Equal(Wave.Number.Second, resumed.Wave.No);
            Assert.Equal("10/14", resumed.Wave.ObjectiveToLose.Single().GetProgress());
        }

        // The stage's sub quest "leader not attacked" (DefenceLeaderHP, as SubQuestFactory makes it) keeps its result in
        // a private field: a saved duel lost it, and the resumed objective read as failed.
        [Fact]
        public void ASavedDuelKeepsItsSubQuestResult()
        {
            var duel = NewStageDuel();
            var notAttacked = new DefenceLeaderHP();
            notAttacked.SetBase(PlayerNo.Player1, "", 1, 1, false);
            duel.ExecuteAction(new AddExecutionScript(PlayerNo.Player1, new StartSubQuest(new List<IObjective> { notAttacked })));

            var resumed = EvtaRel.Duel.Duel.DeserializeFromBase64Encoded(duel.SerializeToBase64Encoded(), Cards, Triggers, Synergies(), Enhance, Fragments);

            // A result of 1 means "not attacked" still holds; no attack happens between the start
            // and the save.
            Assert.Equal(1, ((DefenceLeaderHP)resumed.SubQuest.ObjectiveToSubQuest.Single()).CalcCurrentValue(resumed));
        }
    }
}
