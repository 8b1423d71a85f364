/*
 * Defines cutscene takes read from JSON, each turning its fields into shots queued on a
 * CutsceneController through CreateShots. Most takes add one shot whose callback runs later and
 * either dispatches a message (objective, scoreboard, funnel) or calls a method on the dialogue.
 * ShotType tells the controller how each shot may be skipped, and takes that hold a
 * LocalizableText expose it through GetLocalizables. Text is usually translated with the
 * controller's user name when the shot runs, but ShowObjective's duel path translates at once and
 * SayLeader defers translation further. ShowText and HideText also add a hold after their shot.
 */
using System;
using IxmeZa;
using Newtonsoft.Json;
using UnityEngine;
using EvtaRel;
using EvtaRel.Duel;
using EvtaRel.Duel.Action;
using ClientMV.Presentation;

namespace ClientMV.Cutscene.Take
{
    public class ShowObjective : TakeBase
    {
        /// <summary>
        /// Must name an ObjectiveControllerType member; an unparsed value only logs a warning and
        /// adds nothing.
        /// </summary>
        [JsonProperty]
        public string Type;

        /// <summary>
        /// Built with the cutscene key prefix and default language; its LocalizeKey is what gets
        /// translated.
        /// </summary>
        [JsonProperty]
        public LocalizableText Text = new LocalizableText(CutsceneValues.LocalizeKeyPrefix, CutsceneValues.DefaultLanguage);

        public ShowObjective()
        {
        }

        public override void CreateShots(CutsceneController controller, DialogueBase dialogue)
        {
            object objectiveTypeObj = Melvezo.EnumEx.Parse(typeof(ObjectiveControllerType), this.Type, false);

            // A null result from EnumEx.Parse is treated as an unrecognized name.
            if (objectiveTypeObj == null)
            {
                Debug.LogWarning("ShowObjective - 잘못된 ObjectiveControllerType 입니다. : " + this.Type);
            }
            else
            {
                ObjectiveControllerType objectiveType = (ObjectiveControllerType)objectiveTypeObj;

                // When a ServerScenarioDuelModule exists, the objective goes to the duel as an
                // action for the local player instead of a cutscene shot. In that case no shot is
                // added, and the text is translated now rather than at playback.
                ServerScenarioDuelModule duelModule = Melvezo.GameSystem.FindModule<ServerScenarioDuelModule>();
                if(duelModule != null)
                {
                    DuelActionSetObjectiveControllerScript action = new DuelActionSetObjectiveControllerScript(duelModule.Duel.MyPlayerNo, objectiveType, GetTranslatedText(this.Text.LocalizeKey, controller.GetUserName()), true);
                    duelModule.AddDuelAction(action);
                }
                else
                {
                    // Without a duel module, the message is built and dispatched only when the
                    // shot runs, carrying both the key and the translated text.
                    controller.AddShot(this.ShotType(), () =>
                    {
                        SetObjectiveControllerMessage message = new SetObjectiveControllerMessage();

                        message.Type = objectiveType;
                        message.TextKey = Text.LocalizeKey;
                        message.Text = GetTranslatedText(Text.LocalizeKey, controller.GetUserName());
                        message.IsShow = true;
                        message.Dispatch();
                    });
                }
            }
        }

        /// <summary>
        /// Returns a fresh one-element array each call, holding this take's Text.
        /// </summary>
        public override LocalizableText[] GetLocalizables()
        {
            return new LocalizableText[] { Text };
        }

        public override CutsceneShotType ShotType()
        {
            return CutsceneShotType.Unskippable;
        }
    }

    /// <summary>
    /// Parses Type the same way as ShowObjective but has no duel-module branch. The shot sends only
    /// the type with IsShow false.
    /// </summary>
    public class HideObjective : TakeBase
    {
        [JsonProperty]
        public string Type;

        public HideObjective()
        {
        }

        public override void CreateShots(CutsceneController controller, DialogueBase dialogue)
        {
            object objectiveTypeObj = Melvezo.EnumEx.Parse(typeof(ObjectiveControllerType), Type, false);

            if (objectiveTypeObj == null)
            {
                Debug.LogWarning("HideObjective - 잘못된 ObjectiveControllerType 입니다. : " + this.Type);
            }
            else
            {
                ObjectiveControllerType objectiveType = (ObjectiveControllerType)objectiveTypeObj;

                controller.AddShot(this.ShotType(), () =>
                {
                    SetObjectiveControllerMessage message = new SetObjectiveControllerMessage();

                    message.Type = objectiveType;
                    message.IsShow = false;
                    message.Dispatch();
                });
            }
        }

        public override CutsceneShotType ShotType()
        {
            return CutsceneShotType.Unskippable;
        }
    }

