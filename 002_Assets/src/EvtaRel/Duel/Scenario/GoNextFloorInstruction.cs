/*
 * Builds scripted instructions for non-PvP duels: each public method appends conditions,
 * cutscenes, flag changes and actions to this instance. MakeStepOverInstructions waits for the
 * enemy to die, sets the nowDoingStepChange flag and moves the duel to the next step.
 * EnemyLeaderSettingInstructions then swaps the enemy leader at that step's turn begin and clears
 * the flag, which ties the two together. The remaining methods build events that heal the player,
 * hand out the heal cards the UseHeal methods react to, change resources, or rebuild the enemy
 * deck.
 */
using System.Collections.Generic;

namespace EvtaRel.Duel.Scenario
{
    public class GoNextFloorInstruction : Instruction
    {
        /// <summary>
        /// MakeStepOverInstructions sets this just before it changes the step, and
        /// EnemyLeaderSettingInstructions clears it at the end. Because the step-over requires it
        /// off, the step-over cannot run again while a transition is pending.
        /// </summary>
        const DuelFlag nowDoingStepChange = DuelFlag.CampaignOnlyFlag6;
        private PlayerNo PLAYER;
        /// <summary>
        /// The Player2 default is overwritten in the constructor with the side opposite PLAYER.
        /// </summary>
        private PlayerNo ENEMY = PlayerNo.Player2;

        //(string) healCardSmall : 이벤트용 소형힐 리딤코드
        //(string) healCardMedium : 이벤트용 중형힐 리딤코드
        private string healCardSmall = "FirstAidEventOnly";
        private string healCardMedium = "RegenerativeSporeStoryOnly";

        //(int)healVauleDefault : 층수 진행 시 힐량
        //(int)healValueSmall : 이벤트 소형 힐 힐량
        //(int)healValueMedium : 이벤트 중형힐 힐량
        private int healVauleDefault = 200;
        private int healValueSmall = 400;
        private int healValueMedium = 1000;


        //(string)BGbattleField : 컷신 전장
        //(string)BGstair : 컷신 계단
        private string BGbattleField = "전장바꾸기:스타크타워";
        /// <summary>
        /// Most events play BGstair first and BGbattleField last to switch the background around
        /// the event, but GetLeaderHpRecover ends on the caller's cutscene instead.
        /// </summary>
        private string BGstair = "전장바꾸기:할렘뒷골목";



        /// <summary>
        /// 다음층을 위한 인스트럭션
        /// </summary>
        /// <param name="player"></param>
        public GoNextFloorInstruction(PlayerNo player)
        {
            PLAYER = player;
            ENEMY = PLAYER.GetOppositePlayerNo();
        }

        public override bool Validate(Duel duel)
        {
            // Any PvP duel type returns false, so these scripts are refused there.
            if (duel.DuelType.IsPvp())
            {
                return false;
            }
            return true;
        }

        public override List<EvtaRel.Duel.Action.IDuelAction> Process(Duel duel)
        {
            // This adds nothing to the base processing.
            var result = base.Process(duel);
            return result;
        }

