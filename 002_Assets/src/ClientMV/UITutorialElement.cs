/*
 * Turns one row of tutorial data into dispatched UITutorialModule calls that drive the UITutorial
 * overlay. The constructor copies the row and parses its numeric strings. Parse first resolves
 * sentinel target paths into real scene paths, then builds the colored message and dispatches the
 * calls for the row's action, most of them delayed by the row's delay. It returns false when the
 * step must be skipped; otherwise it returns true for every waiting or progress action and the
 * row's Wait value for Highlight and Message.
 */
using System;
using ClientMV.Cutscene;
using ClientMV.Data;
using ClientMV.UI.DeckEditor;
using static ClientMV.UI.DeckEditor.DeckEditorMessage;
using static ClientMV.UI.DeckEditor.BinderContainer;
using static ClientMV.UI.DeckEditor.DeckContainer;
using static ClientMV.UI.Shop.ShopMessage;
using ClientMV.Worldmap;
using Melvezo;
using UnityEngine;

namespace ClientMV
{
    using static ClientMV.Data.DB;
    public class UITutorialElement
    {
        private UITutorialModule.Action action;
        private string msgKey;
        private float positionY;
        private string targetPath;
        private string secondTargetPath;
        private string attentionTarget;
        private float delay;
        private float highlightDuration;

        private bool wait;
        private string additionalData;
        private bool isDailyQuest;

        /// <summary>
        /// TryParse leaves delay or positionY at 0 when the string is empty or not a number, so
        /// such a row runs at once at height 0.
        /// </summary>
        public UITutorialElement(UITutorialData data)
        {
            action = data.Action;
            float.TryParse(data.Delay, out delay);
            wait = data.Wait;
            msgKey = data.MsgKey;
            float.TryParse(data.PositionY, out positionY);
            targetPath = data.TargetPath;
            secondTargetPath = data.SecondTargetPath;
            attentionTarget = data.AttentionTarget;
            additionalData = data.AdditionalData;
            // Used as the message's extra delay, so the text appears after the spotlight finishes
            // moving.
            highlightDuration = CutsceneDataRepository.PresentationData.FocusMoveDuration;
        }

