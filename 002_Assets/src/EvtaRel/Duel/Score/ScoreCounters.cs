/*
 * Provides concrete score counters that read the executions handed over by the holder. The KO
 * counter counts characters brought to zero or lower HP by a trigger from listed source cards. The
 * two all-out attack counters sum leader damage over slots, one keeping the best single attack and
 * the other the running total. The KO and attack counters first filter out executions of other
 * types and, when bound to a player, executions by other players.
 */
using System.Collections.Generic;
using System.Linq;
using EvtaRel.Duel.Execution;
using Melvezo;
using Newtonsoft.Json;

namespace EvtaRel.Duel.Score
{
    public class RecruitScoreCounter : ScoreCounterBase
    {
        [JsonProperty] public string CharacterName;

        [JsonConstructor]
        public RecruitScoreCounter(PlayerNo? playerNo, string characterName) : base(playerNo)
        {
            CharacterName = characterName;
        }

        public override void HandleExecution(Duel duel, IExecution execution)
        {
        }
    }

    public class KoScoreCounter : ScoreCounterBase
    {
        [JsonProperty] public List<string> SourceCardNames;
        [JsonProperty] public string TargetCardName;

        [JsonConstructor]
        public KoScoreCounter(PlayerNo? playerNo, List<string> sourceCardNames, string targetCardName = null) : base(
            playerNo)
        {
            SourceCardNames = sourceCardNames;
            TargetCardName = targetCardName;
        }

        public override void HandleExecution(Duel duel, IExecution execution)
        {
            var triggerExecution = execution as TriggerExecution;
            // Only a TriggerExecution from the counted player whose SourceCardName is in
            // SourceCardNames passes; anything else leaves the score unchanged.
            if (triggerExecution == null || !IsTargetPlayerNo(triggerExecution.PlayerNo) ||
                !SourceCardNames.Contains(triggerExecution.SourceCardName))
            {
                return;
            }

            foreach (var character in triggerExecution.Executions.OfType<SetCharacterHp>())
            {
                // Each SetCharacterHp result at 0 or below adds 1, so results of 0 and -3 in one
                // trigger add 2; a null or empty TargetCardName accepts any card.
                if (character.ResultHp <= 0)
                {
                    if (TargetCardName.IsNullOrEmpty() || duel.GetCardName(character.CardId) == TargetCardName)
                    {
                        CurrentScore++;
                    }
                }
            }
        }
    }

    public class HighestAllOutAttackDamageScoreCounter : ScoreCounterBase
    {
        [JsonConstructor]
        public HighestAllOutAttackDamageScoreCounter(PlayerNo playerNo) : base(playerNo)
        {
        }

        public override void HandleExecution(Duel duel, IExecution execution)
        {
            var allOutAttack = execution as AllOutAttack;
            if (allOutAttack == null || !IsTargetPlayerNo(allOutAttack.PlayerNo))
            {
                return;
            }

            // Sums the leader damage of every slot result in this one attack (3 and 5 give 8),
            // then keeps the sum only if it beats the previous best.
            var sum = 0;
            foreach (var combatPerSlotResult in allOutAttack.CombatPerSlotResults)
            {
                sum += combatPerSlotResult.LeaderResult.Damage;
            }

            if (CurrentScore < sum)
            {
                CurrentScore = sum;
            }
        }
    }

    public class TotalAllOutAttackDamageScoreCounter : ScoreCounterBase
    {
        [JsonConstructor]
        public TotalAllOutAttackDamageScoreCounter(PlayerNo playerNo) : base(playerNo)
        {
        }

        public override void HandleExecution(Duel duel, IExecution execution)
        {
            var allOutAttack = execution as AllOutAttack;

            if (allOutAttack == null || !IsTargetPlayerNo(allOutAttack.PlayerNo))
            {
                return;
            }

            // Adds every slot's leader damage to the score across all attacks, so two attacks
            // dealing 8 and 4 total 12.
            foreach (var combatPerSlotResult in allOutAttack.CombatPerSlotResults)
            {
                CurrentScore += combatPerSlotResult.LeaderResult.Damage;
            }
        }
    }
}
