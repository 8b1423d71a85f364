/*
 * Builds the timeline of an all-out attack. For each combat result in order, it schedules an
 * optional cut-in, then the combat shot and its timed messages, and on the last attack a finish or
 * smash sequence. Timing is carried in the inherited duration value, which each step reads as its
 * start time and then moves forward. Per-card counts are filled before any shot is made, because
 * each attack message reports how many times that card has attacked so far and in total.
 */
using System.Collections.Generic;
using ClientMV.Data;
using ClientMV.Presentation;
using Melvezo;
using IxmeZa;
using EvtaRel;
using EvtaRel.Duel;

namespace ClientMV.DuelScene
{
    class AllOutAttackCombatShot : PresentationShotBase
    {
        /// <summary>
        /// Per CardID: how many attacks have been scheduled so far, and how many attacks the card
        /// makes in the whole sequence.
        /// </summary>
        Dictionary<int, int> currentAttackCount = new Dictionary<int, int>();
        Dictionary<int, int> totalAttackCount = new Dictionary<int, int>();

        CombatShotFactory combatShotFactory;
        AllOutAttackAttackerData attackerData;
        bool isAttackerMyLeader;
        bool isFinish;
        bool isPerfect;
        float leftCutInDuration;
        float rightCutInDuration;
        bool showCutIn;
        bool showCharacterCutIn;
        bool showKO;

        Duel currentDuel;
        /// <summary>
        /// Runs across all attackers, so it numbers attacks 1, 2, 3 and onward regardless of which
        /// card attacks.
        /// </summary>
        int combatShotCounter = 0;

        public AllOutAttackCombatShot(bool isAttackerMyLeader, AllOutAttackAttackerData attackerData,
                             bool isFinish, bool isPerfect,
                             float leftCutInDuration, float rightCutInDuration,
                             bool showCutIn, bool showCharacterCutIn, bool showKO,
                             Duel currentDuel)
        {
            this.attackerData = attackerData;
            this.isAttackerMyLeader = isAttackerMyLeader;
            this.isFinish = isFinish;
            this.isPerfect = isPerfect;
            this.leftCutInDuration = leftCutInDuration;
            this.rightCutInDuration = rightCutInDuration;
            this.showCutIn = showCutIn;
            this.showCharacterCutIn = showCharacterCutIn;
            this.showKO = showKO;
            this.currentDuel = currentDuel;

            combatShotFactory = Melvezo.GameSystem.FindModule<CombatShotFactory>();

            InitializeAttackCounts();

            MakeCombatShots();
        }

        private void InitializeAttackCounts()
        {
            foreach (var combat in attackerData.CombatResults)
            {
                var cardId = combat.Attacker.CardID;

                // The current count starts at 0 and the total counts occurrences; for results A,
                // B, A the totals are A=2 and B=1.
                if (!currentAttackCount.ContainsKey(cardId)) currentAttackCount[cardId] = 0;

                if (!totalAttackCount.ContainsKey(cardId)) totalAttackCount[cardId] = 1;
                else totalAttackCount[cardId] += 1;
            }
        }

        private void MakeCombatShots()
        {
            // Side cut-ins alternate sides, starting on the right for the first attack.
            bool isCharacterCutInRightSide = true;

            for (int i = 0; i < attackerData.CombatResults.Count; ++i)
            {
                bool isLastAttack = (i == attackerData.CombatResults.Count - 1);

                PlayCutIn(isLastAttack, isCharacterCutInRightSide, attackerData.CombatResults[i].Attacker.CardName);
                MakeCombatShot(attackerData.CombatResults[i], isLastAttack);

                isCharacterCutInRightSide = !isCharacterCutInRightSide;
            }
        }

        private void MakeCombatShot(CombatPerSlotLeaderResult combat, bool isLastAttack)
        {
            combatShotCounter++;
            // The count is incremented before the message is built, so a card's first attack
            // reports AttackCount 1. If card A attacks twice, its queries read 1 of 2 and then 2
            // of 2.
            currentAttackCount[combat.Attacker.CardID]++;

            if (isLastAttack && showKO)
            {
                PlayLastAttackOnomatopoeic();
            }

            MakeAttackMessage(combat, isLastAttack);
        }