        /// <summary>
        /// 다음 층으로 이동하며 덱을 교체해주는 인스트럭션. 
        /// currentStep : 현재 턴에 진입하는 step번호(int)
        /// </summary>
        /// <param name="currentStep"></param>
        public void MakeStepOverInstructions(int currentStep)
        {
            // Three conditions gate the step-over: the duel is at currentStep, no transition is
            // already running, and the enemy is dead.
            AddCondition(new Condition.IsStep { Step = currentStep });
            AddCondition(new Condition.IsFlagOff { Flag = nowDoingStepChange });

            AddCondition(new Condition.IsPlayerDead { PlayerNo = ENEMY });

            // These flags stay on until EnemyLeaderSettingInstructions clears them, so a step-over
            // with no matching leader setting leaves them on.
            SetDuelFlagsOn(DuelFlag.DisableTurnAnnouncement);

            PlayCutscene("미션오브젝티브숨기기");
            AddAction(new Action.DuelActionFinalBlowScript(PLAYER));
            PlayCutscene("상대HUD숨기기");
            AddAction(new Action.ClearCosmicCubeScript(PLAYER));
            AddAction(new Action.ClearBattlefieldScript(PLAYER));

            PlayCutscene("내핸드숨기기");

            SetDuelFlagsOn(DuelFlag.DisableAutoDraw);
            SetDuelFlagsOn(DuelFlag.SimpleDrawCard, DuelFlag.DisableDrawSound, DuelFlag.DisableDiscardSound);
            AddAction(new Action.ResetHandAndLibraryScript(PLAYER, new List<string>()));
            AddAction(new Action.DuelActionSetResourceDebug(ENEMY, 2));

            // The flag is set before the step moves, so the step-over conditions fail from here
            // on. For example, currentStep 2 moves the duel to step 3 at TurnEndPhase, which is
            // the step that a leader setting built with currentStep 3 waits for.
            SetDuelFlagsOn(nowDoingStepChange);
            AddAction(new Action.DuelActionSetStepAndPhaseScript(PLAYER, currentStep + 1, Phase.TurnEndPhase));
        }


        /// <summary>
        /// 다음 층으로 이동하며 적 리더 교체, 컷신 구현을 위한 인스트럭션. 
        /// currentStep : 현재 턴에 진입하는 step번호(int)
        /// leaderName : 바꿀 리더의 "한국어"로 적힌 이름(string), ex)"응고파스퀄레" 
        /// leaderHP : 바뀌는 리더의 체력(int)
        /// leaderChangeCutsceneName : 리더별로 달라지는 변신컷신의 이름(string)
        /// </summary>
        public void EnemyLeaderSettingInstructions(
            int totalStep,
            int startFloor,
            int currentStep,
            string leaderName,
            int leaderHP,
            string leaderChangeCutsceneName)
        {

            // The instruction's own Phase and an IsPhase condition are both set to TurnBeginPhase,
            // so it matches only at turn begin of that step.
            this.Phase = Phase.TurnBeginPhase;
            AddCondition(new Condition.IsPhase { Phase = Phase.TurnBeginPhase });

            AddCondition(new Condition.IsStep { Step = currentStep });

            AddAction(new Action.ChangeLeaderScript(ENEMY, leaderName, true, null, false, string.Empty));
            AddAction(new Action.SetLeaderMaxHpScript(ENEMY, leaderHP));
            PlayCutscene(leaderChangeCutsceneName);

            SetDuelFlagsOff(DuelFlag.DisableTurnAnnouncement);
            SetDuelFlagsOff(DuelFlag.DisableAutoDraw);
            // DisableTurnAnnouncement and DisableAutoDraw are cleared directly, while the three
            // draw flags set by the step-over are cleared through queued flag actions for PLAYER.
            AddAction(new Action.SetDuelFlagQueueScript(PLAYER, DuelFlag.SimpleDrawCard, false));
            AddAction(new Action.SetDuelFlagQueueScript(PLAYER, DuelFlag.DisableDrawSound, false));
            AddAction(new Action.SetDuelFlagQueueScript(PLAYER, DuelFlag.DisableDiscardSound, false));


            PlayCutscene("내핸드보이기");
            PlayCutscene("상대리더보이고HUD도켜기");
            // The objective cutscene gets floor, step and total as strings: startFloor 10,
            // currentStep 3 and totalStep 5 give "13", "3", "5".
            PlayCutscene("미션오브젝티브", (currentStep + startFloor).ToString(), currentStep.ToString(), totalStep.ToString());

            // Clearing the flag last lets MakeStepOverInstructions match again for the next floor.
            SetDuelFlagsOff(nowDoingStepChange);

        }