    /// <summary>
    /// Unlike the other text takes, this one sends the untranslated LocalizeKey with the score key
    /// and does no translation here.
    /// </summary>
    public class ShowScoreCounter : TakeBase
    {
        [JsonProperty]
        public string ScoreKey;

        [JsonProperty]
        public LocalizableText Text = new LocalizableText(CutsceneValues.LocalizeKeyPrefix, CutsceneValues.DefaultLanguage);

        public ShowScoreCounter()
        {
        }

        public override void CreateShots(CutsceneController controller, DialogueBase dialogue)
        {
            controller.AddShot(this.ShotType(), () =>
            {
                SetScoreboardMessage message = new SetScoreboardMessage();

                message.ScoreKey = ScoreKey;
                message.TextKey = Text.LocalizeKey;

                message.IsShow = true;
                message.Dispatch();
            });
        }

        public override LocalizableText[] GetLocalizables()
        {
            return new LocalizableText[] { Text };
        }

        public override CutsceneShotType ShotType()
        {
            return CutsceneShotType.Unskippable;
        }
    }

    /// <summary>
    /// The hide message sets only IsShow, leaving ScoreKey and TextKey at their defaults.
    /// </summary>
    public class HideScoreCounter : TakeBase
    {
        public HideScoreCounter()
        {
        }

        public override void CreateShots(CutsceneController controller, DialogueBase dialogue)
        {
            controller.AddShot(this.ShotType(), () =>
            {
                SetScoreboardMessage message = new SetScoreboardMessage();

                message.IsShow = false;
                message.Dispatch();
            });
        }

        public override CutsceneShotType ShotType()
        {
            return CutsceneShotType.Unskippable;
        }
    }

    public class ShowText : TakeBase
    {
        [JsonProperty]
        public LocalizableText Text = new LocalizableText(CutsceneValues.LocalizeKeyPrefix, CutsceneValues.DefaultLanguage);

        public ShowText()
        {
        }

        public override void CreateShots(CutsceneController controller, DialogueBase dialogue)
        {
            controller.AddShot(this.ShotType(), () =>
            {
                dialogue.ShowText(GetTranslatedText(Text.LocalizeKey, controller.GetUserName()));
            });
            // The hold is queued right after the text shot, so the cutscene pauses there before
            // later shots.
            controller.AddHold();
        }

        public override LocalizableText[] GetLocalizables()
        {
            return new LocalizableText[] { Text };
        }

        public override CutsceneShotType ShotType()
        {
            return CutsceneShotType.FastForwardable;
        }
    }

    public class HideText : TakeBase
    {
        public HideText()
        {
        }

        public override void CreateShots(CutsceneController controller, DialogueBase dialogue)
        {
            // The dialogue's HideText is bound here as a method group, so the dialogue passed at
            // build time is the one used at playback.
            controller.AddShot(this.ShotType(), dialogue.HideText);
            controller.AddHold();
        }

        public override CutsceneShotType ShotType()
        {
            return CutsceneShotType.FastForwardable;
        }
    }

    public class PrintBattleLog : TakeBase
    {
        [JsonProperty]
        public LocalizableText Text = new LocalizableText(CutsceneValues.LocalizeKeyPrefix, CutsceneValues.DefaultLanguage);

        public PrintBattleLog()
        {
        }

        public override void CreateShots(CutsceneController controller, DialogueBase dialogue)
        {
            controller.AddShot(this.ShotType(), () =>
            {
                dialogue.PrintBattleLog(GetTranslatedText(Text.LocalizeKey, controller.GetUserName()));
            });
        }

        public override LocalizableText[] GetLocalizables()
        {
            return new LocalizableText[] { Text };
        }

        public override CutsceneShotType ShotType()
        {
            return CutsceneShotType.Unskippable;
        }
    }

    public class ShowCenterCard : TakeBase
    {
        [JsonProperty]
        public bool isOpponent;

        [JsonProperty]
        public string cardName;

        /// <summary>
        /// Newtonsoft keeps initializer values for properties absent from JSON, so a missing level
        /// stays 1 and a missing showCardText stays true.
        /// </summary>
        [JsonProperty]
        public int level = 1;

        [JsonProperty]
        public bool showCardText = true;

        public ShowCenterCard()
        {
        }

        public override void CreateShots(CutsceneController controller, DialogueBase dialogue)
        {
            // Only a BattlefieldDialogue can show a center card; with any other dialogue, the take
            // silently adds no shot.
            BattlefieldDialogue battlefieldDialogue = dialogue as BattlefieldDialogue;
            if (battlefieldDialogue == null)
            {
                return;
            }

            controller.AddShot(this.ShotType(), () =>
            {
                battlefieldDialogue.ShowCenterCard(this.isOpponent, this.cardName, this.level, this.showCardText);
            });
        }

