/*
 * Data types for per-wave plans read from scenario JSON. WavePlanData holds the target player,
 * given directly as playerNo or as a relative playerSide that InitPlayerNo resolves.
 * ScenarioPlanData adds two instruction lists that SetPlan copies into a Scenario, and
 * WavePlanList groups the plans for one wave turn.
 */
using EvtaRel;
using EvtaRel.Duel;
using EvtaRel.Duel.Scenario;
using Melvezo;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.Collections.Generic;

namespace ClientMV.StageFactory
{
    /// <summary>
    /// 시나리오 계획
    /// </summary>
    public class ScenarioPlanData : WavePlanData
    {
        /// <summary>
        /// The item converter resolves the concrete Instruction subtype of each element.
        /// </summary>
        [JsonProperty(ItemConverterType = typeof(EvtaRel.Duel.TypeHandlingConverter<Instruction>))]
        public List<Instruction> Instructions { get; set; }

        [JsonProperty(ItemConverterType = typeof(EvtaRel.Duel.TypeHandlingConverter<Instruction>))]
        public List<Instruction> BeforeStartDuelInstructions { get; set; }

        public bool IsEmpty()
        {
            // Counts as empty only when both lists are null; an empty but non-null list is not
            // empty.
            return Instructions == null && BeforeStartDuelInstructions == null;
        }


        /// <summary>
        /// waveTurn and waveNumber are ignored; instructions are added in list order, main ones via
        /// Add and pre-duel ones via AddBeforeStartDuel.
        /// </summary>
        public override void SetPlan(Scenario scenario, int waveTurn, Wave.Number waveNumber)
        {
            if (!IsEmpty())
            {
                if (Instructions != null)
                {
                    foreach (var inst in Instructions)
                    {
                        scenario.Add(inst);
                    }
                }
                if (BeforeStartDuelInstructions != null)
                {
                    foreach (var inst in BeforeStartDuelInstructions)
                    {
                        scenario.AddBeforeStartDuel(inst);
                    }
                }
            }
        }
    }

    public class WavePlanData
    {
        protected enum PlayerSide
        {
            MyPlayer,       // player
            OpponentPlayer, // player
            Neutral,        // null
            Unoccupied,     // null
        }

        [JsonProperty]
        public PlayerNo? playerNo { get; set; }
        [JsonProperty(ItemConverterType = typeof(StringEnumConverter))]
        protected PlayerSide? playerSide = null;
        [JsonProperty(ItemConverterType = typeof(StringEnumConverter))]
        public Phase? Phase = null;
        [JsonProperty]
        protected int Interval = 0;

        public void InitPlayerNo(PlayerNo MyPlayerNo, PlayerNo defaultPlayerNo)
        {
            // playerSide wins over an explicit playerNo: for OpponentPlayer, playerNo becomes
            // MyPlayerNo's opposite whatever it held before.
            if (playerSide.HasValue)
            {
                switch (playerSide.Value)
                {
                    case PlayerSide.MyPlayer:
                        playerNo = MyPlayerNo;
                        break;

                    case PlayerSide.OpponentPlayer:
                        playerNo = MyPlayerNo.GetOppositePlayerNo();
                        break;

                    case PlayerSide.Neutral:
                        playerNo = PlayerNo.Neutral;
                        break;

                    case PlayerSide.Unoccupied:
                        playerNo = PlayerNo.Unoccupied;
                        break;
                }
            }
            else
            {
                // Without playerSide, an explicit playerNo is kept and only a missing one falls
                // back to defaultPlayerNo.
                if (!playerNo.HasValue)
                    playerNo = defaultPlayerNo;
            }
        }

        /// <summary>
        /// The base plan adds nothing to the scenario.
        /// </summary>
        public virtual void SetPlan(Scenario scenario, int waveTurn, Wave.Number WaveNumber) { }
    }

    /// <summary>
    /// 실행 명령 Plan 들을 모아둔 class
    /// </summary>
    public class WavePlanList
    {
        public WavePlanList()
        {
            PlanData = new List<WavePlanData>();
        }

        public List<WavePlanData> PlanData { get; set; }

        public void AddPlan(WavePlanData plan)
        {
            PlanData.Add(plan);
        }
    }
}