        /// <summary>
        /// This follows the same sequence as the other overload, except that the objective's second
        /// argument is currentStep plus offset.
        /// </summary>
        public void EnemyLeaderSettingInstructions(
            int offset,
            int totalStep,
            int startFloor,
            int currentStep,
            string leaderName,
            int leaderHP,
            string leaderChangeCutsceneName)
        {

            this.Phase = Phase.TurnBeginPhase;
            AddCondition(new Condition.IsPhase { Phase = Phase.TurnBeginPhase });

            AddCondition(new Condition.IsStep { Step = currentStep });

            AddAction(new Action.ChangeLeaderScript(ENEMY, leaderName, true, null, false, string.Empty));
            AddAction(new Action.SetLeaderMaxHpScript(ENEMY, leaderHP));
            PlayCutscene(leaderChangeCutsceneName);

            SetDuelFlagsOff(DuelFlag.DisableTurnAnnouncement);
            SetDuelFlagsOff(DuelFlag.DisableAutoDraw);
            AddAction(new Action.SetDuelFlagQueueScript(PLAYER, DuelFlag.SimpleDrawCard, false));
            AddAction(new Action.SetDuelFlagQueueScript(PLAYER, DuelFlag.DisableDrawSound, false));
            AddAction(new Action.SetDuelFlagQueueScript(PLAYER, DuelFlag.DisableDiscardSound, false));


            PlayCutscene("내핸드보이기");
            PlayCutscene("상대리더보이고HUD도켜기");
            // With startFloor 10, currentStep 3, offset 2 and totalStep 5, the arguments are "13",
            // "5", "5".
            PlayCutscene("미션오브젝티브", (currentStep + startFloor).ToString(), (currentStep + offset).ToString(), totalStep.ToString());

            SetDuelFlagsOff(nowDoingStepChange);

        }

        /// <summary>
        /// 소형 회복카드 사용 시 치유효과를 위한 Instruction
        /// </summary>
        public void UseHealSmallCard()
        {
            // A repeat-turn condition starting at turn 1 with interval 1 is paired with a check
            // that PLAYER used healCardSmall in the current turn, and the action restores
            // healValueSmall, 400.
            this.AddCondition(new Condition.IsRepeatTurn { StartTurn = 1, Interval = 1 });
            this.AddCondition(new Condition.IsUseActionCardAtCurrentTurn { PlayerNo = PLAYER, CardName = healCardSmall });
            AddAction(new Action.SetLeaderHpRecoverScript(PLAYER, healValueSmall));
        }

        /// <summary>
        /// 중형 회복카드 사용 시 치유효과를 위한 Instruction
        /// </summary>
        public void UseHealMediumCard()
        {
            // This uses the same pattern as UseHealSmallCard, keyed to healCardMedium and
            // restoring healValueMedium, 1000.
            this.AddCondition(new Condition.IsRepeatTurn { StartTurn = 1, Interval = 1 });
            this.AddCondition(new Condition.IsUseActionCardAtCurrentTurn { PlayerNo = PLAYER, CardName = healCardMedium });
            AddAction(new Action.SetLeaderHpRecoverScript(PLAYER, healValueMedium));
        }

        /// <summary>
        /// 주인공 리더 체력 회복 이벤트 구현
        /// </summary>
        /// <param name="currentStep"></param>
        public void NightNurseHeal(int currentStep)
        {
            AddCondition(new Condition.IsStep { Step = currentStep });
            PlayCutscene(BGstair);
            PlayCutscene("이벤트:나이트너스");
            // This event recovers a fixed 10000 rather than one of the heal fields.
            AddAction(new Action.SetLeaderHpRecoverScript(PLAYER, 10000));
            PlayCutscene("이벤트:나이트너스로그");
            PlayCutscene(BGbattleField);
        }


