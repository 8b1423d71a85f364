/*
 * Holds two ordered lists of Instruction objects: the main list, and one meant to run before the
 * duel starts. Builders and callers append to these lists. The collection methods walk only the
 * main list, so actions in the before-start list are not returned. RepeatScenario rearms used-up
 * instructions that carry an IsRepeatTurn condition.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using EvtaRel.Duel.Action;
using EvtaRel.Duel.Scenario.Condition;

namespace EvtaRel.Duel.Scenario {
    public class Scenario {
        public Scenario() {
            this.Instructions = new List<Instruction>();
            this.beforeStartDuelInsctruction = new List<Instruction>();
        }

        /// <summary>
        /// Each copy is a new plain Instruction that shares the source's condition and action
        /// lists. Subclass types such as RandomActionInstruction, and their overridden Validate and
        /// Process, are not kept.
        /// </summary>
        public Scenario(Scenario inputScenario) {
            this.Instructions = new List<Instruction>();
            this.beforeStartDuelInsctruction = new List<Instruction>();

            foreach(Instruction inputInstruction in inputScenario.Instructions) {
                this.Instructions.Add(new Instruction(inputInstruction));
            }
            
            foreach(Instruction inputInstruction in inputScenario.beforeStartDuelInsctruction) {
                this.beforeStartDuelInsctruction.Add(new Instruction(inputInstruction));
            }
        }

        /// <summary>
        /// Adopts the given list by reference, so later changes to it show up in Instructions.
        /// </summary>
        public Scenario(List<Instruction> instructions) {
            Instructions = instructions;
            beforeStartDuelInsctruction = new List<Instruction>();
        }

        [JsonProperty(ItemConverterType = typeof(TypeHandlingConverter<Instruction>))]
        public List<Instruction> Instructions { get; private set; }
        
        /// <summary>
        /// デュエル開始前に実行するインストラクション
        /// </summary>
        [JsonProperty(ItemConverterType = typeof(TypeHandlingConverter<Instruction>))]
        public List<Instruction> beforeStartDuelInsctruction { get; private set; }

        public void Add(Instruction instruction) {
            Instructions.Add(instruction);
        }
        
        public void Add(List<Instruction> instructions) {
            Instructions.AddRange(instructions);
        }

        public void AddBeforeStartDuel(Instruction instruction) {
            beforeStartDuelInsctruction.Add(instruction);
        }
        
        public void AddBeforeStartDuel(List<Instruction> instructions) {
            beforeStartDuelInsctruction.AddRange(instructions);
        }
        
        /// <summary>
        /// このシナリオに登録されているすべてのPlayCutsceneDuelアクションスクリプトを取得する
        /// </summary>
        public List<PlayCutsceneScript> GetPlayCutsceneDuelActions() {
            var playCutsceneDuelActions = new List<PlayCutsceneScript>();
            
            foreach(var instruction in Instructions) {
                playCutsceneDuelActions.AddRange(instruction.GetPlayCutsceneDuelActions());
            }

            return playCutsceneDuelActions;
        }

        /// <summary>
        /// 指定したクラスの行動を取得したい時に使用するためのメソッド
        /// </summary>
        public List<IDuelAction> GetDuelAction(System.Type type) {
            var actionScripts = new List<IDuelAction>();

            foreach(var instruction in Instructions) {
                // Dispatches virtually, so RandomActionInstruction also contributes matching
                // actions from its undrawn keys.
                actionScripts.AddRange(instruction.GetDuelAction(type));
            }

            return actionScripts;
        }

        //シナリオを再度実行できるようにするための処理
        //実行済みでIsRepeatTurn条件を持つインストラクションの残り回数を戻し、現在のターンとステップを記録する
        public void RepeatScenario(Duel duel) {
            // Only instructions whose Remains has reached zero or below are touched. Each
            // IsRepeatTurn condition found resets Remains to 1 and records the duel's current Turn
            // and CampaignStep on that condition. Instructions without such a condition stay used
            // up.
            foreach(var instruction in Instructions) {
                if(instruction.Remains > 0)
                    continue;

                foreach(ICondition condition in instruction.Conditions) {
                    if(condition is IsRepeatTurn isRepeatTurn) {
                        instruction.Remains = 1;
                        isRepeatTurn.AlreadyCheckTurn = duel.Turn;
                        isRepeatTurn.AlreadyCheckStep = duel.CampaignStep;
                    }
                }
            }
        }
    }
}
