/*
 * Holds the setup for one duel: its type, the local player, and per-player leaders, levels, HP,
 * decks and AI settings. Each per-player value sits in an array indexed by the integer value of
 * PlayerNo, and the getters read it by casting. JSON.NET builds instances through the attributed
 * constructor. The copy constructor, which Clone uses, copies references, so a copy shares the
 * same arrays and turn-time list as its source. InstantiateDeck turns the stored deck info into a
 * Deck and offsets the second player's id by the size of the first player's deck.
 */
using System.Collections.Generic;
using EvtaRel.Duel.Action;
using Newtonsoft.Json;
using System;
using EvtaRel.Duel.AI;

namespace EvtaRel.Duel
{
    public class DuelParameter : ICloneable
    {
        public readonly EvtaRel.Duel.DuelType Type;
        /// <summary>
        /// Left mutable, unlike the other fields; MyLeader and OpponentLeader are recomputed on
        /// every read, so changing this swaps which leader each one returns.
        /// </summary>
        public PlayerNo MyPlayerNo;
        public Leader MyLeader { get { return GetLeader(this.MyPlayerNo); } }
        public Leader OpponentLeader { get { return GetLeader(MyPlayerNo.GetOppositePlayerNo()); } }

        /// <summary>
        /// Every per-player array needs an entry for each PlayerNo used, or the getters below throw
        /// IndexOutOfRangeException.
        /// </summary>
        private readonly Leader[] leaders;
        private readonly int[] levels;
        private readonly int[] initialHps;
        private readonly int[] maxHps;
        private readonly DeckInfo[] deckInfos;
        public readonly AIMode[] AIModes;
        public readonly AIScore[] AIScores;
        public readonly int AIPenaltyStat;
        public readonly int[] InitialPlayerResources;
        public readonly int InitialFieldResource;
        public readonly bool UseDevOption;
        public int stageID;
        public readonly List<int> TurnTimeTable;

        // The duel types as the other version's callers name them (DuelParameter.DuelType); same members and order as EvtaRel.Duel.DuelType.
        public enum DuelType
        {
            RandomPVP,
            FriendPVP,
            RankingPVP,
            PVE,
            ServerPVE,
            SpecialMission,
            CampaignStage,
            OriginalStory,
            Trial,
            Challenge,
            Roguelike,
            RankingPVE,
            Replay,
            BlitzPVE,
            BlitzServerPVE,
            BlitzPVP,
            Infinity,
            LabArena,
            Elimination
        }

        /// <summary>
        /// Arrays and TurnTimeTable are assigned by reference, so changing an element through
        /// either instance shows in both; readonly protects only the reference.
        /// </summary>
        public DuelParameter(DuelParameter inputParameter)
        {
            Type = inputParameter.Type;
            MyPlayerNo = inputParameter.MyPlayerNo;
            leaders = inputParameter.leaders;
            initialHps = inputParameter.initialHps;
            maxHps = inputParameter.maxHps;
            deckInfos = inputParameter.deckInfos;
            AIModes = inputParameter.AIModes;
            AIScores = inputParameter.AIScores;
            AIPenaltyStat = inputParameter.AIPenaltyStat;
            InitialPlayerResources = inputParameter.InitialPlayerResources;
            InitialFieldResource = inputParameter.InitialFieldResource;
            UseDevOption = inputParameter.UseDevOption;
            levels = inputParameter.levels;
            stageID = inputParameter.stageID;
            TurnTimeTable = inputParameter.TurnTimeTable;
        }

        /// <summary>
        /// For JSON.NET
        /// </summary>
        [JsonConstructor]
        public DuelParameter(EvtaRel.Duel.DuelType type,
                             PlayerNo myPlayerNo, 
                             Leader[] leaders, 
                             int[] initialHps, 
                             int[] maxHps, 
                             int[] levels,
                             DeckInfo[] deckInfos, 
                             AIMode[] aiModes, 
                             AIScore[] aiScores,
                             int aiPenaltyStat,
                             int[] initialPlayerResources, 
                             int initialFieldResource,
                             List<int> turnTimeTable,
                             bool useDevOption)
        {
            // stageID is not a constructor parameter, so an instance built here keeps 0 in it
            // until the public field is assigned.
            Type = type;
            MyPlayerNo = myPlayerNo;
            this.leaders = leaders;
            this.initialHps = initialHps;
            this.maxHps = maxHps;
            this.levels = levels;
            this.deckInfos = deckInfos;
            AIModes = aiModes;
            AIScores = aiScores;
            AIPenaltyStat = aiPenaltyStat;
            InitialPlayerResources = initialPlayerResources;
            InitialFieldResource = initialFieldResource;
            TurnTimeTable = turnTimeTable;
            UseDevOption = useDevOption;
        }

        /// <summary>
        /// Returns object, as ICloneable requires, so callers must cast the result back to
        /// DuelParameter.
        /// </summary>
        public object Clone()
        {
            var cloned = new DuelParameter(this);
            return cloned;
        }

        public Leader GetLeader(PlayerNo playerNo)
        {
            return leaders[(int)playerNo];
        }

        public int GetInitialHP(PlayerNo playerNo)
        {
            return initialHps[(int)playerNo];
        }

        public int GetMaxHP(PlayerNo playerNo)
        {
            return maxHps[(int)playerNo];
        }

        public int GetLevel(PlayerNo playerNo)
        {
            return levels[(int)playerNo];
        }

        public DeckInfo GetDeckInfo(PlayerNo playerNo)
        {
            return deckInfos[(int)playerNo];
        }

        public bool IsValid()
        {
            return true;
        }

        /// <summary>
        /// Example: if Player1's deck info holds 30 cards, Player1's deck gets offset 0 and
        /// Player2's gets 30.
        /// </summary>
        public Deck InstantiateDeck(Duel duel, PlayerNo playerNo)
        {
            int id = 0;
            if (playerNo == PlayerNo.Player2)
                id = deckInfos[(int)PlayerNo.Player1].Cards.Count;
            return new Deck(duel, deckInfos[(int)playerNo], playerNo, id);
        }
    }
}