        /// <summary>
        /// 기본 체력회복 후 소형 회복카드 지급 컷신 연출
        /// </summary>
        /// <param name="currentStep"></param>
        public void GetCardHealSmall(int currentStep)
        {
            AddCondition(new Condition.IsStep { Step = currentStep });
            PlayCutscene(BGstair);
            // Each of these events first recovers healVauleDefault, 200, and then adds its own
            // reward. Here one healCardSmall goes to the hand, the same ID UseHealSmallCard reacts
            // to, so renaming it changes both.
            AddAction(new Action.SetLeaderHpRecoverScript(PLAYER, healVauleDefault));
            PlayCutscene("이벤트:체력기본회복로그");
            PlayCutscene("이벤트:회복카드소");
            AddAction(new Action.AddHandCardScript(PLAYER, healCardSmall, 1, true));
            PlayCutscene(BGbattleField);
        }


        /// <summary>
        /// 기본 체력회복 후 중형 회복카드 지급 컷신 연출
        /// </summary>
        /// <param name="currentStep"></param>
        public void GetCardHealMedium(int currentStep)
        {
            AddCondition(new Condition.IsStep { Step = currentStep });
            PlayCutscene(BGstair);
            AddAction(new Action.SetLeaderHpRecoverScript(PLAYER, healVauleDefault));
            PlayCutscene("이벤트:체력기본회복로그");
            PlayCutscene("이벤트:회복카드중");
            AddAction(new Action.AddHandCardScript(PLAYER, healCardMedium, 1, true));
            PlayCutscene(BGbattleField);
        }

        /// <summary>
        /// Heals by healVauleDefault and plays the caller's cutscene last, without switching back
        /// to BGbattleField.
        /// </summary>
        public void GetLeaderHpRecover(int currentStep, string cutscene)
        {
            AddCondition(new Condition.IsStep { Step = currentStep });
            PlayCutscene(BGstair);
            AddAction(new Action.SetLeaderHpRecoverScript(PLAYER, healVauleDefault));
            PlayCutscene("이벤트:체력기본회복로그");
            PlayCutscene(cutscene);
        }

        public void BorrowCard(int currentStep, string cardName)
        {
            this.AddCondition(new Condition.IsStep { Step = currentStep });
            // With IsContain false, this matches only when cardName is not already in PLAYER's
            // deck, so repeated checks do not keep adding the single copy.
            this.AddCondition(new Condition.CheckCardInDeck { PlayerNo = PLAYER, CardName = cardName, IsContain = false });
            this.AddAction(new Action.AddCardToLibraryScript(PLAYER, cardName, 1, false));
        }

        public void GetCosmicShard(int currentStep)
        {
            AddCondition(new Condition.IsStep { Step = currentStep });
            PlayCutscene(BGstair);
            AddAction(new Action.SetLeaderHpRecoverScript(PLAYER, healVauleDefault));
            PlayCutscene("이벤트:체력기본회복로그");
            PlayCutscene("이벤트:자원획득");
            // Passes 6 as PLAYER's resource after the default heal.
            AddAction(new Action.DuelActionSetResourceDebug(PLAYER, 6));
            PlayCutscene("이벤트:자원획득로그");
            PlayCutscene(BGbattleField);
        }

        public void ClearEnemyShard(int currentStep)
        {
            AddCondition(new Condition.IsStep { Step = currentStep });
            PlayCutscene(BGstair);
            AddAction(new Action.SetLeaderHpRecoverScript(PLAYER, healVauleDefault));
            PlayCutscene("이벤트:체력기본회복로그");
            // The enemy's resource is set to 0 before the following cutscene plays.
            AddAction(new Action.DuelActionSetResourceDebug(ENEMY, 0));
            PlayCutscene("이벤트:자원탈취");
            PlayCutscene(BGbattleField);
        }

        public void ChangeOpponentDeck(int step, List<string> cardNames)
        {
            AddCondition(new Condition.IsStep { Step = step });
            // Enemy cards are removed before any are added, and the draw comes last after the
            // library is filled. Each name adds one copy, so a name listed twice adds two.
            AddAction(new Action.RemoveAllCardScript(ENEMY));
            foreach (var cardName in cardNames)
            {
                AddAction(new Action.AddCardToLibraryScript(ENEMY, cardName, 1, false));
            }
            AddAction(new Action.DrawCardToMaxScript(ENEMY, new List<string>()));
        }
    }
}
