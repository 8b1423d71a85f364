/*
 * Schedules cutscenes under a scheduler interrupt that ends when the cutscene completes.
 * PlayCutsceneShot resolves a dialogue type and script from the duel when none is given, and
 * defers the interrupt and its message to Build. PlayCutsceneNowShot begins the interrupt and
 * dispatches its message in the constructor, so its Build adds nothing.
 */
using System;
using ClientMV.Presentation;
using EvtaRel;
using EvtaRel.Duel;
using Melvezo;

namespace ClientMV.DuelScene
{
    public class PlayCutsceneShot : PresentationShotBase
    {
        private Func<float> buildFunc;

        public PlayCutsceneShot(EvtaRel.Duel.Duel duel, CutsceneType type, string dialogueKey, string jsonString, params string[] parameters)
        {
            // Resolution runs only with a duel and no script. The type starts as
            // BattlefieldDialogue; a key starting with Intro becomes WorldmapDialogue, and the
            // exact key Continue becomes Continue with the empty array script. For example,
            // Intro_2 takes the worldmap type and its script from duel.Dialogues. dialogueKey must
            // be non-null on this path.
            if (duel != null && jsonString.IsNullOrEmpty())
            {
                type = CutsceneType.BattlefieldDialogue;

                jsonString = "[]";
                if (dialogueKey.StartsWith("Intro"))
                {
                    type = CutsceneType.WorldmapDialogue;
                }
                else if (dialogueKey == "Continue")
                {
                    type = CutsceneType.Continue;
                }

                if (type != CutsceneType.Continue)
                {
                    if (duel.Dialogues.ContainsKey(dialogueKey))
                    {
                        jsonString = duel.Dialogues[dialogueKey];
                    }
                    else
                    {
                        // An unknown key gets a short fallback script that shows the speaker, says
                        // the invalid key and hides it again, so the missing entry shows on
                        // screen.
                        jsonString = "[{\"CardCharacters\":\"Me\",\"$type\":\"Show\"},{\"Speeches\":[{\"Speaker\":\"Me\",\"Text\":\"Invalid Dialogue Key : " + dialogueKey + "\"}],\"Duration\":0.0,\"$type\":\"Say\"},{\"Characters\":\"Me\",\"$type\":\"Hide\"}]";
                    }
                }
            }

            // Deferring to Build means the interrupt begins when the shot is built, not when it is
            // constructed. The closure captures the resolved type and script.
            buildFunc = () =>
            {
                Scheduler.BeginInterrupt();

                messages.Add(duration,
                    new PlayCutsceneMessage
                    {
                        Type = type,
                        DialogueKey = dialogueKey,
                        JsonString = jsonString,
                        Parameters = parameters,
                        OnComplete = Scheduler.EndInterrupt
                    });

                return duration;
            };
        }

        public override float Build()
        {
            return buildFunc();
        }
    }

    public class PlayCutsceneNowShot : PresentationShotBase
    {
        private Func<float> buildFunc;

        public PlayCutsceneNowShot(CutsceneType type, string jsonString, params string[] parameters)
        {
            // The interrupt starts and the message is dispatched during construction, so creating
            // this object plays the cutscene even if Build is never called.
            Scheduler.BeginInterrupt();

            PlayCutsceneMessage message = new PlayCutsceneMessage
            {
                Type = type,
                JsonString = jsonString,
                Parameters = parameters,
                OnComplete = Scheduler.EndInterrupt
            };

            message.Dispatch(null);

            buildFunc = () => duration;
        }

        public override float Build()
        {
            return buildFunc();
        }
    }
}
