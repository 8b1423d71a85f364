/*
 * Debug-only action that turns a dialogue key into a single PlayCutsceneNow execution. Process
 * picks the cutscene type from the key and looks the key up in the duel's Dialogues table to get
 * the dialogue JSON. When that lookup fails, it substitutes a short built-in script, so an unknown
 * key still plays something visible.
 */
using EvtaRel.Duel.Execution;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace EvtaRel.Duel.Action
{
    public class PlayCutsceneNowScript : DuelActionBase
    {
        [JsonProperty]
        readonly string[] parameters;

        [JsonProperty]
        public string dialogueKey { get; private set; }

        public PlayCutsceneNowScript(PlayerNo playerNo, string dialogueKey, params string[] parameters) : base(playerNo)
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
            CutsceneType type = CutsceneType.BattlefieldDialogue;

            string json = "[]";

            // The key must not be null, because StartsWith is called on it. For example,
            // "Intro_01" gives WorldmapDialogue, "Continue" gives Continue, and any other key
            // stays BattlefieldDialogue.
            if (dialogueKey.StartsWith("Intro"))
            {
                type = CutsceneType.WorldmapDialogue;
            }
            else if (dialogueKey == "Continue")
            {
                type = CutsceneType.Continue;
            }

            // Continue skips the lookup and keeps the empty JSON array.
            if(type != CutsceneType.Continue)
            {
                if (duel.Dialogues.ContainsKey(dialogueKey))
                {
                    json = duel.Dialogues[dialogueKey];
                }
                else
                {
                    // The fallback script shows the speaker, says the bad key as its text, then
                    // hides the speaker, so a missing entry is reported on screen.
                    json = "[{\"CardCharacters\":\"Me\",\"$type\":\"Show\"},{\"Speeches\":[{\"Speaker\":\"Me\",\"Text\":\"Invalid Dialogue Key : " + dialogueKey + "\"}],\"Duration\":0.0,\"$type\":\"Say\"},{\"Characters\":\"Me\",\"$type\":\"Hide\"}]";
                }
            }

            var executions = new List<IExecution>();

            executions.Add(new PlayCutsceneNow(type, json, parameters));

            return executions;
        }
    }
}
