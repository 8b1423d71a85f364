/*
 * Builds the timeline for one side's all-out character attacks, entirely in the constructor.
 * Per-card attack totals are counted first. Then each combat result, in list order, gets a cut-in
 * followed by an attack segment. That segment is an optional interrupt, the elimination combat
 * shot, and a progress counter and hit sound at the hit moment. Side cut-ins alternate starting
 * from the right, and the last attack gets a full character cut-in instead.
 */
using System.Collections.Generic;
using ClientMV.Presentation;
using EvtaRel.Duel;
using Melvezo;

namespace ClientMV.DuelScene {
    internal class AllOutAttackCharacterCombatShot : PresentationShotBase
    {
        private readonly CombatShotFactory combatShotFactory;
        private readonly bool              isMyAttack;

        /// <summary>
        /// Source of the combat results; their list order is the order the attacks are played in.
        /// </summary>
        private readonly AllOutAttackAttackerData<CombatPerSlotCharacterResult> attackerData;

        /// <summary>
        /// Per CardID, how many of that card's attacks have been built so far; it is incremented
        /// before each attack message, so the interrupt query sees a 1-based attack number.
        /// </summary>
        private readonly Dictionary<int, int> currentAttackCount = new Dictionary<int, int>();
        /// <summary>
        /// Per CardID, how many combat results in the whole list belong to that card.
        /// </summary>
        private readonly Dictionary<int, int> totalAttackCount   = new Dictionary<int, int>();
        private readonly float                leftCutInDuration;
        private readonly float                rightCutInDuration;
        /// <summary>
        /// Running 1-based count of attacks across all cards, sent as the progress counter.
        /// </summary>
        private          int                  combatShotCounter;

        public AllOutAttackCharacterCombatShot(
            bool isMyAttack,
            AllOutAttackAttackerData<CombatPerSlotCharacterResult> attackerData,
            float                                                  leftCutInDuration,
            float                                                  rightCutInDuration)
        {
            this.attackerData       = attackerData;
            this.isMyAttack         = isMyAttack;
            this.leftCutInDuration  = leftCutInDuration;
            this.rightCutInDuration = rightCutInDuration;

            this.combatShotFactory = GameSystem.FindModule<CombatShotFactory>();
            
            // Counts must exist before MakeCombatShots runs, because MakeCombatShot increments
            // currentAttackCount by key and the Dictionary indexer throws KeyNotFoundException for
            // a missing CardID.
            InitializeAttackCounts();

            MakeCombatShots();
        }

        private void InitializeAttackCounts()
        {
            // Example: results for card IDs 7, 7, 9 give totals {7: 2, 9: 1} and current counts
            // {7: 0, 9: 0}.
            foreach (var combat in this.attackerData.CombatResults)
            {
                var id = combat.Attacker.CardID;

                if (!this.currentAttackCount.ContainsKey(id))
                {
                    this.currentAttackCount[id] = 0;
                }

                if (!this.totalAttackCount.ContainsKey(id))
                {
                    this.totalAttackCount[id] = 1;
                }
                else
                {
                    this.totalAttackCount[id]++;
                }
            }
        }

        private void MakeCombatShots()
        {
            // Example with three results: the first gets a right side cut-in, the second a left
            // one, and the third the full character cut-in. An empty list adds nothing and leaves
            // duration unchanged.
            var isCurrentAttackRight = true;

            for (var i = 0; i < this.attackerData.CombatResults.Count; i++)
            {
                var isLastAttack = i == this.attackerData.CombatResults.Count - 1;

                // The cut-in is merged before the attack, so the attack's messages are timed from
                // the duration the cut-in's Merge returned.
                this.PlayCutIn(isLastAttack, isCurrentAttackRight, this.attackerData.CombatResults[i].Attacker.CardName);
                this.MakeCombatShot(this.attackerData.CombatResults[i]);

                isCurrentAttackRight = !isCurrentAttackRight;
            }
        }

        private void MakeCombatShot(CombatPerSlotCharacterResult combat)
        {
            this.combatShotCounter++;

            // Incremented before the message is built, so the second of card 7's two attacks is
            // queried as attack 2 of 2.
            this.currentAttackCount[combat.Attacker.CardID]++;

            this.MakeAttackMessage(combat);
        }

        private void PlayCutIn(bool isLastAttack, bool isRightSide, string characterName)
        {
            if (isLastAttack)
            {
                this.PlayCharacterCutIn(characterName);
            }
            else
            {
                this.PlaySideCutIn(characterName, isRightSide);
            }
        }

        private void PlayCharacterCutIn(string characterName)
        {
            this.duration =
                    this.Merge(new AllOutAttackPlayCharacterCutInShot(this.isMyAttack, characterName), this.duration);
        }

        private void PlaySideCutIn(string characterName, bool isRightSide)
        {
            // The left side uses leftCutInDuration and the right side uses rightCutInDuration.
            var cutInMsg = new AllOutAttackPlaySideCutInShot(
                    this.isMyAttack,
                    isRightSide == false ? this.leftCutInDuration : this.rightCutInDuration,
                    isRightSide,
                    characterName);

            this.duration = this.Merge(cutInMsg, this.duration);
        }

        private void MakeAttackMessage(CombatPerSlotCharacterResult combat)
        {
            var attacker = combat.Attacker;

            // Given the card, its attack number and its total, the query decides whether an
            // interrupt message plays before this attack. When it does, the attack is pushed back
            // by InterruptDuration.
            var canReorder = new BattleLineAttackInterruptQuery()
                             {
                                     CardID         = attacker.CardID,
                                     AttackCount    = this.currentAttackCount[attacker.CardID],
                                     TotalAttckCount = this.totalAttackCount[attacker.CardID]
                             };

            if (canReorder.Query(null))
            {
                this.messages.Add(
                        this.duration,
                        new BattleLineAttackInterruptMessage
                        {
                                CardID = attacker.CardID
                        });

                this.duration += canReorder.InterruptDuration;
            }

            // 2. Hit
            var aShot = this.combatShotFactory.CreateEliminationCombatShot(combat);

            // The value Merge returns is not used here. Instead the timeline advances by the
            // shot's hit timing, so the counter and hit sound below land on the hit.
            this.Merge(aShot, this.duration);
            this.duration += aShot.GetHitTiming();

            //4. 진행률 업데이트
            this.messages.Add(
                    this.duration,
                    new AllOutAttackPlayAttackCounterMessage
                    {
                            AttackCount  = this.combatShotCounter,
                            IsMyLeaders = this.isMyAttack,
                    });

            //5. 히트 사운드 출력
            this.messages.Add(
                    this.duration,
                    new AllOutAttackPlayHitOnomatopoeicMessage ()
                    {
                            IsMyLeaders = this.isMyAttack,
                    });

            // Fixed 0.1 s gap before the next attack's cut-in.
            this.duration += 0.1f;
        }
    }
}
