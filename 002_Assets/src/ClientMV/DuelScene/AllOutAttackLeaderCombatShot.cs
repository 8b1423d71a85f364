/*
 * Builds the timeline of one side's leader all-out attack. The constructor first counts each
 * card's attacks, then walks the combat results in order, playing a cut-in and then the attack for
 * each while advancing the shared duration. Side cut-ins alternate right and left, and the last
 * attack may instead get a character cut-in and a finish or smash sequence. Interrupts, the attack
 * counter and hit effects are timed against each combat shot's hit.
 */
using ClientMV.Presentation;
using EvtaRel.Duel;
using IxmeZa;
using System.Collections.Generic;

namespace ClientMV.DuelScene
{
    class AllOutAttackLeaderCombatShot : PresentationShotBase
    {
        private CombatShotFactory combatShotFactory;
        private AllOutAttackAttackerData<CombatPerSlotLeaderResult> attackerData;

        /// <summary>
        /// Per card ID, the attacks scheduled so far; it starts at 0 and is raised just before each
        /// attack message, so a card's first attack reads 1.
        /// </summary>
        private Dictionary<int, int> currentAttackCount = new Dictionary<int, int>();
        /// <summary>
        /// Per card ID, the attacks in the whole sequence; a card found in three results maps to 3.
        /// </summary>
        private Dictionary<int, int> totalAttackCount = new Dictionary<int, int>();

        private bool isAttackerMyLeader;
        private bool isFinish;
        private bool isPerfect;
        private float leftCutInDuration;
        private float rightCutInDuration;
        private bool showCutIn;
        private bool showCharacterCutIn;
        private bool showKO;

        private Duel currentDuel;

        private int combatShotCounter;

        public AllOutAttackLeaderCombatShot(bool isAttackerMyLeader, AllOutAttackAttackerData<CombatPerSlotLeaderResult> attackerData, bool isFinish, bool isPerfect, 
            float leftCutInDuration, float rightCutInDuration, bool showCutIn, bool showCharacterCutIn, bool showKO, Duel currentDuel)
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

            // Must come before MakeCombatShots, because both dictionaries are read by card ID
            // there and a missing key would throw.
            InitializeAttackCounts();
            
            MakeCombatShots();
        }

        private void InitializeAttackCounts()
        {
            foreach (var combat in attackerData.CombatResults)
            {
                var attackCardID = combat.Attacker.CardID;

                if (!currentAttackCount.ContainsKey(attackCardID))
                {
                    currentAttackCount[attackCardID] = 0;
                }

                if (!totalAttackCount.ContainsKey(attackCardID))
                {
                    totalAttackCount[attackCardID] = 1;
                }
                else
                {
                    totalAttackCount[attackCardID]++;
                }
            }
        }

        private void MakeCombatShots()
        {
            // Starts on the right and flips after every result, so results 0, 2 and 4 use
            // rightCutInDuration and results 1 and 3 use leftCutInDuration.
            var isRightSide = true;

            for (var i = 0; i < attackerData.CombatResults.Count; i++)
            {
                var isLastAttack = i == attackerData.CombatResults.Count - 1;

                PlayCutIn(isLastAttack, isRightSide, attackerData.CombatResults[i].Attacker.CardName);
                MakeCombatShot(attackerData.CombatResults[i], isLastAttack);

                isRightSide = !isRightSide;
            }
        }

        private void MakeCombatShot(CombatPerSlotLeaderResult combat, bool isLastAttack)
        {
            combatShotCounter++;
            // For a card with two attacks, its first result sends AttackCount 1 and its second
            // sends 2, each against a total of 2.
            currentAttackCount[combat.Attacker.CardID]++;

            // Merged at the current time, before MakeAttackMessage advances duration, so the
            // sequence starts with the last attack.
            if (isLastAttack && showKO)
            {
                PlayLastAttackOnomatopoeic();
            }

            MakeAttackMessage(combat, isLastAttack);
        }

