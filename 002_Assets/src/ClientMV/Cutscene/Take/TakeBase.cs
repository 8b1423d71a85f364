/*
 * Defines cutscene takes: JSON-deserialized steps that each turn themselves into shots or holds on
 * a CutsceneController when CreateShots is called with the active dialogue. ShotType tags how a
 * take's shots respond to skipping. Several takes branch on the dialogue's runtime type, and in
 * places act only for worldmap or battlefield dialogues. Initialize stores the parameters that
 * GetTranslatedText later formats into localized text, after it substitutes the user name token.
 * Show builds character boxes and battlefield UI, and Say opens, holds and closes a speech bubble
 * for each line.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using static ClientMV.Data.DB;
using Melvezo;
using Newtonsoft.Json;
using UnityEngine;

namespace ClientMV.Cutscene.Take
{
    public abstract class TakeBase
    {
        /// <summary>
        /// This placeholder text is replaced with the user name passed to GetTranslatedText.
        /// </summary>
        private const string USER_NAME_PREPIX = "_USER_NAME";
        private string? dialogueKey;
        private string[]? parameters;

        public abstract void CreateShots(CutsceneController controller, DialogueBase dialogue);
        public abstract CutsceneShotType ShotType();

        /// <summary>
        /// Parameters set here feed string.Format in GetTranslatedText; when they are null, format
        /// braces in the text are left as they are.
        /// </summary>
        public void Initialize(string? dialogueKey, string[]? parameters)
        {
            this.dialogueKey = dialogueKey;
            this.parameters = parameters;
        }

        /// <summary>
        /// A missing translation becomes an empty string. Example: the text "Hi _USER_NAME, {0}
        /// left" with user name P1 and parameters ["3"] becomes "Hi P1, 3 left"; the name is
        /// substituted before formatting.
        /// </summary>
        protected string GetTranslatedText(string localizeKey, string userName)
        {
            string? text = LocalizationDataRepository.TranslateText(localizeKey, LocalizationDataRepository.TargetLanguage);
            text = text ?? string.Empty;
            text = text.Replace(USER_NAME_PREPIX, userName);

            if (parameters != null)
            {
                text = string.Format(KoreanFormatter.CurrentInfo, text, parameters);
            }

            return text;
        }

        /// <summary>
        /// Takes with no localizable text return null; Say overrides this.
        /// </summary>
        public virtual LocalizableText[]? GetLocalizables() => null;
    }

    public class DialogueSetting : TakeBase
    {
        [JsonProperty]
        public bool FadeOutWhenSkipped = false;

        [JsonProperty]
        public bool UseDimStart = true;

        [JsonProperty]
        public bool UseDimEnd = true;

        /// <summary>
        /// Adds no shot; instead it hands its flags to the dialogue immediately, when the shots are
        /// built rather than when they play.
        /// </summary>
        public override void CreateShots(CutsceneController controller, DialogueBase dialogue)
        {
            dialogue.SetupDialogue(this);
        }

        public override CutsceneShotType ShotType() => CutsceneShotType.Unskippable;
    }

    public class Start : TakeBase
    {
        protected bool showDim = true;

        public Start(bool showDim)
        {
            this.showDim = showDim;
        }

        /// <summary>
        /// The parameterless form keeps showDim set to true.
        /// </summary>
        public Start() { }

        public override void CreateShots(CutsceneController controller, DialogueBase dialogue)
        {
            // Only worldmap dialogues get a dim shot; for any other dialogue this take queues
            // nothing.
            if (dialogue is WorldmapDialogue && showDim)
            {
                controller.AddShot(ShotType(), dialogue.ShowDim);
            }
        }

        public override CutsceneShotType ShotType() => CutsceneShotType.Unskippable;
    }

    public class End : TakeBase
    {
        protected bool showDim = true;

        public End(bool showDim)
        {
            this.showDim = showDim;
        }

        public End() { }

        public override void CreateShots(CutsceneController controller, DialogueBase dialogue)
        {
            // The boxes are always hidden first; the dim is hidden afterwards, and only for
            // worldmap dialogues with showDim set.
            controller.AddShot(ShotType(), dialogue.HideBoxAll);
            if (dialogue is WorldmapDialogue && showDim)
            {
                controller.AddShot(ShotType(), dialogue.HideDim);
            }
        }

        public override CutsceneShotType ShotType() => CutsceneShotType.Unskippable;
    }

    public class Yield : TakeBase
    {
        /// <summary>
        /// [JsonProperty] lets this private field be filled from JSON; its value is passed to
        /// AddYield unchanged.
        /// </summary>
        [JsonProperty]
        private YieldType yieldType;

        public override void CreateShots(CutsceneController controller, DialogueBase dialogue)
        {
            controller.AddYield(yieldType);
        }

        public override CutsceneShotType ShotType() => CutsceneShotType.Yield;
    }

    public class StopSkipping : TakeBase
    {
        public override void CreateShots(CutsceneController controller, DialogueBase dialogue)
        {
            // Queues the controller's StopSkipping as an unskippable shot at this point in the
            // sequence.
            controller.AddShot(ShotType(), controller.StopSkipping);
        }

        public override CutsceneShotType ShotType() => CutsceneShotType.Unskippable;
    }

    public class Hold : TakeBase
    {
        public override void CreateShots(CutsceneController controller, DialogueBase dialogue)
        {
            controller.AddHold();
        }

        public override CutsceneShotType ShotType() => CutsceneShotType.Omittable;
    }
    public class Show : TakeBase
    {
        /// <summary>
        /// Per-box options that are passed as a whole to ApplyCustomBoxOptions.
        /// </summary>
        public class CustomOption
        {
            [JsonProperty]
            public bool UseFx = false;

            [JsonProperty]
            public List<bool>? SelectedFxIndices = null;

            [JsonProperty]
            public bool UseGrayScale = false;
        }

        [JsonProperty]
        public string? CardCharacters;

        [JsonProperty]
        public Dictionary<string, string>? ImageCharacters;

        /// <summary>
        /// When this is null, each CreateShots variant replaces it with an empty map.
        /// </summary>
        [JsonProperty]
        public Dictionary<string, int>? Indices;

        [JsonProperty]
        public string? ETC;

        [JsonProperty]
        [JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
        public CharacterBoxBackgroundType BackgroundType;

        [JsonProperty]
        public string? BackgroundImagePath;

        [JsonProperty]
        public bool Direct = false;

        [JsonProperty]
        public Dictionary<string, CustomOption>? CustomOptions = null;

        /// <summary>
        /// Dispatches on the runtime type; a dialogue that is neither worldmap nor battlefield must
        /// be a GeneralDialogue, or the cast throws InvalidCastException.
        /// </summary>
        public override void CreateShots(CutsceneController controller, DialogueBase dialogue)
        {
            if (dialogue is WorldmapDialogue)
            {
                CreateShots(controller, (WorldmapDialogue)dialogue);
            }
            else if (dialogue is BattlefieldDialogue)
            {
                CreateShots(controller, (BattlefieldDialogue)dialogue);
            }
            else
            {
                CreateShots(controller, (GeneralDialogue)dialogue);
            }
        }

        private void CreateShots(CutsceneController controller, WorldmapDialogue dialogue)
        {
            var indices = Indices ?? new Dictionary<string, int>();

            // GetCharacters runs inside the shot, so the character map is rebuilt when the shot
            // plays, not when it is queued.
            controller.AddShot(ShotType(), () =>
            {
                dialogue.ChangeDefaultBoxBackgroundType(BackgroundType);
                dialogue.ShowBox(GetCharacters(), indices);
                if (BackgroundType == CharacterBoxBackgroundType.Image)
                {
                    dialogue.ChangeBoxBackgroundToImageBackground(GetCharacters(), BackgroundImagePath);
                }
                dialogue.ApplyCustomBoxOptions(CustomOptions);
            });
        }

        private void CreateShots(CutsceneController controller, BattlefieldDialogue dialogue)
        {
            // The characters and ETC items are read here, when the shots are built, although the
            // image background call still rebuilds the map at play time.
            var characters = GetCharacters();
            var indices = Indices ?? new Dictionary<string, int>();
            string[] etcItems = SplitETC();

            controller.AddShot(ShotType(), () =>
            {
                // The box steps are skipped when no characters are listed, so a battlefield Show
                // can drive only ETC elements.
                if (characters.Count > 0)
                {
                    dialogue.ChangeDefaultBoxBackgroundType(BackgroundType);
                    dialogue.ShowBox(characters, indices);
                    if (BackgroundType == CharacterBoxBackgroundType.Image)
                    {
                        dialogue.ChangeBoxBackgroundToImageBackground(GetCharacters(), BackgroundImagePath);
                    }
                    dialogue.ApplyCustomBoxOptions(CustomOptions);
                }

                // Each token triggers its UI element, and unrecognized tokens fall through the
                // switch and do nothing. In the calls below, the first bool picks the opponent's
                // side, and the second bool of ShowHUD picks the effect variant.
                foreach (var e in etcItems)
                {
                    if (e == null) continue;

                    switch (e)
                    {
                        case "MyLeader":
                            dialogue.ShowLeader(false, this.Direct);
                            break;
                        case "OpponentLeader":
                            dialogue.ShowLeader(true, this.Direct);
                            break;
                        case "OpponentEffectLeader":
                            dialogue.SpawnLeader(true);
                            break;
                        case "MyHUD":
                            dialogue.ShowHUD(false, false, this.Direct);
                            break;
                        case "MyEffectHUD":
                            dialogue.ShowHUD(false, true, this.Direct);
                            break;
                        case "OpponentHUD":
                            dialogue.ShowHUD(true, false, this.Direct);
                            break;
                        case "OpponentEffectHUD":
                            dialogue.ShowHUD(true, true, this.Direct);
                            break;
                        case "MyLifeGauge":
                            dialogue.ShowLifeGauge(false);
                            break;
                        case "OpponentLifeGauge":
                            dialogue.ShowLifeGauge(true);
                            break;
                        case "MyHand":
                            dialogue.ShowHand();
                            break;
                        case "Battlefield":
                            dialogue.ShowBattlefield(false);
                            break;
                        case "EffectBattlefield":
                            dialogue.ShowBattlefield(true);
                            break;
                        case "Library":
                            dialogue.ShowLibrary();
                            break;
                        case "MyResourceHud":
                            dialogue.ShowResourceHud(false);
                            break;
                        case "OpponentResourceHud":
                            dialogue.ShowResourceHud(true);
                            break;
                        case "BlitzPortal":
                            dialogue.ShowBlitzPortal();
                            break;
                        // The wildcard shows both leaders, both plain HUDs, the hand, the plain
                        // battlefield, the library and the portal, but not life gauges, resource
                        // HUDs or effect variants.
                        case "*":
                            dialogue.ShowLeader(false, this.Direct);
                            dialogue.ShowLeader(true, this.Direct);
                            dialogue.ShowHUD(false, false, this.Direct);
                            dialogue.ShowHUD(true, false, this.Direct);
                            dialogue.ShowHand();
                            dialogue.ShowBattlefield(false);
                            dialogue.ShowLibrary();
                            dialogue.ShowBlitzPortal();
                            break;
                    }
                }
            });
        }

        private void CreateShots(CutsceneController controller, GeneralDialogue dialogue)
        {
            var indices = Indices ?? new Dictionary<string, int>();

            controller.AddShot(ShotType(), () =>
            {
                dialogue.ChangeDefaultBoxBackgroundType(BackgroundType);
                dialogue.ShowBox(GetCharacters(), indices);
                if (BackgroundType == CharacterBoxBackgroundType.Image)
                {
                    dialogue.ChangeBoxBackgroundToImageBackground(GetCharacters(), BackgroundImagePath);
                }
                dialogue.ApplyCustomBoxOptions(CustomOptions);
            });
        }

        /// <summary>
        /// Gets dictionary of card and image characters.
        /// </summary>
        public Dictionary<string, string?> GetCharacters()
        {
            // Example: CardCharacters "A, B" and ImageCharacters {C: "img"} give {A: null, B:
            // null, C: "img"}, so card entries carry a null value. A name that appears twice,
            // within one source or across both, makes Add throw ArgumentException.
            var cardChars = CardCharacters ?? string.Empty;
            var imageChars = ImageCharacters ?? new Dictionary<string, string?>();
            var toCard = cardChars.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);

            Dictionary<string, string?> chars = new Dictionary<string, string?>();
            foreach (var e in toCard)
            {
                chars.Add(e.Trim(), null);
            }
            foreach (var e in imageChars)
            {
                chars.Add(e.Key, e.Value);
            }

            return chars;
        }

        /// <summary>
        /// Splits ETC and Trim each splitted ETCs.
        /// </summary>
        private string[] SplitETC()
        {
            string etcs = ETC ?? string.Empty;
            // Empty entries are removed before trimming, so "MyHUD, ,*" keeps a blank token that
            // the switch ignores, while "MyHUD, *" gives ["MyHUD", "*"].
            return etcs.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(e => e.Trim()).ToArray();
        }

        /// <summary>
        /// ETC.IsNullOrEmpty() decides the type: a Show that lists ETC elements is unskippable, and
        /// a box-only Show is fast-forwardable.
        /// </summary>
        public override CutsceneShotType ShotType() => ETC.IsNullOrEmpty() ? CutsceneShotType.FastForwardable : CutsceneShotType.Unskippable;
    }

    public class Say : TakeBase
    {
        [JsonProperty]
        public List<Speech>? Speeches;

        [JsonProperty]
        public float Duration;

        public override void CreateShots(CutsceneController controller, DialogueBase dialogue)
        {
            // Speeches must be non-null. Exactly one speech takes the per-segment path; any other
            // count, zero included, opens all bubbles at once.
            if (Speeches!.Count == 1)
            {
                CreateSingleSpeaker(controller, dialogue);
            }
            else
            {
                CreateMultipleSpeaker(controller, dialogue);
            }
        }

        private void CreateSingleSpeaker(CutsceneController controller, DialogueBase dialogue)
        {
            var speech = Speeches!.First();
            // Translated once when the shots are built, then split on '|' into segments, each of
            // which gets its own open, wait and close shots. Example: "Hi|Bye" with a Duration of
            // 0 queues open Hi, hold, close, open Bye, hold, close.
            var text = GetTranslatedText(speech.LocalizeKey!, controller.GetUserName());

            foreach (var msg in text.Split('|'))
            {
                var capturedValue = msg;

                // The second action is the one that skips this speaker's text animation.
                controller.AddShot(ShotType(), () =>
                {
                    dialogue.OpenSpeechBubble(speech.Speaker!, capturedValue);
                },
                () =>
                {
                    dialogue.SkipTextAnimation(speech.Speaker!);
                });

                // A Duration of zero or less waits on a hold; otherwise a timed shot locks the
                // controller and frees it from the DelayedCallFix callback, so a Duration of 2 at
                // a TimeScale of 2 passes 1 s.
                if (Duration <= 0f)
                {
                    controller.AddHold();
                }
                else
                {
                    controller.AddShot(ShotType(), () =>
                    {
                        CutsceneController.Lock("Take.Say.CreateSingleSpeaker");
                        var seq = IxmeZa.DOVirtualEx.DelayedCallFix(Duration / CutsceneController.TimeScale, () =>
                        {
                            CutsceneController.Free("Take.Say.CreateSingleSpeaker");
                        });
                        controller.AddToTweenKeeper(seq);
                    });
                }

                controller.AddShot(ShotType(), () =>
                {
                    dialogue.CloseSpeechBubble(speech.Speaker!);
                });
            }
        }

        private void CreateMultipleSpeaker(CutsceneController controller, DialogueBase dialogue)
        {
            // Unlike the single-speaker path, the text here is translated when the shot plays and
            // is not split on '|', so every speaker's bubble opens together.
            controller.AddShot(ShotType(), () =>
            {
                foreach (var speech in Speeches!)
                {
                    dialogue.OpenSpeechBubble(speech.Speaker!, GetTranslatedText(speech.LocalizeKey!, controller.GetUserName()));
                }
            },
            () =>
            {
                foreach (var speech in Speeches!)
                {
                    dialogue.SkipTextAnimation(speech.Speaker!);
                }
            });

            if (Duration <= 0f)
            {
                controller.AddHold();
            }
            else
            {
                controller.AddShot(ShotType(), () =>
                {
                    // Each Lock tag is matched by a Free with the same tag inside its callback.
                    CutsceneController.Lock("Take.Say.CreateMultipleSpeaker");
                    var seq = IxmeZa.DOVirtualEx.DelayedCallFix(Duration / CutsceneController.TimeScale, () =>
                    {
                        CutsceneController.Free("Take.Say.CreateMultipleSpeaker");
                    });
                    controller.AddToTweenKeeper(seq);
                });
            }

            controller.AddShot(ShotType(), () =>
            {
                foreach (var speech in Speeches!)
                {
                    dialogue.CloseSpeechBubble(speech.Speaker!);
                }
            });
        }

        /// <summary>
        /// Copies the speeches into an array in their original order; Speeches must be non-null
        /// here.
        /// </summary>
        public override LocalizableText[]? GetLocalizables()
        {
            var ret = new LocalizableText[Speeches!.Count];
            for (int i = 0; i < Speeches!.Count; ++i)
            {
                ret[i] = Speeches![i];
            }
            return ret;
        }

        public override CutsceneShotType ShotType() => CutsceneShotType.FastForwardable;
    }
}
