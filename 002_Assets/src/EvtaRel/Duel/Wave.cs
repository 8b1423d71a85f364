/*
 * Tracks one stage of a duel: its start turn, an Archive per player slot, the objectives that
 * decide winning and losing, and a deck of WaveDeckData dealt out in rotation. One constructor
 * starts a fresh wave with empty collections. The other, marked for Json.NET, restores every
 * field, including the private deck position.
 */
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using EvtaRel.Duel.Objective;

namespace EvtaRel.Duel
{
    public class Wave
    {
        public enum Number
        {
            First,
            Second,
            Third
        }

        /// <summary>
        /// Waves after the first start one turn earlier than given; example: Second with startTurn
        /// 5 stores 4.
        /// </summary>
        public Wave(Number no, int startTurn)
        {
            No = no;
            StartTurn = startTurn;
            if (No != Number.First)
            {
                StartTurn--;
            }
            // One Archive for each of the four PlayerNo values used here, Neutral and Unoccupied
            // included.
            Records = new Dictionary<PlayerNo, Archive>();
            Records.Add(PlayerNo.Player1, new Archive());
            Records.Add(PlayerNo.Player2, new Archive());
            Records.Add(PlayerNo.Neutral, new Archive());
            Records.Add(PlayerNo.Unoccupied, new Archive());
            ObjectiveToWin = new List<IObjective>();
            ObjectiveToLose = new List<IObjective>();
            SlotConditionID = new List<int>();
            WaveDeck = new List<WaveDeckData>();

            NoticeSlotSet = new List<SlotEnum>();
        }

        /// <summary>
        /// Applies the same one-turn shift to StartTurn as the other constructor and restores
        /// deckIndex, so dealing resumes where it left off.
        /// </summary>
        [JsonConstructorAttribute]
        public Wave(Number no_, int startTurn_, Dictionary<PlayerNo, Archive> records_, List<IObjective> objectiveToWin_, List<IObjective> objectiveToLose_, List<int> slotConditionID_, bool isNoticeRecruitTurn_, List<WaveDeckData> waveDeck_, int deckIndex_, List<SlotEnum> noticeSlotSet_,bool needNextPhase_)
        {
            No = no_;
            StartTurn = startTurn_;
            if (No != Number.First)
            {
                StartTurn--;
            }
            Records = records_;
            ObjectiveToWin = objectiveToWin_;
            ObjectiveToLose = objectiveToLose_;
            SlotConditionID = slotConditionID_;
            IsNoticeRecruitTurn = isNoticeRecruitTurn_;
            WaveDeck = waveDeck_;
            deckIndex = deckIndex_;

            NoticeSlotSet = noticeSlotSet_;
            NeedNextPhase = needNextPhase_;
        }

        [JsonProperty]
        public Number No { get; private set; }
        public int StartTurn { get; set; }
        public Dictionary<PlayerNo, Archive> Records { get; set; }
        public List<IObjective> ObjectiveToWin { get; set; }
        public List<IObjective> ObjectiveToLose { get; set; }
        public List<int> SlotConditionID { get; set; }
        public bool IsNoticeRecruitTurn { get; set; }
        public List<SlotEnum> NoticeSlotSet { get; set; }
        public bool IsEndWave { get; set; }
        public List<WaveDeckData> WaveDeck { get; set; }
        public bool NeedNextPhase { get; set; }

        /// <summary>
        /// Position of the next entry GetWaveDeckData returns; it stays within WaveDeck's range
        /// while the deck is non-empty.
        /// </summary>
        private int deckIndex;

        /// <summary>
        /// True only when there is at least one win objective and all of them are completed; an
        /// empty list never wins.
        /// </summary>
        public bool CheckWin()
        {
            if (ObjectiveToWin.Count > 0)
            {
                foreach (var objective in ObjectiveToWin)
                {
                    if (!objective.IsCompleted())
                    {
                        return false;
                    }
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// True as soon as any lose objective is completed; an empty list never loses.
        /// </summary>
        public bool CheckLose()
        {
            if (ObjectiveToLose.Count > 0)
            {
                foreach (var objective in ObjectiveToLose)
                {
                    if (objective.IsCompleted())
                    {
                        return true;
                    }
                }
                return false;
            }
            return false;
        }

        /// <summary>
        /// デッキ格納順に次の情報を返す
        /// </summary>
        public WaveDeckData GetWaveDeckData()
        {
            // Throws ArgumentOutOfRangeException when WaveDeck is empty. It wraps to 0 after the
            // last entry, so with three entries successive calls return indices 0, 1, 2, 0.
            WaveDeckData wavaDeckData = WaveDeck[deckIndex];

            deckIndex++;

            if (deckIndex >= WaveDeck.Count)
            {
                deckIndex = 0;
            }
            return wavaDeckData;
        }

        /// <summary>
        /// Compares exact runtime types, so a subclass of the requested type does not match.
        /// Returns the first match's required value, or null when there is none.
        /// </summary>
        public int? GetObjectiveRequired(System.Type objective)
        {
            foreach(var o in ObjectiveToWin)
            {
                if(o.GetType() == objective)
                {
                    return o.GetRequired();
                }
            }
            return null;
        }

    }
}
