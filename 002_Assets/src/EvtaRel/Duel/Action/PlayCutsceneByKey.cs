/*
 * Debug action that plays a battlefield dialogue cutscene by emitting one PlayCutscene execution
 * with a dialogue key and optional string parameters.
 */
using System.Collections.Generic;
using EvtaRel.Duel.Execution;
using Newtonsoft.Json;

namespace EvtaRel.Duel.Action
{
    public class PlayCutsceneByKey : DuelActionBase
    {


        [JsonProperty] public string dialogueKey { get; private set; }

        [JsonProperty] private readonly string[] parameters;

        /// <summary>
        /// With params, callers can list parameters inline; when none are given, parameters is an
        /// empty array.
        /// </summary>
        public PlayCutsceneByKey(PlayerNo playerNo, string dialogueKey, params string[] parameters) : base(playerNo)
        {
            this.dialogueKey = dialogueKey;
            this.parameters = parameters;
        }

        public override bool Validate(Duel duel)
        {
            return duel.IsDebugUsable;
        }

        public override List<IExecution> Process(Duel duel)
        {
            var ret = new List<IExecution>();

            // The cutscene type is always CutsceneType.BattlefieldDialogue, and the third argument
            // is null.
            ret.Add(new PlayCutscene(CutsceneType.BattlefieldDialogue, this.dialogueKey, null, this.parameters));
            
            return ret;
        }
    }
}
