/*
 * Concrete sub-quest objectives, each deriving its value from the Duel. DefeatEnemyWithCount
 * reports the player's KO count, which IsCompleted compares against Required. The other four set
 * IsReverseObjective and return 1 while their condition still holds and 0 once it breaks. Two of
 * them latch at 0 through a serialized result field, so a broken condition stays broken after a
 * save and load. The other two recompute the value on every call. Each override calls the base
 * SetBase with the last flag set to false and then stores its PlayerNo.
 */
using Newtonsoft.Json;

namespace EvtaRel.Duel.Objective
{
    /// <summary>
    /// 전체 KO 횟수를 확인하는 서브 퀘스트 클래스
    /// </summary>
    class DefeatEnemyWithCount : SubQuestObjectiveBase
    {
        [JsonProperty]
        public PlayerNo PlayerNo { get; private set; }

        [JsonProperty]
        public bool FirstTimeReset { get; private set; }

        public DefeatEnemyWithCount()
        {
            
        }

        public override void SetBase(PlayerNo playerNo, string progressFormat, int requiredValue, int requiredTurn, bool needUpdateRequired_ = false)
        {
            base.SetBase(playerNo, progressFormat, requiredValue, requiredTurn, false);
            PlayerNo = playerNo;
        }

        public override int CalcCurrentValue(Duel duel)
        {
            // The player's KO count is read directly, so Current follows it on each Update.
            Player player = duel.GetPlayer(PlayerNo);
            return player.KoCount;
        }
    }

    class DefeatLeader : SubQuestObjectiveBase
    {
        public PlayerNo PlayerNo { get; private set; }

        public DefeatLeader()
        {
        }

        public override void SetBase(PlayerNo playerNo, string progressFormat, int requiredValue, int requiredTurn,
            bool needUpdateRequired_ = false)
        {
            base.SetBase(playerNo, progressFormat, requiredValue, requiredTurn, false);
            PlayerNo = playerNo;
            RequiredTurn = requiredTurn;
            IsReverseObjective = true;
        }

        /// <summary>
        /// Returns 1 until the wave turn passes RequiredTurn, then 0. With RequiredTurn 3, turn 3
        /// still gives 1 and turn 4 gives 0. Nothing is latched: the value is computed fresh on
        /// every call.
        /// </summary>
        public override int CalcCurrentValue(Duel duel)
        {
            int difficultyIndex = 1;
            if (duel.WaveTurn > RequiredTurn)
                difficultyIndex = 0;
            return difficultyIndex;
        }

    }

    class DefeatLeaderWithAttackCount : SubQuestObjectiveBase
    {
        [JsonProperty]
        public PlayerNo PlayerNo { get; private set; }

        [JsonProperty]
        private int result;
        public DefeatLeaderWithAttackCount()
        {

        }

        /// <summary>
        /// Required is fixed at 1. The incoming requiredValue becomes SubRequired, the attack-count
        /// limit that CalcCurrentValue checks.
        /// </summary>
        public override void SetBase(PlayerNo playerNo, string progressFormat, int requiredValue, int requiredTurn,
            bool needUpdateRequired_ = false)
        {
            base.SetBase(playerNo, progressFormat, 1, requiredTurn, false);
            PlayerNo = playerNo;
            IsReverseObjective = true;
            SubRequired = requiredValue;
            result = 1;
        }

        public override int CalcCurrentValue(Duel duel)
        {
            // With SubRequired 2, the third attack makes AttackCount 3 and the result drops to 0.
            // Because the result is only reset in SetBase, it stays 0 after that.
            if (result == 1 && duel.GetPlayer(PlayerNo).AttackCount > SubRequired)
            {
                result = 0;
            }
            return result;
        }
    }

    class DefenceLeaderHP : SubQuestObjectiveBase
    {
        [JsonProperty]
        public PlayerNo PlayerNo { get; private set; }
        [JsonProperty]
        private int result;
        public DefenceLeaderHP()
        {
        }

        public override void SetBase(PlayerNo playerNo, string progressFormat, int requiredValue, int requiredTurn,
            bool needUpdateRequired_ = false)
        {
            base.SetBase(playerNo, progressFormat, requiredValue, requiredTurn, false);
            PlayerNo = playerNo;
            IsReverseObjective = true;
            result = 1;
        }

        public override int CalcCurrentValue(Duel duel)
        {
            // Uses the opposite player's attack count. A single attack from that side sets the
            // result to 0, and it stays there.
            if (result == 1 && duel.GetPlayer(this.PlayerNo.GetOppositePlayerNo()).AttackCount > 0)
            {
                result = 0;
            }

            return result;
        }
    }

    /// <summary>
    /// 상대 플레이어의 현재 HP를 구하는 서브 퀘스트 클래스
    /// </summary>
    class LessEnemyHP : SubQuestObjectiveBase
    {
        [JsonProperty]
        public PlayerNo PlayerNo { get; private set; }

        public LessEnemyHP()
        {
        }

        public override void SetBase(PlayerNo playerNo, string progressFormat, int requiredValue, int requiredTurn, bool needUpdateRequired_ = false)
        {
            base.SetBase(playerNo, progressFormat, requiredValue, requiredTurn, false);
            PlayerNo = playerNo;
            IsReverseObjective = true;
        }

        public override int CalcCurrentValue(Duel duel)
        {
            int difficultyIndex = 1;
            // Checks the HP of the player stored in PlayerNo, not the opposite one. With Required
            // 10, an HP of 10 already gives 0. Higher HP gives 1 again, since nothing is latched.
            if (duel.GetPlayer(PlayerNo).HP <= Required)
                difficultyIndex = 0;
            return difficultyIndex;
        }
    }
}
