/*
 * Draws the tutorial overlay for one step at a time and reports when the player may move on. A
 * highlighted object is lifted out of its parent into the Container while a clone keeps its place,
 * and Update keeps the original on the clone's position. The wait methods only arm a condition: a
 * click on a target or an input block, or a target becoming active, inactive or destroyed. When
 * the condition is met, waitClick dispatches TutorialModule.ProgressCall, which is how the next
 * step is driven. ResetObjects must run between steps to remove listeners, put originals back and
 * restore saved state.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Melvezo;
using System.Linq;
using ClientMV.Sound;
using System;
using ClientMV.UI.StateSelector;
using System.Collections.Generic;
using ClientMV.Localization;
using UnityEngine.SceneManagement;
using ClientMV.Cutscene;

namespace ClientMV
{
    internal class TutorialBehaviour : MonoBehaviour
    {
        [SerializeField]
        private string targetObject;

        [SerializeField]
        private string additionalTargetObject;

        [SceneObject("./Spotlight")]
        private GameObject spotlightObj;

        [SceneObject("./Spotlight")]
        private Spotlight spotlight;

        [SceneObject("./Spotlight/DebugButton")]
        private Button debugButton;

        [SceneObject("./Container")]
        private GameObject containerObj;

        [SceneObject("./Container")]
        private Transform containerRoot;

        [SceneObject("./MessageBackground")]
        private GameObject messageBackgroundObj;

        [SceneObject("./GuideMessage")]
        private GameObject guideMessageObj;

        [SceneObject("./GuideMessageRoot")]
        private Transform guideMessageRoot;

        [SceneObject("./GuideMessage/Text")]
        private Text guideMessage;

        [SceneObject("./InputBlock")]
        private GameObject inputBlockObj;

        [SceneObject("./InputBlock")]
        private Button inputBlock;

        [SceneObject("./UpperInputBlock")]
        private GameObject upperInputBlockObj;

        [SceneObject("./UpperInputBlock")]
        private Button upperInputBlock;

        [SceneObject("./MessageSkipBlock")]
        private GameObject messageSkipObj;

        [SceneObject("./MessageSkipBlock")]
        private Button messageSkip;

        Canvas uiTutorialCanvas;
        /// <summary>
        /// Watched by Update; set by WaitActive and WaitInactive and cleared by ResetObjects.
        /// </summary>
        private GameObject waitActive;
        private GameObject waitInactive;
        /// <summary>
        /// originalObject is the live highlighted object, moved under containerRoot while
        /// highlighted; copiedObject is its clone, left in the original's old place.
        /// </summary>
        private GameObject originalObject;
        private GameObject copiedObject;
        private Action updatePosition;
        /// <summary>
        /// Shared callback for every wait. The same instance is added to buttons and input blocks
        /// so RemoveListener(waitClick) in ResetObjects can find it.
        /// </summary>
        private UnityEngine.Events.UnityAction waitClick;
        private UnityEngine.Events.UnityAction skipMessage;
        /// <summary>
        /// Kept so ResetObjects can remove exactly the delegate WaitForClick added to the toggles.
        /// </summary>
        private UnityEngine.Events.UnityAction<bool> waitToggle;
        private Tween messageTween;

        /// <summary>
        /// Makes the destroyed-object check in Update fire once, since waitForDelete stays null
        /// afterwards.
        /// </summary>
        private bool isWaitForDelete = false;
        private GameObject waitForDelete;

        GameObject additionalOriginalObject;
        GameObject additionalCopiedObject;
        /// <summary>
        /// Enabled state of each RaycastTarget before WaitForClick(true) turned it off;
        /// ResetObjects restores it and then empties this map.
        /// </summary>
        Dictionary<RaycastTarget, bool> raycastTargetOriginalStatus;
        /// <summary>
        /// The highlighted Canvas's overrideSorting before HighlightInternal turned it off; null
        /// means there is nothing to restore.
        /// </summary>
        bool? originalOverrideSorting;

        private void Awake()
        {
            GameSystem.RegisterObject(this);
            uiTutorialCanvas = this.gameObject.GetComponentInParent<Canvas>();
            raycastTargetOriginalStatus = new Dictionary<RaycastTarget, bool>();
            originalOverrideSorting = null;

            // All overlay parts start hidden, and IsPlaying reads these same objects, so it
            // reports false until a step shows one.
            spotlightObj.SetActive(false);
            containerObj.SetActive(false);
            messageBackgroundObj.SetActive(false);
            guideMessageObj.SetActive(false);
            inputBlockObj.SetActive(false);
            upperInputBlockObj.SetActive(false);
            messageSkipObj.SetActive(false);
            spotlight.Initialize();

            waitClick = delegate ()
            {
                new TutorialModule.ProgressCall().Dispatch();
            };

            skipMessage = delegate ()
            {
                // Kill(true) completes the tween before killing it, so the message jumps to full
                // scale and its OnComplete hides the skip block.
                this.messageTween.Kill(true);
                this.spotlight.Kill(true);
            };

            messageSkip.onClick.AddListener(skipMessage);
            debugButton.onClick.AddListener(delegate
            {
                GameSystem.Dispatch(new ClientMV.UI.Modal.ModalModule.OpenTestMenu());
                new TutorialModule.DebugButtonCall { IsOpen = true }.Dispatch();
            });

            FeatureMatrix.SetFeatureButtonState("Debug", debugButton.gameObject);
        }

        private void OnDestroy()
        {
            GameSystem.UnregisterObject(this);
        }

        void Update()
        {
            // All three are set only between HighlightInternal and ResetObjects.
            if (originalObject != null
                && copiedObject != null
                && updatePosition != null)
            {
                updatePosition.Invoke();
            }

            // These two checks fire waitClick on every frame the condition holds, not just once,
            // until ResetObjects clears the fields.
            if (waitActive != null && waitActive.activeSelf)
            {
                waitClick.Invoke();
            }

            if (waitInactive != null && waitInactive.activeSelf == false)
            {
                waitClick.Invoke();
            }

            // Unity's == treats a destroyed object as null. Clearing the flag first makes this
            // fire once. If Find returned null in WaitDestroy, it fires on the next frame.
            if (isWaitForDelete && waitForDelete == null)
            {
                isWaitForDelete = false;
                waitClick.Invoke();
            }
        }

        /// <summary>
        /// The names go into the serialized fields, where HighlightInternal reads them.
        /// </summary>
        public void Highlight(string targetName, string additionalTargetName, string attentionTarget)
        {
            targetObject = targetName;
            additionalTargetObject = additionalTargetName;
            this.HighlightInternal(attentionTarget);
        }

        public void ShowMessage(string message, float yPosition, bool showBackground = false, float additionalDelay = 0f)
        {
            inputBlockObj.SetActive(true);
            guideMessageObj.SetActive(true);
            messageBackgroundObj.SetActive(showBackground);
            messageSkipObj.SetActive(true);

            FontManager.CheckDefaultFont(guideMessage).text = message;
            // The root is squashed to zero height and scaled back to 1 over 0.2 s after
            // additionalDelay; e.g. additionalDelay 0.5 opens the message from 0.5 s to 0.7 s. The
            // skip block is active only for that span: tapping it completes the tween, and
            // OnComplete hides the block.
            guideMessageRoot.localPosition = guideMessageRoot.localPosition.OverrideY(yPosition);
            guideMessageRoot.localScale = new Vector3(1f, 0f, 1f);
            messageTween = guideMessageRoot.DOScaleY(1f, 0.2f).SetEase(Ease.OutQuad).SetDelay(additionalDelay);
            messageTween.OnComplete(delegate
            {
                this.messageSkipObj.SetActive(false);
            });

            SoundModule.PlaySoundGroup("UI_Tutorial_Guide");
        }

        public void WaitForTargetClick(string target)
        {
            var targetObject = GameObjectEx.Find(target);
            if (targetObject == null)
            {
                UnityEngine.Debug.Log("Object Not Found: " + SceneManager.GetActiveScene().name + " / " + this.targetObject);
                return;
            }

            // Only the first Button in the target or its children is watched.
            var button = targetObject.GetComponentInChildren<Button>();
            if (button == null)
            {
                UnityEngine.Debug.Log("Object Does Not Have Button: " + SceneManager.GetActiveScene().name + " / " + this.targetObject);
                return;
            }

            // Declared before it is assigned so the delegate can remove itself, which makes the
            // wait one-shot.
            UnityEngine.Events.UnityAction onClick = null;
            onClick = delegate ()
            {
                waitClick.Invoke();
                button.onClick.RemoveListener(onClick);
            };

            button.onClick.AddListener(onClick);
        }

        public void WaitForClick(bool isWaitInputBlock)
        {
            // With true, the object stays visible but its RaycastTargets are switched off, and
            // only the upper input block advances. With false, the player must use the highlighted
            // object itself, or the lower input block when it has neither buttons nor toggles.
            if (isWaitInputBlock)
            {
                if (originalObject != null)
                {
                    RaycastTarget[] raycastTargets = originalObject.GetComponentsInChildren<RaycastTarget>();
                    foreach (var raycastTarget in raycastTargets)
                    {
                        // Dictionary.Add throws on a key already present, so a second call on the
                        // same object needs ResetObjects in between.
                        raycastTargetOriginalStatus.Add(raycastTarget, raycastTarget.enabled);
                        raycastTarget.enabled = false;
                    }
                }


                upperInputBlockObj.SetActive(true);
                upperInputBlock.onClick.AddListener(waitClick);
            }
            else
            {
                inputBlockObj.SetActive(true);

                if (copiedObject != null)
                {
                    // RemoveAllListeners strips only listeners added at runtime, so handlers added
                    // by code to the clone's buttons and toggles no longer run.
                    var copiedButtons = copiedObject.GetComponentsInChildren<Button>();
                    foreach (var button in copiedButtons)
                    {
                        button.onClick.RemoveAllListeners();
                    }

                    var copiedToggles = copiedObject.GetComponentsInChildren<Toggle>();
                    foreach (var toggle in copiedToggles)
                    {
                        toggle.onValueChanged.RemoveAllListeners();
                    }
                }

                if (originalObject != null)
                {
                    var buttons = originalObject.GetComponentsInChildren<Button>();
                    foreach (var button in buttons)
                    {
                        // waitClick is added beside the buttons' own listeners, so the original
                        // action still runs and the step also advances.
                        button.onClick.AddListener(waitClick);
                    }

                    // Buttons win over toggles: with at least one button, no toggle is wired and
                    // the input block gets no listener.
                    if (buttons.Any())
                    {
                        return;
                    }

                    var toggles = originalObject.GetComponentsInChildren<Toggle>();

                    // Advances only when a toggle turns on; turning one off does nothing.
                    UnityEngine.Events.UnityAction<bool> onSelect = delegate (bool isOn)
                    {
                        if (isOn)
                        {
                            waitClick.Invoke();
                        }
                    };

                    waitToggle = onSelect;
                    foreach (var toggle in toggles)
                    {
                        toggle.onValueChanged.AddListener(onSelect);
                    }

                    if (toggles.Any())
                    {
                        return;
                    }
                }
                // Reached when originalObject is null or has neither buttons nor toggles; then a
                // tap on the input block advances.
                inputBlock.onClick.AddListener(waitClick);
            }
        }

        public void InputBlock(bool isBlock)
        {
            inputBlockObj.SetActive(isBlock);
        }

        public void WaitActive(string target)
        {
            // If the lookup returns null, Update never fires this wait; the same holds for
            // WaitInactive below.
            waitActive = GameObjectEx.SearchByPath(target);
        }

        public void WaitInactive(string target, bool block)
        {
            waitInactive = GameObjectEx.Find(target);
            InputBlock(block);
        }

        public void WaitDestroy(string target)
        {
            isWaitForDelete = true;
            waitForDelete = GameObjectEx.Find(target);
        }

        public void ResetObjects(bool preserveBlockActive = false)
        {
            // Completing the tween runs its OnComplete, which hides the skip block.
            messageTween.Kill(true);
            spotlight.QuickHide();

            spotlightObj.SetActive(false);
            containerObj.SetActive(false);
            messageBackgroundObj.SetActive(false);
            guideMessageObj.SetActive(false);
            
            // The input block stays only if asked for and already active; e.g.
            // WaitInactive(target, true) followed by ResetObjects(true) keeps blocking.
            inputBlockObj.SetActive(preserveBlockActive && this.inputBlockObj.activeSelf);
            inputBlock.onClick.RemoveAllListeners();
            upperInputBlockObj.SetActive(false);
            upperInputBlock.onClick.RemoveAllListeners();


            waitActive = null;
            waitInactive = null;

            if (originalObject != null)
            {
                // Only state selectors on active children are switched back.
                var stateSelectors = originalObject.GetComponentsInChildren<IStateSelector>(false);
                foreach (var stateSelector in stateSelectors)
                {
                    stateSelector.Set("AttentionOff");
                }

                var buttons = originalObject.GetComponentsInChildren<Button>();
                foreach (var button in buttons)
                {
                    button.onClick.RemoveListener(waitClick);
                }

                if (waitToggle != null)
                {
                    var toggles = originalObject.GetComponentsInChildren<Toggle>();
                    foreach (var toggle in toggles)
                    {
                        toggle.onValueChanged.RemoveListener(waitToggle);
                    }
                    waitToggle = null;
                }

                if (copiedObject != null)
                {
                    // The original returns to the clone's parent at the clone's sibling index, the
                    // slot it held before HighlightInternal moved it.
                    int siblingIndex = copiedObject.transform.GetSiblingIndex();
                    originalObject.transform.SetParent(copiedObject.transform.parent, true);
                    originalObject.transform.SetSiblingIndex(siblingIndex);
                }


                foreach (var item in raycastTargetOriginalStatus)
                {
                    item.Key.enabled = item.Value;
                }
                raycastTargetOriginalStatus = new Dictionary<RaycastTarget, bool>();

                if (originalOverrideSorting != null)
                {
                    Canvas canvas = originalObject.GetComponent<Canvas>();
                    if (canvas != null)
                    {
                        canvas.overrideSorting = (bool)this.originalOverrideSorting;
                    }
                    originalOverrideSorting = null;
                }
            }

            // Clones go into containerRoot only after the originals have left it, so ClearChildren
            // below acts on copies alone.
            if (copiedObject != null)
            {
                copiedObject.transform.SetParent(containerRoot, true);
                copiedObject.SetActive(false);
            }

            if (additionalOriginalObject != null && additionalCopiedObject != null)
            {
                int siblingIndex = additionalCopiedObject.transform.GetSiblingIndex();
                additionalOriginalObject.transform.SetParent(additionalCopiedObject.transform.parent, true);
                additionalOriginalObject.transform.SetSiblingIndex(siblingIndex);
            }

            if (additionalCopiedObject != null)
            {
                additionalCopiedObject.transform.SetParent(containerRoot, true);
                Destroy(additionalCopiedObject);
            }

            containerRoot.ClearChildren();

            // Clearing these stops the position sync in Update and lets the next highlight start
            // fresh.
            copiedObject = null;
            updatePosition = null;
            originalObject = null;
            additionalCopiedObject = null;
            additionalOriginalObject = null;
        }

        public bool IsPlaying()
        {
            // True while any overlay part is shown; the skip block is not counted.
            return this.spotlightObj.activeSelf
                || this.messageBackgroundObj.activeSelf
                || this.containerObj.activeSelf
                || this.guideMessageObj.activeSelf
                || this.upperInputBlockObj.activeSelf
                || this.inputBlockObj.activeSelf;
        }

        public void SetSortingOrder(int order)
        {
            uiTutorialCanvas.sortingOrder = order;
        }

        public void HideDebugButton()
        {
            debugButton.SetActive(false);
        }

        void HighlightInternal(string attentionTarget)
        {
            // An empty target name does nothing, not even the fallback.
            if (targetObject.IsNullOrEmpty())
            {
                return;
            }

            // GameObjectEx.Find is tried first and Unity's GameObject.Find second. If both fail,
            // the step waits for a tap on the upper input block instead of highlighting.
            var foundObject = GameObjectEx.Find(targetObject);
            if (foundObject == null)
            {
                foundObject = GameObject.Find(targetObject);

                if (foundObject == null)
                {
                    Debug.LogWarning("Object Not Found: " + SceneManager.GetActiveScene().name + " / " + this.targetObject);
                    CannotFindObjectFallback();

                    return;
                }
            }

            // The extra object gets the same swap as the main one: a clone takes its sibling index
            // in the old parent, and the original moves to containerRoot. If it is not found, it
            // is skipped without a log.
            if (!additionalTargetObject.IsNullOrEmpty())
            {
                var additionalObject = GameObjectEx.Find(additionalTargetObject);
                if (additionalObject != null)
                {
                    additionalOriginalObject = additionalObject;
                    int siblingIndex = additionalOriginalObject.transform.GetSiblingIndex();
                    GameObject copiedAdditionalObject = GameObject.Instantiate(additionalOriginalObject, additionalOriginalObject.transform.parent, true);
                    additionalOriginalObject.transform.SetParent(containerRoot, true);
                    copiedAdditionalObject.transform.SetSiblingIndex(siblingIndex);
                    additionalCopiedObject = copiedAdditionalObject;
                    
                }
            }

            this.originalObject = foundObject;

            // The old overrideSorting is saved and turned off while the object sits in the
            // tutorial container; ResetObjects restores it.
            Canvas canvas = originalObject.GetComponent<Canvas>();
            if (canvas != null)
            {
                originalOverrideSorting = canvas.overrideSorting;
                canvas.overrideSorting = false;
            }

            // The input block stays on until the spotlight finishes focusing; the Focus callback
            // hides it.
            spotlightObj.SetActive(true);
            inputBlockObj.SetActive(true);
            containerObj.SetActive(true);

            int index = this.originalObject.transform.GetSiblingIndex();
            // Both Instantiate and SetParent keep world positions, so neither object jumps on
            // screen. The clone takes the original's sibling index and name, so the old parent's
            // child order and names look unchanged.
            var copied = GameObject.Instantiate(originalObject, originalObject.transform.parent, true);
            this.originalObject.transform.SetParent(containerRoot, true);
            copied.transform.SetSiblingIndex(index);
            copied.name = originalObject.name;

            IStateSelector statusSelector = null;
            // Without attentionTarget, the first active IStateSelector under the object is used.
            // Otherwise the child at that path must exist, and its IStateSelector is used.
            if (attentionTarget.IsNullOrEmpty())
            {
                statusSelector = this.originalObject.GetComponentInChildren<IStateSelector>(false);
            }
            else
            {
                statusSelector = this.originalObject.transform.FindChildByPath(attentionTarget).GetComponent<IStateSelector>();
            }

            copiedObject = copied;

            spotlight.Focus(this.originalObject, 0.01f, delegate ()
            {
                if (statusSelector != null)
                {
                    statusSelector.Set("AttentionOn");
                }
                else
                {
                    Debug.Log("NO SELECTOR");
                }

                inputBlockObj.SetActive(false);
            });

            // Run every frame by Update, so the original follows the clone when the old parent's
            // layout moves it.
            updatePosition = delegate ()
            {
                if (this.originalObject == null)
                {
                    return;
                }
                
                this.originalObject.transform.position = copiedObject.transform.position;
            };
        }

        private void CannotFindObjectFallback()
        {
            // With no object found, WaitForClick(true) skips the RaycastTarget step and only arms
            // the upper input block.
            WaitForClick(true);
        }
    }
}
