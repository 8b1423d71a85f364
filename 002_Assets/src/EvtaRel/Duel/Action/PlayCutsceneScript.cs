/*
 * Debug-only action that forwards a caller-supplied cutscene type, dialogue key, dialogue JSON and
 * extra parameters unchanged into one PlayCutscene execution, with no lookup or type selection of
 * its own.
 */
using System.Collections.Generic;
using EvtaRel.Duel.Execution;
using Newtonsoft.Json;

namespace EvtaRel.Duel.Action
{
    public class PlayCutsceneScript : DuelActionBase
    {
        [JsonProperty]
        private readonly CutsceneType type;

        [JsonProperty]
        public string jsonString;

        [JsonProperty]
        public string dialogueKey { get; private set; }

        [JsonProperty]
        readonly string[] parameters;

        public PlayCutsceneScript(PlayerNo playerNo, CutsceneType type, string dialogueKey, string jsonString, params string[] parameters) : base(playerNo)
        {
            this.type = type;
            this.jsonString = jsonString;
            this.parameters = parameters;
            this.dialogueKey = dialogueKey;
        }

        // 키 없이 대사 json 만으로 재생한다
        public PlayCutsceneScript(PlayerNo playerNo, CutsceneType type, string jsonString)
            : this(playerNo, type, string.Empty, jsonString)
        {
        }

        public override bool Validate(Duel duel)
        {
            return duel.IsDebugUsable;
        }

        public override List<IExecution> Process(Duel duel)
        {
            var executions = new List<IExecution>();

            // Unlike PlayCutsceneNowScript, the JSON is passed as given. The key-less constructor
            // leaves dialogueKey empty and parameters as an empty array.
            executions.Add(new PlayCutscene(type, dialogueKey, jsonString, parameters));

            return executions;
        }
    }
}
