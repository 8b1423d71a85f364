/*
 * Adds a keyed set of alternative action lists to an Instruction, of which Process hands out one
 * at random per run. AddAction fills the in-memory dictionary. Serialize copies each list into the
 * string dictionary, which is the only one marked for JSON, and Process and GetDuelAction rebuild
 * the in-memory form from it. A key chosen by Process is removed from the string dictionary, so
 * keys are drawn without repetition until none remain and Validate fails.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using EvtaRel.Duel.Action;

namespace EvtaRel.Duel.Scenario {
    public class RandomActionInstruction : Instruction {
        private Dictionary<string,List<IDuelAction>> actionDictionary = new Dictionary<string, List<IDuelAction>>();
        [JsonProperty]
        private Dictionary<string, string> serializeActionDictionary = new Dictionary<string, string>();

        public RandomActionInstruction(PlayerNo playerNo, Phase phase) : base(playerNo, phase) {
        }

        public override bool Validate(Duel duel) {
            //PvPならスルー
            if (duel.DuelType.IsPvp()) {
                return false;
            }

            //ランダムに選択すべき行動が設定されていなかったらスルー
            if (serializeActionDictionary.Count <= 0) {
                return false;
            }
            
            return true;
        }

        public override List<IDuelAction> Process(Duel duel) {
            var list = base.Process(duel);
            
            //ランダムに選択する行動をデシリアライズしておく
            Deserialize();
            
            // A new Random is created on every call. With three keys, Next(3) returning 1 selects
            // the second key in dictionary enumeration order. With zero keys, Next(0) is 0, the
            // loop has nothing to visit and an empty list is returned.
            System.Random random = new System.Random();
            int randomValue = random.Next(actionDictionary.Count);
            
            //デシリアライズしたデータの中からランダムで一つ選択して、選択したデータはシリアライズしたディクショナリから削除する
            int cycle = 0;
            foreach(string key in actionDictionary.Keys) {
                if(cycle == randomValue) {
                    list.AddRange(actionDictionary[key]);
                    serializeActionDictionary.Remove(key);
                    break;
                }

                cycle++;
            }

            return list;
        }

        /// <summary>
        /// Actions added here only take effect after Serialize copies them into
        /// serializeActionDictionary.
        /// </summary>
        public void AddAction(string key, IDuelAction action) {
            if(!actionDictionary.ContainsKey(key)) {
                actionDictionary.Add(key, new List<IDuelAction>());
            }
        
            actionDictionary[key].Add(action);
        }

        /// <summary>
        /// Dictionary.Add throws if a key is already present, so calling Serialize twice for the
        /// same keys fails.
        /// </summary>
        public void Serialize() {
            var setting = new JsonSerializerSettings() {NullValueHandling = NullValueHandling.Ignore};
            foreach(string key in actionDictionary.Keys) {
                var serializeList = JsonConvert.SerializeObject(actionDictionary[key], Formatting.None, new TypeHandlingConverter<IDuelAction>(setting));
                serializeActionDictionary.Add(key, serializeList);
            }
        }

        private void Deserialize() {
            // Clearing first makes the in-memory dictionary mirror the string one exactly, so keys
            // already removed by Process disappear from it too.
            actionDictionary.Clear();
            var setting = new JsonSerializerSettings() {NullValueHandling = NullValueHandling.Ignore};
            
            foreach(string key in serializeActionDictionary.Keys) {
                var actionList = JsonConvert.DeserializeObject<List<IDuelAction>>(serializeActionDictionary[key], new TypeHandlingConverter<IDuelAction>(setting));
                
                if(!actionDictionary.ContainsKey(key))
                    actionDictionary.Add(key, new List<IDuelAction>());
                
                actionDictionary[key].AddRange(actionList);
            }
        }
        
        /// <summary>
        /// Adds matching actions from every key that has not yet been drawn, using the same
        /// exact-type test as the base class.
        /// </summary>
        public override List<IDuelAction> GetDuelAction(System.Type type) {
            var list = base.GetDuelAction(type);

            Deserialize();

            foreach(var duelActions in actionDictionary.Values) {
                foreach(var duelAction in duelActions) {
                    if(duelAction.GetType() == type) {
                        list.Add(duelAction);
                    }
                }
            }

            return list;
        }
    }
}