        public override CutsceneShotType ShotType()
        {
            return CutsceneShotType.Omittable;
        }
    }

    public class SayLeader : TakeBase
    {
        [JsonProperty]
        public SpeechBubbleType SpeechBubbleType;

        [JsonProperty]
        public DuelScene.Leader.SpeechTarget SpeechTarget;

        [JsonProperty]
        public float Duration;

        [JsonProperty]
        public LocalizableText Text = new LocalizableText(CutsceneValues.LocalizeKeyPrefix, CutsceneValues.DefaultLanguage);

        public SayLeader()
        {
        }

        public override void CreateShots(CutsceneController controller, DialogueBase dialogue)
        {
            controller.AddShot(this.ShotType(), delegate
            {
                // The text is passed as a function, so translation happens whenever the dialogue
                // calls it, not when the shot runs.
                dialogue.SayLeader(() => GetTranslatedText(Text.LocalizeKey, controller.GetUserName()), this.SpeechBubbleType, this.SpeechTarget, this.Duration);
            });
        }

        public override LocalizableText[] GetLocalizables()
        {
            return new LocalizableText[] { Text };
        }

        public override CutsceneShotType ShotType()
        {
            return CutsceneShotType.Unskippable;
        }
    }

    public class HideLeaderSpeechBubble : TakeBase
    {
        [JsonProperty]
        public DuelScene.Leader.SpeechTarget SpeechTarget;

        public HideLeaderSpeechBubble()
        {
        }

        public override void CreateShots(CutsceneController controller, DialogueBase dialogue)
        {
            controller.AddShot(this.ShotType(), () =>
            {
                dialogue.HideLeaderSpeechBubble(this.SpeechTarget);
            });
        }

        public override CutsceneShotType ShotType()
        {
            return CutsceneShotType.Unskippable;
        }
    }

    public class SaySlot : TakeBase
    {
        [JsonProperty]
        public SpeechBubbleType SpeechBubbleType;

        [JsonProperty]
        public SlotEnum SlotEnum;

        [JsonProperty]
        public float Duration;

        [JsonProperty]
        public LocalizableText Text = new LocalizableText(CutsceneValues.LocalizeKeyPrefix, CutsceneValues.DefaultLanguage);

        public SaySlot()
        {
        }

        public override void CreateShots(CutsceneController controller, DialogueBase dialogue)
        {
            controller.AddShot(this.ShotType(), () =>
            {
                // Here, unlike SayLeader, the text is translated once when the shot runs and
                // passed as a plain string.
                dialogue.SaySlot(GetTranslatedText(Text.LocalizeKey, controller.GetUserName()), this.SpeechBubbleType, this.SlotEnum, this.Duration);
            });
        }

        public override LocalizableText[] GetLocalizables()
        {
            return new LocalizableText[] { Text };
        }

        public override CutsceneShotType ShotType()
        {
            return CutsceneShotType.Unskippable;
        }
    }

    public class HideSlotSpeechBubble : TakeBase
    {
        [JsonProperty]
        public SlotEnum SlotEnum;

        [JsonProperty]
        public bool IsHideAll;

        public HideSlotSpeechBubble()
        {
        }

        public override void CreateShots(CutsceneController controller, DialogueBase dialogue)
        {
            controller.AddShot(this.ShotType(), () =>
            {
                // Both the slot and the hide-all flag are forwarded; how they combine is up to the
                // dialogue.
                dialogue.HideSlotSpeechBubble(this.SlotEnum, this.IsHideAll);
            });
        }

        public override CutsceneShotType ShotType()
        {
            return CutsceneShotType.Unskippable;
        }
    }

    public class ReportFunnel : TakeBase
    {
        [JsonProperty]
        public string funnelInfo;

        public ReportFunnel()
        {
        }

        public override void CreateShots(CutsceneController controller, DialogueBase dialogue)
        {
            controller.AddShot(ShotType(), () =>
            {
                ReportFunnelMessage message = new ReportFunnelMessage();
                // The funnel string is forwarded unchanged from JSON, with no parsing or
                // validation.
                message.FunnelInfo = funnelInfo;
                message.Dispatch();
            });
        }

        public override CutsceneShotType ShotType()
        {
            return CutsceneShotType.Unskippable;
        }   
    }

    public class PlayWorldmapTransition : TakeBase
    {
        [JsonProperty]
        public string Path;

        public PlayWorldmapTransition()
        {
        }

        public override void CreateShots(CutsceneController controller, DialogueBase dialogue)
        {
            controller.AddShot(ShotType(), () =>
            {
                // Path is handed to the dialogue as read from JSON; the shot is Omittable, unlike
                // most takes here.
                dialogue.PlayWorldmapTransition(Path);
            });
        }

        public override CutsceneShotType ShotType()
        {
            return CutsceneShotType.Omittable;
        }
    }
}
