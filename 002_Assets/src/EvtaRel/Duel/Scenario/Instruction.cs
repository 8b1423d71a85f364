/*
 * Holds one scenario step: a list of conditions checked against a Duel and a list of duel actions
 * to run when they all pass. The constructors build common condition sets from player side, turn,
 * wave and phase, and the helper methods append ready-made actions for cutscenes, duel flags and
 * ending a phase. Remains is a serialized run counter that Scenario.RepeatScenario resets.
 * Validate and Process are virtual hooks, and subclasses such as RandomActionInstruction use them
 * to produce actions at run time.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using EvtaRel.Duel.Action;
using EvtaRel.Duel.Scenario.Condition;

namespace EvtaRel.Duel.Scenario {
    public class Instruction {
        /// <summary>
        /// Every condition-building constructor chains here, so AddCondition and AddAction always
        /// have a list to append to.
        /// </summary>
        public Instruction() {
            Conditions = new List<ICondition>();
            Actions = new List<IDuelAction>();
        }

        /// <summary>
        /// The copy takes references, not copies: both instructions share the same Conditions and
        /// Actions lists, so adding to either one changes both.
        /// </summary>
        public Instruction(Instruction inputInstruction) {
            Conditions = inputInstruction.Conditions;
            Actions = inputInstruction.Actions;
            PlayerNo = inputInstruction.PlayerNo;
            Phase = inputInstruction.Phase;
            Remains = inputInstruction.Remains;
        }

        /// <summary>
        /// The turn number is kept only inside the IsTurn condition, not in a property.
        /// CheckConditions tests the conditions in the order added: side, turn, phase.
        /// </summary>
        public Instruction(PlayerNo playerNo, int turn, Phase phase) : this() {
            this.PlayerNo = playerNo;
            this.Phase = phase;
            AddCondition(new IsTurnSide() {PlayerNo = playerNo});
            AddCondition(new IsTurn() {Turn = turn});
            AddCondition(new IsPhase() {Phase = phase});
        }

        public Instruction(PlayerNo playerNo, Phase phase) : this() {
            this.PlayerNo = playerNo;
            this.Phase = phase;
            AddCondition(new IsTurnSide() {PlayerNo = playerNo});
            AddCondition(new IsPhase() {Phase = phase});
        }
        
        public Instruction(PlayerNo playerNo, Wave.Number waveNumber, Phase phase) : this() {
            this.PlayerNo = playerNo;
            this.Phase = phase;
            AddCondition(new IsTurnSide() {PlayerNo = playerNo});
            AddCondition(new IsPhase() {Phase = phase});
            AddCondition(new IsWaveNum() {WaveNumber = waveNumber});
        }
        
        /// <summary>
        /// No IsTurnSide condition is added, so PlayerNo keeps its default value, and AddEndPhase
        /// uses that default.
        /// </summary>
        public Instruction(Wave.Number waveNumber, Phase phase) : this() {
            this.Phase = phase;
            AddCondition(new IsPhase() {Phase = phase});
            AddCondition(new IsWaveNum() {WaveNumber = waveNumber});
        }
        
        /// <summary>
        /// Neither PlayerNo nor Phase is set, so AddEndPhase adds nothing unless the default Phase
        /// happens to be MainPhase or DrawPhase.
        /// </summary>
        public Instruction(Wave.Number waveNumber, int waveTurn) : this() {
            AddCondition(new IsWaveNum() {WaveNumber = waveNumber});
            AddCondition(new IsWaveTurn() {WaveTurn = waveTurn});
        }
        
        public Instruction(Wave.Number waveNumber, int waveTurn, PlayerNo playerNo, Phase phase) : this() {
            this.PlayerNo = playerNo;
            this.Phase = phase;
            AddCondition(new IsWaveNum() {WaveNumber = waveNumber});
            AddCondition(new IsWaveTurn() {WaveTurn = waveTurn});
            AddCondition(new IsTurnSide() {PlayerNo = playerNo});
            AddCondition(new IsPhase() {Phase = phase});
        }

        /// <summary>
        /// The action flips the same flag it tests. With value true, the instruction fires only
        /// while the flag is on and then turns it off, so it cannot pass again until something sets
        /// the flag back on. The default repeat of 9999 lets that cycle recur.
        /// </summary>
        public Instruction(PlayerNo playerNo, Phase phase, DuelFlag flag, bool value, int repeat = 9999) : this() {
            this.PlayerNo = playerNo;
            this.Phase = phase;
            AddCondition(new IsTurnSide() {PlayerNo = playerNo});
            AddCondition(new IsPhase() {Phase = phase});
            if(value) {
                AddCondition(new IsFlagOn() {Flag = flag});
            } else {
                AddCondition(new IsFlagOff() {Flag = flag});
            }

            AddAction(new SetDuelFlagScript(playerNo, flag, !value));
            Remains = repeat;
        }
        
        /// <summary>
        /// 何回実行できるか
        /// </summary>
        [JsonProperty]
        public int Remains = 1;
        
        [JsonProperty(ItemConverterType = typeof(TypeHandlingConverter<ICondition>))]
        public List<ICondition> Conditions { get; private set; }
        [JsonProperty(ItemConverterType = typeof(TypeHandlingConverter<IDuelAction>))]
        public List<IDuelAction> Actions { get; private set; }
        [JsonProperty(ItemConverterType = typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
        public PlayerNo PlayerNo { get; set; }
        [JsonProperty(ItemConverterType = typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
        public Phase Phase { get; set; }

        public void AddCondition(params ICondition[] conditions) {
            Conditions.AddRange(conditions);
        }
        
        public void AddCondition(List<ICondition> conditions) {
            Conditions.AddRange(conditions);
        }

        public void AddAction(params IDuelAction[] actions) {
            Actions.AddRange(actions);
        }
        
        public void AddAction(List<IDuelAction> actions) {
            Actions.AddRange(actions);
        }

        /// <summary>
        /// キーを指定したダイアログ再生を追加する
        /// </summary>
        public void PlayCutscene(string dialogueKey, params string[] parameters) {
            // Always targets Player1, whatever PlayerNo this instruction holds.
            AddAction(new PlayCutsceneByKey(PlayerNo.Player1, dialogueKey, parameters));
        }

        /// <summary>
        /// ダイアログ即時再生を追加する
        /// </summary>
        public void PlayCutsceneNow(string dialogueKey, params string[] parameters) {
            AddAction(new PlayCutsceneNowScript(PlayerNo.Player1, dialogueKey, parameters));
        }
        
        /// <summary>
        /// イベントスキップを止めるダイアログ再生を追加する
        /// </summary>
        public void StopCutsceneSkipping() {
            // Adds a battlefield-dialogue cutscene with a fixed key, a fixed JSON payload and no
            // parameters.
            AddAction(new PlayCutsceneScript(PlayerNo.Player1, CutsceneType.BattlefieldDialogue, "STOP_SKIPPING", "[{\"$type\":\"StopSkipping\"}]", new string[0]));
        }

        /// <summary>
        ///インストラクションに対してフラグをオンにする挙動を追加する
        /// </summary>
        public void SetDuelFlagsOn(params DuelFlag[] flags) {
            foreach(DuelFlag flag in flags) {
                // One SetDuelFlagScript per flag, in argument order, each for Player1. An empty
                // call adds nothing.
                AddAction(new SetDuelFlagScript(PlayerNo.Player1, flag, true));
            }
        }

        /// <summary>
        ///インストラクションに対してフラグをオフにする挙動を追加する
        /// </summary>
        public void SetDuelFlagsOff(params DuelFlag[] flags) {
            foreach(DuelFlag flag in flags) {
                AddAction(new SetDuelFlagScript(PlayerNo.Player1, flag, false));
            }
        }

        /// <summary>
        /// Reads this instruction's Phase and PlayerNo properties at call time. Any phase other
        /// than MainPhase or DrawPhase adds no action.
        /// </summary>
        public void AddEndPhase() {
            switch(Phase) {
                case EvtaRel.Phase.MainPhase:
                    AddAction(new DuelActionEndMainPhase(PlayerNo, false));
                    break;
                case EvtaRel.Phase.DrawPhase:
                    AddAction(new DuelActionEndDrawPhase(PlayerNo));
                    break;
            }
        }

        /// <summary>
        /// Logical AND of all conditions. It stops at the first failure, so later conditions are
        /// not evaluated, and an empty list returns true.
        /// </summary>
        public virtual bool CheckConditions(Duel duel) {
            foreach (var condition in Conditions) {
                if (!condition.Check(duel)) {
                    return false;
                }
            }

            return true;
        }

        //このインストラクションに設定されたPlayCutsceneScriptを取得する
        public List<PlayCutsceneScript> GetPlayCutsceneDuelActions() {
            var list = new List<PlayCutsceneScript>();

            foreach (IDuelAction duelAction in Actions) {
                // Uses an is test, so subclasses of PlayCutsceneScript are included, in Actions
                // order.
                if (duelAction is PlayCutsceneScript playCutsceneScript) {
                    list.Add(playCutsceneScript);
                }
            }
            
            return list;
        }

        //指定クラスが設定されているアクションスクリプトを抽出する
        public virtual List<IDuelAction> GetDuelAction(System.Type type) {
            var list = new List<IDuelAction>();
            foreach (IDuelAction duelAction in Actions) {
                // Exact runtime type match: subclasses of the given type are not returned.
                if (duelAction.GetType() == type) {
                    list.Add(duelAction);
                }
            }
            return list;
        }

        /// <summary>
        /// Base hooks. Validate always passes and Process yields no extra actions;
        /// RandomActionInstruction overrides both.
        /// </summary>
        public virtual bool Validate(Duel duel) {
            return true;
        }
        
        public virtual List<IDuelAction> Process(Duel duel) {
            var list = new List<IDuelAction>();
            return list;
        }

    }
}