        public bool Parse()
        {
            // A false result skips the step before anything is dispatched.
            if (!ParseSpecialTargetPath()) return false;
            var message = ParseStringColor();

            switch (action)
            {
                case UITutorialModule.Action.Highlight:

                    // Input is blocked at once, covering the delay; the highlight's focus callback
                    // releases it.
                    new UITutorialModule.InputBlockCall{ IsBlock = true}.Dispatch();
                    if (!isDailyQuest)
                    {
                        new UITutorialModule.HighlightCall
                        {
                            Target = targetPath,
                            AdditionalTarget = secondTargetPath,
                            AttentionTarget = attentionTarget,
                            IsWait = wait,
                            IsWaitInputBlock = additionalData == UITutorialConstants.INPUT_BLOCK,
                        }.DelayedDispatch(delay);
                    }

                    new UITutorialModule.MessageCall
                    {
                        Text = message,
                        PositionY = positionY,
                        AdditionalDelay = highlightDuration,
                    }.DelayedDispatch(delay);

                    return wait;
                case UITutorialModule.Action.Message:

                    // Message steps show the background and arm a click wait only when the row
                    // asks to wait.
                    new UITutorialModule.InputBlockCall { IsBlock = true }.Dispatch();
                    new UITutorialModule.MessageCall
                    {
                        Text = message,
                        PositionY = positionY,
                        ShowBackground = true
                    }.DelayedDispatch(delay);

                    if (wait)
                    {
                        new UITutorialModule.WaitClickCall
                        {
                            IsWaitInputBlock = additionalData == UITutorialConstants.INPUT_BLOCK
                        }.DelayedDispatch(delay);
                    }

                    return wait;
                case UITutorialModule.Action.Wait:
                    new UITutorialModule.WaitTargetClickCall()
                    {
                        Target = targetPath
                    }.DelayedDispatch(delay);

                    return true;
                
                case UITutorialModule.Action.WaitForActive:
                    new UITutorialModule.WaitActiveCall()
                    {
                        Target = targetPath
                    }.DelayedDispatch(delay);

                    return true;

                case UITutorialModule.Action.WaitForInactive:
                    new UITutorialModule.WaitInactiveCall()
                    {
                        Target = targetPath
                    }.DelayedDispatch(delay);
                    
                    return true;
                
                case UITutorialModule.Action.WaitForDelete:
                    new UITutorialModule.WaitDeleteCall()
                    {
                        Target = targetPath
                    }.DelayedDispatch(delay);
                    
                    return true;
                
                // Dispatched immediately rather than after delay, with the card name taken from
                // targetPath.
                case UITutorialModule.Action.WaitCardGet:
                    new UITutorialModule.WaitCardGetCall()
                    {
                        CardName = targetPath
                    }.Dispatch();
                    
                    return true;

                case UITutorialModule.Action.Next:
                    // Enum.Parse throws ArgumentException when targetPath is not a Progress member
                    // name.
                    var progress = (UITutorialModule.Progress) Enum.Parse(typeof(UITutorialModule.Progress), targetPath);
                    new UITutorialModule.SetProgressCall
                    {
                        Progress = progress
                    }.Dispatch();

                    // Reaching End also releases the input blocker.
                    if (progress == UITutorialModule.Progress.End)
                    {
                        new UITutorialModule.InputBlockCall {IsBlock = false}.Dispatch();
                    }

                    return true;

                default:
                    // Any action not handled above is rejected.
                    throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// The checks run in sequence against the current targetPath, so a path that an earlier
        /// block already replaced does not match later ones. A false result means the step is
        /// skipped.
        /// </summary>
        private bool ParseSpecialTargetPath()
        {
            if (targetPath == UITutorialConstants.FIND_IN_DECKEDITOR)
            {
                // Scrolls the binder to the card first so that its slot can be queried.
                new GoToBinderItem
                {
                    FindCardName = additionalData
                }.Dispatch();

                var query = new GetBinderCardSlot
                {
                    CardName = additionalData
                };

                // If the query fails, targetPath stays the sentinel string.
                if (query.Query())
                {
                    targetPath = query.BinderCardSlot.transform.GetFullName() + "/Card";
                }
            }

            if (targetPath == UITutorialConstants.FIND_LATEST_CAMPAIGN_STAGE)
            {
                var tutorialModule = GameSystem.FindModule<UITutorialModule>();
                // During auto-start, the step is skipped.
                if (tutorialModule.IsAutoStarting)
                {
                    return false;
                }
                
                var campaignStageDataManager = DB.CampaignStageDataManager;
                campaignStageDataManager.LoadProgress();
                var latestStageID = campaignStageDataManager.GetSucceedingStageID();
                
                var functor = new WorldmapMainModule.FindStageObjectQuery
                {
                    StageNumber = latestStageID
                };
                if (functor.Query())
                {
                    targetPath = functor.FoundGameObject.transform.GetFullName();
                }
                else
                {
                    Debug.LogError("데이터가 이상합니다: " + targetPath + " 를 확인해주세요");
                }
            }
            
            if (targetPath == UITutorialConstants.FIND_IN_DECKLIST)
            {
                var query = new GetDeckListCardSlot
                {
                    CardName = additionalData
                };

                if (query.Query())
                {
                    // Slot 0 gets no suffix and slot 2 becomes "DeckCardSelectSlot (2)", matching
                    // sibling names with a " (n)" suffix.
                    var indexText = query.DeckCardSlot.SlotIndex == 0 ?
                        string.Empty :
                        " (" + query.DeckCardSlot.SlotIndex + ")";
                    targetPath = "CardAddToDeckPopup/Frame/DeckSlotList/DeckCardSelectSlot" + indexText;
                    secondTargetPath = query.DeckCardSlot.transform.GetFullName();
                    
                    new CardAddToDeckPopup.StopGlowCall { Index = query.DeckCardSlot.SlotIndex }.Dispatch();
                }
                else
                {
                    // With no matching slot, the whole slot list and the deck card list are
                    // highlighted instead.
                    targetPath = "CardAddToDeckPopup/Frame/DeckSlotList";
                    secondTargetPath = "DeckContainer/DeckCardList";
                }
            }

            if (targetPath == UITutorialConstants.SPECIAL_MISSION_SELECT)
            {
                // int.Parse throws FormatException if additionalData is not an integer.
                var stageNumber = int.Parse(additionalData);
                
                // The page is switched immediately so the stage object exists for the query that
                // follows.
                var stageModeCall = new SpecialMissionMessage.ChangePage
                {
                     StageNumber = stageNumber,
                     IsImmediate = true
                };
                stageModeCall.Dispatch();

                var functor = new SpecialMissionMessage.FindStageObjectQuery
                {
                    StageNumber = stageNumber
                };

                if (functor.Query())
                {
                    targetPath = functor.FoundGameObject.transform.GetFullName();    
                }
                else
                {
                    Debug.LogError("데이터가 이상합니다: " + targetPath + " 를 확인해주세요");
                }
            }

            if (targetPath == UITutorialConstants.CAMPAIGN_SELECT)
            {
                var stageID = int.Parse(additionalData);
                // The campaign stage ID is converted to the stage-mode index that the worldmap
                // query expects.
                var stageIndex = StageModeIndexer.GetStageModeIndex(StageModeIndexer.StageMode.Campaign, stageID);

                var functor = new WorldmapMainModule.FindStageObjectQuery
                {
                    StageNumber = stageIndex
                };
                if (functor.Query())
                {
                    targetPath = functor.FoundGameObject.transform.GetFullName();
                }
                else
                {
                    Debug.LogError("데이터가 이상합니다: " + targetPath + " 를 확인해주세요");
                }
            }

            if (targetPath == UITutorialConstants.DAILY_QUEST_SELECT)
            {
                return false;
            }

            if (targetPath == UITutorialConstants.SELECT_FIRST_DECK)
            {
                // Picking the first deck is only needed when another deck is current; then
                // additionalData names the real target.
                if (GameSystem.FindModule<DeckModule>().CurrentDeckIndex != 0)
                {
                    targetPath = additionalData;
                }
                else
                {
                    return false;
                }
            }
            
            if (targetPath == UITutorialConstants.FIND_IN_LEADER_LIST)
            {
                var query = new GetLeaderListLeaderSlot
                {
                    LeaderName = additionalData
                };

                if (query.Query())
                {
                    // Leader slots are addressed by their index as the child name under the list
                    // content.
                    targetPath = "LeaderSelectPopup/Frame/ScrollRect/Viewport/Content/" + query.Index;
                }
            }
            
            if (targetPath == UITutorialConstants.FIND_SHOP_ITEM)
            {
                var query = new FindShopItemPathByName
                {
                    Name = additionalData
                };
                if (query.Query())
                {
                    targetPath = query.Path;
                }
            }
            return true;
        }

        /// <summary>
        /// Wraps (text) and [text] in rich-text color tags and drops the brackets. For example,
        /// "Tap (Card) [OK]" becomes "Tap &lt;color=CARD_COLOR&gt;Card&lt;/color&gt;
        /// &lt;color=BUTTON_COLOR&gt;OK&lt;/color&gt;", with each color name replaced by its value.
        /// </summary>
        private string ParseStringColor()
        {
            var text = LocalizationDataRepository.TranslateText(msgKey);
            // A null or empty translation is returned as it is.
            if (text.IsNullOrEmpty())
            {
                return text;
            }
            
            var newText = string.Empty;
            foreach (var w in text.Split('('))
            {
                if (w.Contains(")"))
                {
                    newText += "<color=" + UITutorialConstants.CARD_COLOR + ">";
                    newText += w.Replace(")", "</color>");
                }
                else
                {
                    newText += w;
                }
            }

            // The second pass runs on the already-colored text, so square brackets inside
            // parentheses are colored too.
            var lastText = string.Empty;
            foreach (var w in newText.Split('['))
            {
                if (w.Contains("]"))
                {
                    lastText += "<color=" + UITutorialConstants.BUTTON_COLOR + ">";
                    lastText += w.Replace("]", "</color>");
                }
                else
                {
                    lastText += w;
                }
            }

            return lastText;
        }
    }
}