        private void PlayLastAttackOnomatopoeic()
        {
            if (isFinish)
            {
                var onomatopoeicShot = new AllOutAttackPlayFinishSequenceShot(isAttackerMyLeader, 0.0f, isPerfect);
                // Merged at the current time without storing Merge's return value in duration, so
                // the sequence starts with the final attack and does not delay what follows.
                Merge(onomatopoeicShot, duration);
            }
            else
            {
                var onomatopoeicShot = new AllOutAttackPlaySmashSequenceShot(isAttackerMyLeader, 0.0f);
                Merge(onomatopoeicShot, duration);
            }
        }

        private void PlayCutIn(bool isLastAttack, bool isRightSide, string characterName)
        {
            // With cut-ins off, nothing is added. The last attack gets a full character cut-in
            // only when showCharacterCutIn is set; otherwise it gets a side cut-in like the other
            // attacks.
            if (!showCutIn) return;

            if (isLastAttack && showCharacterCutIn)
            {
                // The voiced cut-in needs both the stage ID check and a feature value of 0.
                bool useAllOutAttackVoice = ((int)Melvezo.FeatureMatrix.Get("UseAllOutAttackCharacterCutInVoice") == 0);
                if (currentDuel.StageID == 100000 && useAllOutAttackVoice)
                {
                    PlayCharacterCutInWithVoice(characterName);
                }
                else
                {
                    PlayCharacterCutIn(characterName);
                }
            }
            else
            {
                PlaySideCutIn(characterName, isRightSide);
            }
        }

        private void PlayCharacterCutIn(string characterName)
        {
            var cutInShot = new AllOutAttackPlayCharacterCutInShot(isAttackerMyLeader, characterName);
            duration = Merge(cutInShot, duration);
        }

        private void PlayCharacterCutInWithVoice(string characterName)
        {
            AllOutAttackCharacterVoiceSpeech voice ;
            switch (characterName)
            {
                case "CaptainAmericaStevenSteveRogers":
                    // This one character name passes a fixed 3 where all other names pass the duel
                    // type.
                    voice = new AllOutAttackCharacterVoiceSpeech(characterName, isAttackerMyLeader, VoiceHelper.VoiceType.General,3);
                    break;
                default:
                    voice = new AllOutAttackCharacterVoiceSpeech(characterName, isAttackerMyLeader, VoiceHelper.VoiceType.General, currentDuel.DuelType);
                    break;
            }
            var cutInShot = new AllOutAttackPlayCharacterCutInShot(isAttackerMyLeader, characterName, voice);
            duration = Merge(cutInShot, duration);
        }

        private void PlaySideCutIn(string characterName, bool isRightSide)
        {
            // Right-side cut-ins use rightCutInDuration and left-side ones use leftCutInDuration.
            var cutInShot = new AllOutAttackPlaySideCutInShot(isAttackerMyLeader,
                                              isRightSide ? rightCutInDuration : leftCutInDuration,
                                              isRightSide,
                                              characterName);
            duration = Merge(cutInShot, duration);
        }


        void MakeAttackMessage(CombatPerSlotLeaderResult combat, bool isLastAttack)
        {
            var attacker = combat.Attacker;

            BattleLineAttackInterruptQuery query = new BattleLineAttackInterruptQuery
            {
                CardID = attacker.CardID,
                AttackCount = currentAttackCount[attacker.CardID],
                TotalAttckCount = totalAttackCount[attacker.CardID]
            };
            // When the interrupt query succeeds, an interrupt message is posted at the current
            // time and the attack is pushed back by the interrupt's duration.
            if (query.Query())
            {
                messages.Add(duration, new BattleLineAttackInterruptMessage { CardID = attacker.CardID });
                duration += query.InterruptDuration;
            }

            CombatShotBase combatShot = combatShotFactory.CreateShot(combat, isLastAttack);
            Merge(combatShot, duration);
            // The counter and hit messages are placed at the hit time. Starting at 2.0 with a hit
            // timing of 0.4, both land at 2.4, and the next step begins at 2.5, or at 3.0 when
            // cut-ins are off.
            duration += combatShot.GetHitTiming();

            messages.Add(duration, new AllOutAttackPlayAttackCounterMessage { AttackCount = combatShotCounter, IsMyLeaders = isAttackerMyLeader });
            messages.Add(duration, new AllOutAttackPlayHitOnomatopoeicMessage { IsMyLeaders = isAttackerMyLeader});

            duration += 0.1f;

            if (!showCutIn)
                duration += 0.5f;
        }
    }
}
