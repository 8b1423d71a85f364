/*
 * Shows one opponent slot on the Operation screen. Init fills in the leader card, name and level,
 * then changes the icon's look by status; only the current stage gets a click handler and a
 * looping highlight. A click registers a history entry that can rebuild the start popup and opens
 * that popup at once; closing it pops the history and confirming clears it. Play_Attention keeps
 * at most one highlight tween per icon in ActiveTweenPool, keyed by the transform's hash.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Sirenix.OdinInspector;

using IxmeZa;
using ClientMV.Data;
using ClientMV.Sound;
using ClientMV.UI.Modal;
using ClientMV.Localization;
using Melvezo;
using DG.Tweening;
using EvtaRel;

namespace ClientMV.UI.Operation
{
    using static ClientMV.Data.DB;
    public class OperationStageIcon : MVUIPartBehaviour
    {
        [SceneObject("./Text_CharacterName")]
        private Text characterNameText = null;
        [SceneObject("./Text_LV")]
        private Text levelText = null;
        [SceneObject("./Effect_CurrentBorder")]
        private Image currentEffect = null;

        [TitleGroup("Attention")]
        [SerializeField, LabelText("Duration")]
        private float attention_duration = 0;
        [TitleGroup("Attention")]
        [SerializeField]
        private int loopCount = 0;
        [TitleGroup("Attention")]
        [SerializeField]
        private LoopType loopType = LoopType.Restart;

        public enum IconStatus
        {
            Locked,
            Complete,
            Currtent,
        }

        public void Init(IconStatus status, int level, DeckInfo deckinfo, int id, string userName, int index)
        {            
           var CardData = CardDataRepository.GetCardData(deckinfo.LeaderCard);
            var cardLayout = gameObject.FindChildByName<CardViewLayout>("CARD_Leader");
            cardLayout.Set(CardData);
          
            FontManager.CheckDefaultFont(characterNameText).text = userName;
            FontManager.CheckDefaultFont(levelText).text = string.Format("LV. {0}",level);
            // Zero-based positions 2 and 4, the third and fifth icons, also switch on the reward
            // box state.
            if(index == 2 || index == 4)
            {
                GetComponent<StatusSelector>().Set("RewardBoxOn");
            }

            switch (status)
            {
                // Grayscale runs from full for Locked, through half for Complete, to none for
                // Currtent.
                case IconStatus.Locked:
                    {
                        GetComponentInChildren<UIEffect>().GrayscaleStrength = 1;
                        GetComponent<StatusSelector>().Set("Locked");
                        break;
                    }
                case IconStatus.Complete:
                    {
                        GetComponentInChildren<UIEffect>().GrayscaleStrength = 0.5f;
                        GetComponent<StatusSelector>().Set("Complete");
                        break;

                    }
                case IconStatus.Currtent:
                    {
                        GetComponentInChildren<UIEffect>().GrayscaleStrength = 0;
                        GetComponent<StatusSelector>().Set("Current");                    

                        var button = GetComponentInChildren<Button>();                      
                        // Listeners are cleared first, so calling Init again on the same icon does
                        // not stack a second click handler.
                        button.onClick.RemoveAllListeners();
                        button.onClick.AddListener(() =>
                        {
                            // popCallBack is both stored as the history entry's Action and called
                            // right away, so the same popup can be rebuilt from the history. Its
                            // OnClose pops that entry and its OnConfirm clears the whole history.
                            Action popCallBack = () => {
                                ModalModule.OpenOperationStartMessage msg = new ModalModule.OpenOperationStartMessage();
                                msg.StageID = id;                            
                                msg.OnClose =() => {
                                        var popMsg = new MVStateModule.PopHistory();
                                        popMsg.Dispatch();
                                };
                                msg.OnConfirm = () => {
                                    var clearMsg = new MVStateModule.ClearHistory();
                                    clearMsg.Dispatch();
                                };                    
                                msg.Dispatch();
                            };
                            var addMsg = new MVStateModule.AddHistory() { Name=$"Popup",  Action=popCallBack };
                            addMsg.Dispatch();
                            popCallBack();    

                            SoundModule.PlayUISound(UISound.Click, button.gameObject);
                        });

                        Play_Attention();                        

                        break;
                    }
                default:
                    break;
            }
        }

        public void Play_Attention()
        {
            // Stops the tween this icon registered earlier under the same key before a new
            // sequence takes its place.
            ActiveTweenPool.Instance.Kill(transform.GetHashCode());

            Sequence HideSequence = DOTween.Sequence();
            HideSequence.OnStart(() =>
            {
                currentEffect.color.OverrideAlpha(1);
            });
            // Fades the border alpha to zero at a linear rate. The loop settings sit on the inner
            // tween, so the sequence holds a single looping fade.
            HideSequence.Append
                (
                    DOTween.ToAlpha(() => currentEffect.color, (a) => currentEffect.color = a, 0, attention_duration)
                        .SetLoops(loopCount, loopType)
                        .SetEase(Ease.Linear)
                );
            ActiveTweenPool.Instance.Add(transform.GetHashCode(), HideSequence);
        }
    }
}
