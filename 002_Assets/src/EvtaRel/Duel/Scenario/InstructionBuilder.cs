/*
 * Collects conditions, actions and a run count for one Instruction, intended for a using block.
 * PlayerNo, Turn, Step and Phase become conditions only when Dispose runs, after any conditions
 * added directly. The finished instruction is then appended to the Scenario or list given to the
 * constructor. AddEndPhase reads Phase and PlayerNo immediately, so those must be set before it is
 * called.
 */
using System.Collections.Generic;
using EvtaRel.Duel.Action;
using EvtaRel.Duel.Scenario.Condition;

namespace EvtaRel.Duel.Scenario {
    public class InstructionBuilder : System.IDisposable {
        public int? Step;
        public int? Turn;
        public PlayerNo? PlayerNo;
        public Phase? Phase;
        
        /// <summary>
        /// Only one of scenario and instructions is set, depending on the constructor used.
        /// </summary>
        private Scenario scenario;
        private List<Instruction> instructions;
        private Instruction instruction;
        
        public InstructionBuilder(Scenario scenario) {
            this.instruction = new Instruction();
            this.scenario = scenario;
        }
        
        public InstructionBuilder(List<Instruction> instructions) {
            this.instruction = new Instruction();
            this.instructions = instructions;
        }

        /// <summary>
        /// Each call appends the conditions and the instruction again, so Dispose must run once.
        /// Unset (null) properties add no condition. The Instruction's own PlayerNo and Phase
        /// properties are never set here.
        /// </summary>
        public void Dispose() {
            if(PlayerNo != null) {
                instruction.AddCondition(new IsTurnSide() {PlayerNo = PlayerNo.Value});
            }
            if(Turn != null) {
                instruction.AddCondition(new IsTurn() {Turn = Turn.Value});
            }
            if(Step != null) {
                instruction.AddCondition(new IsStep() {Step = Step.Value});
            }
            if(Phase != null) {
                instruction.AddCondition(new IsPhase() {Phase = Phase.Value});
            }
            
            if (scenario != null) {
                scenario.Add(instruction);
            }

            if (instructions != null) {
                instructions.Add(instruction);
            }
        }

        public void AddCondition(params ICondition[] conditions) {
            instruction.AddCondition(conditions);
        }

        public void AddAction(params IDuelAction[] actions) {
            instruction.AddAction(actions);
        }

        public void PlayCutscene(string dialogueKey, params string[] parameters) {
            instruction.PlayCutscene(dialogueKey, parameters);
        }

        public void PlayCutsceneNow(string dialogueKey, params string[] parameters) {
            instruction.PlayCutsceneNow(dialogueKey, parameters);
        }
        
        public void StopCutsceneSkipping() {
            instruction.StopCutsceneSkipping();
        }
        
        public void SetDuelFlagsOn(params DuelFlag[] flags) {
            instruction.SetDuelFlagsOn(flags);
        }

        public void SetDuelFlagsOff(params DuelFlag[] flags) {
            instruction.SetDuelFlagsOff(flags);
        }

        /// <summary>
        /// フェイズ進行(MainPhase/DrawPhase限定)
        /// </summary>
        public void AddEndPhase() {
            // When Phase is null, GetValueOrDefault gives default(Phase). An action is added only
            // if that default is MainPhase or DrawPhase, and it uses default(PlayerNo) when
            // PlayerNo is null.
            switch(Phase.GetValueOrDefault()) {
                case EvtaRel.Phase.MainPhase:
                    instruction.AddAction(new DuelActionEndMainPhase(PlayerNo.GetValueOrDefault(), false));
                    break;
                case EvtaRel.Phase.DrawPhase:
                    instruction.AddAction(new DuelActionEndDrawPhase(PlayerNo.GetValueOrDefault()));
                    break;
            }
        }

        /// <summary>
        /// 何回実行できるようにセットするか
        /// </summary>
        /// <param name="count">回数</param>
        public void SetPlayCount(int count = int.MaxValue) {
            instruction.Remains = count;
        }
    }
}
