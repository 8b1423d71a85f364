/*
 * Describes one player's all-out attack: per-slot results against the leader, the attacking
 * character names, whether the leader died and which line directions formed. On execution it
 * records a LineAttack objective for the attacker under a key built from the direction flags. It
 * then stores the last attacking character's name on the duel and finally passes itself to
 * duel.CountScore.
 */
using EvtaRel.Data;
using EvtaRel.Duel.Score;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;

namespace EvtaRel.Duel.Execution
{
    class AllOutAttack : ExecutionBase
    {
        [JsonProperty]
        public readonly PlayerNo PlayerNo;
        [JsonProperty]
        public readonly List<CombatPerSlotLeaderResult>  CombatPerSlotResults;
        [JsonProperty]
        public readonly List<string> CharacterNameList;
        [JsonProperty]
        public readonly bool LeaderDead;
        [JsonProperty]
        public readonly bool IsAttackPlayerFullHp;
        [JsonProperty]
        public readonly bool PlayPresentation;


        [JsonProperty]
        public readonly bool Horizontal;
        [JsonProperty]
        public readonly bool Vertical;
        [JsonProperty]
        public readonly bool Diagonal;

        /// <summary>
        /// Turns presentation on and sets all three direction flags to false, so an attack built
        /// this way is recorded under an empty key.
        /// </summary>
        public AllOutAttack(PlayerNo playerNo, List<CombatPerSlotLeaderResult> combatPerSlotResults, List<string> characterNameList, bool leaderDead, bool isAttackPlayerFullHp)
            : this(playerNo, combatPerSlotResults, characterNameList, leaderDead, isAttackPlayerFullHp, true, false, false, false)
        {
        }

        [JsonConstructor]
        public AllOutAttack(PlayerNo playerNo, List<CombatPerSlotLeaderResult> combatPerSlotResults, List<string> characterNameList, bool leaderDead, bool isAttackPlayerFullHp, bool playPresentation,
            bool horizontal, bool vertical, bool diagonal)
        {
            this.PlayerNo = playerNo;
            this.CombatPerSlotResults = combatPerSlotResults;
            this.CharacterNameList = characterNameList;
            this.LeaderDead = leaderDead;
            this.IsAttackPlayerFullHp = isAttackPlayerFullHp;
            this.PlayPresentation = playPresentation;
            this.Horizontal = horizontal;
            this.Vertical = vertical;
            this.Diagonal = diagonal;

        }

        public override void Execute(Duel duel)
        {
            // The key always lists directions in the order Vertical, Horizontal, Diagonal,
            // comma-separated. Example: Horizontal and Diagonal set gives "Horizontal,Diagonal";
            // all three give "Vertical,Horizontal,Diagonal"; none gives an empty string.
            var line = String.Empty;
            if (Vertical)
            {
                line += "Vertical";
            }
            if (Horizontal)
            {
                if (line.Length > 0)
                {
                    line += ",";
                }
                line += "Horizontal";
            }

            if (Diagonal)
            {
                if (line.Length > 0)
                {
                    line += ",";
                }
                line += "Diagonal";
            }

            var player = duel.GetPlayer(this.PlayerNo);
            player.Records.Increase(ObjectiveType.LineAttack, line, 1);
            // Enumerable.Last throws InvalidOperationException on an empty list, so
            // CharacterNameList needs at least one name.
            duel.LastAttackerName = CharacterNameList.Last();

            // Runs after the record and attacker name are updated, so scoring sees both.
            duel.CountScore(this);
        }
    }
}