        private void PlayLastAttackOnomatopoeic()
        {
            // Finishing attacks get the finish sequence with the perfect flag and others get the
            // smash sequence; both have zero presentation length, and Merge's return is not kept
            // here.
            if (isFinish)
            {
                var allOutAttackPlayFinishSequenceShot = new AllOutAttackPlayFinishSequenceShot(isAttackerMyLeader, presentationDuration: 0, isPerfect: isPerfect);
                Merge(allOutAttackPlayFinishSequenceShot, duration);
            }
            else
            {
                var allOutAttackPlaySmashSequenceShot = new AllOutAttackPlaySmashSequenceShot(isAttackerMyLeader, presentationDuration: 0);
                Merge(allOutAttackPlaySmashSequenceShot, duration);
            }
        }

        /// <summary>
        /// Nothing plays without showCutIn. The last attack gets a character cut-in when
        /// showCharacterCutIn is set; every other case gets a side cut-in.
        /// </summary>
        private void PlayCutIn(bool isLastAttack, bool isRightSide, string characterName)
        {
            if (showCutIn)
            {
                if (isLastAttack && showCharacterCutIn)
                {
                    // The feature value is read only on this stage ID: 0 picks the voiced cut-in
                    // and any other value the silent one, while other stages always get the silent
                    // one.
                    if(currentDuel.StageID == 100000)
                    {
                        if((int)Melvezo.FeatureMatrix.Get("UseAllOutAttackCharacterCutInVoice") == 0)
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
                        PlayCharacterCutIn(characterName);
                    }
                }
                else
                {
                    PlaySideCutIn(characterName, isRightSide);
                }
            }
        }

        private void PlayCharacterCutIn(string characterName)
        {
            duration = Merge(new AllOutAttackPlayCharacterCutInShot(isAttackerMyLeader, characterName), duration);
        }

        private void PlayCharacterCutInWithVoice(string characterName)
        {     
            AllOutAttackCharacterVoiceSpeech voiceSpeech;
            switch (characterName)
            {
                case "CaptainAmericaStevenSteveRogers":
                    // This one card name passes the fixed value 3 as the last argument, where all
                    // other names pass the duel's type.
                    voiceSpeech = new AllOutAttackCharacterVoiceSpeech(characterName, isAttackerMyLeader, VoiceHelper.VoiceType.General, 3);
                    break;
                default:
                    voiceSpeech = new AllOutAttackCharacterVoiceSpeech(characterName, isAttackerMyLeader, VoiceHelper.VoiceType.General, currentDuel.DuelType);
                    break;
            }
                      
            duration = Merge(new AllOutAttackPlayCharacterCutInShot(isAttackerMyLeader, characterName, voiceSpeech), duration);
        }

        private void PlaySideCutIn(string characterName, bool isRightSide)
        {
            duration = Merge(new AllOutAttackPlaySideCutInShot(isAttackerMyLeader, isRightSide ? rightCutInDuration : leftCutInDuration, isRightSide, characterName), duration);
        }

        private void MakeAttackMessage(CombatPerSlotLeaderResult combat, bool isLastAttack)
        {
            var attacker = combat.Attacker;

            var attackInterruptQuery = new BattleLineAttackInterruptQuery
            {
                CardID = attacker.CardID,
                AttackCount = currentAttackCount[attacker.CardID],
                TotalAttckCount = totalAttackCount[attacker.CardID],
            };

            if (attackInterruptQuery.Query())
            {
                messages.Add(duration, new BattleLineAttackInterruptMessage { CardID = attacker.CardID });
                duration += attackInterruptQuery.InterruptDuration; // Wait until attack interrupt animation is finished
            }

            // The combat shot is merged at the current time, but duration then moves only by its
            // hit timing, so the counter and hit messages fire at the hit rather than after the
            // whole shot.
            var attackShot = combatShotFactory.CreateShot(combat, isLastAttack);
            Merge(attackShot, duration);
            var timing = attackShot.GetHitTiming();
            duration += timing;

            messages.Add(duration, new AllOutAttackPlayAttackCounterMessage { AttackCount = combatShotCounter, IsMyLeaders = isAttackerMyLeader });
            messages.Add(duration, new AllOutAttackPlayHitOnomatopoeicMessage { IsMyLeaders = isAttackerMyLeader });

            // A 0.1 gap follows each hit; without cut-ins a further 0.5 is added, so each attack
            // then gets 0.6 after its hit.
            duration += 0.1f;

            if (!showCutIn)
            {
                duration += 0.5f;
            }
        }
    }
}
