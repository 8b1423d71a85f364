/*
 * Runs the on-screen tutorial steps. Highlighting moves the real target into a container drawn
 * above a spotlight and leaves a clone at its old sibling index, while Update keeps the real
 * object at the clone's position. ShowMessage shows a guide message that scales in. Each Wait
 * method arms one condition: a target click, a blocker click, or an object becoming active,
 * inactive or destroyed. When the condition is met, waitClick dispatches ProgressCall.
 * ResetObjects undoes a step: it returns originals to their places, restores raycast targets and
 * override sorting, and removes listeners.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ClientMV.Sound;
using ClientMV.TutorialModule;
using ClientMV.UI;
using static ClientMV.UI.Modal.ModalModule;
using ClientMV.UI.StateSelector;
using ClientMV.Localization;
using DG.Tweening;
using Melvezo;

using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace ClientMV
{
    internal partial class TutorialBehaviour : MonoBehaviour
    {
        /// <summary>
        /// Kept so ResetObjects can remove exactly this delegate from the original's toggles.
        /// </summary>
        private UnityEngine.Events.UnityAction<bool> waitToggle;

        /// <summary>
        /// Registers with GameSystem, which OnDestroy undoes, and hides every overlay part. It then
        /// builds the shared delegates used by the wait methods and the skip button.
        /// </summary>
        private void Awake()
        {
            Melvezo.GameSystem.RegisterObject(this, null);
            uiTutorialCanvas =  gameObject.GetComponentInParent<Canvas>();
            raycastTargetOriginalStatus = new Dictionary<RaycastTarget, bool>();
            originalOverrideSorting = null;
            spotlightObj.SetActive(false);
            containerObj.SetActive(false);
            messageBackgroundObj.SetActive(false);
            guideMessageObj.SetActive(false);
            inputBlockObj.SetActive(false);
            upperInputBlockObj.SetActive(false);
            messageSkipObj.SetActive(false);
            spotlight.Initialize();
            // waitClick is the single progress signal; every wait condition ends by calling it.
            waitClick = delegate
            {
                new ProgressCall().Dispatch(null);
            };
            // Kill(true) completes the message and spotlight animations at once instead of leaving
            // them part-way.
            skipMessage = delegate
            {
                messageTween.Kill(true);
                spotlight.Kill(true);
            };
            messageSkip.onClick.AddListener(skipMessage);
            debugButton.onClick.AddListener(delegate
            {
                GameSystem.Dispatch<OpenTestMenu>(new OpenTestMenu());
                new DebugButtonCall
                {
                    IsOpen = true
                }.Dispatch(null);
            });
            // The debug button's state is set by the "Debug" feature entry.
            Melvezo.FeatureMatrix.SetFeatureButtonState("Debug", debugButton.gameObject);
        }

        private void OnDestroy()
        {
            // Skips unregistering when GameSystem is no longer initialized.
            if (GameSystem.IsInitialized)
            {
                GameSystem.UnregisterObject(this, null);
            }
        }

        private void Update()
        {
            // Pins the highlighted original to its clone every frame, so it follows any layout
            // movement of the place the clone holds.
            if (originalObject != null && copiedObject != null && this.updatePosition != null)
            {
                this.updatePosition();
            }
            // These two checks stay armed until ResetObjects clears the fields, so waitClick runs
            // on every frame the condition holds.
            if (waitActive != null && waitActive.activeSelf)
            {
                waitClick();
            }
            if (waitInactive != null && !waitInactive.activeSelf)
            {
                waitClick();
            }
            // The flag separates "waiting" from "nothing to wait for". Once the object is
            // destroyed its reference compares equal to null, and progress fires once. If Find
            // returned null, progress fires on the next frame.
            if (isWaitForDelete && waitForDelete == null)
            {
                isWaitForDelete = false;
                waitClick();
            }
        }

        /// <summary>
        /// Stores the target names in fields for HighlightInternal, which reads them.
        /// </summary>
        public void Highlight(string targetName, string additionalTargetName, string attentionTarget)
        {
            this.targetObject = targetName;
            this.additionalTargetObject = additionalTargetName;
            this.HighlightInternal(attentionTarget);
        }

        /// <summary>
        /// Blocks input, shows the message, and scales its root's Y from 0 to 1 over 0.2 seconds
        /// after additionalDelay. The skip button stays visible only until that tween completes.
        /// </summary>
        public void ShowMessage(string message, float yPosition, bool showBackground = false, float additionalDelay = 0f)
        {
            inputBlockObj.SetActive(true);
            guideMessageObj.SetActive(true);
            messageBackgroundObj.SetActive(showBackground);
            messageSkipObj.SetActive(true);
            guideMessage.CheckDefaultFont().text = message;
            guideMessageObj.transform.localPosition = Vector3.zero;

            guideMessageRoot.localPosition = Vector3.zero;
            guideMessageRoot.localScale = new Vector3(1, 0, 1);
            messageTween = guideMessageRoot.DOScaleY(1, 0.2f).SetEase(Ease.OutQuad).SetDelay(additionalDelay);
            messageTween.OnComplete(delegate
            {
                messageSkipObj.SetActive(false);
            });

            // When a target is highlighted, the message is pushed off the target. Both rects are
            // offset by their localPosition so they are compared in their parents' local space.
            if (originalObject != null)
            {
                RectTransform rtSource = guideMessageObj.GetComponent<RectTransform>();
                RectTransform rtTarget = originalObject.GetComponent<RectTransform>();

                Rect rSource = rtSource.rect;
                rSource.position = rSource.position + (Vector2)rtSource.localPosition;
                Rect rTarget = rtTarget.rect;
                rTarget.position = rTarget.position + (Vector2)rtTarget.localPosition;

                if (rSource.Overlaps(rTarget) == true)
                {
                    // Example: a source 200 high with rect y -100, and a target 100 high with rect
                    // y -50 at local y 0. That gives 100 + 50 - 50 = 100, so the message's local y
                    // becomes 100.
                    float tSuggestSourceY = rSource.height * .5f + rTarget.height * .5f - Mathf.Abs(rSource.y - rTarget.y);

                    rtSource.localPosition = rtSource.localPosition.OverrideY(tSuggestSourceY);
                }
            }

            SoundModule.PlaySoundGroup("UI_Tutorial_Guide");
        }

        /// <summary>
        /// Hooks the first Button found under the named object, so that one click on it calls
        /// waitClick. Logs and returns when the object or button is missing.
        /// </summary>
        public void WaitForTargetClick(string target)
        {
            GameObject targetObject = GameObjectEx.Find(target);
            if (targetObject == null)
            {
                Debug.Log("Object Not Found: " + SceneManager.GetActiveScene().name + " / " + this.targetObject);
                return;
            }

            Button button = targetObject.GetComponentInChildren<Button>();
            if (button == null)
            {
                Debug.Log("Object Does Not Have Button: " + SceneManager.GetActiveScene().name + " / " + this.targetObject);
                return;
            }

            // Declared before assignment so the delegate can remove itself after the first click.
            UnityEngine.Events.UnityAction onClick = null;
            onClick = delegate ()
            {
                this.waitClick();
                button.onClick.RemoveListener(onClick);
            };

            button.onClick.AddListener(onClick);
        }

        /// <summary>
        /// With true, the original's raycast targets are disabled and a click on the upper blocker
        /// progresses. With false, the lower blocker is shown, the clone's runtime listeners are
        /// stripped, and the original's buttons, or else its toggles, carry the progress. Only when
        /// neither exists does a click on the blocker progress.
        /// </summary>
        public void WaitForClick(bool isWaitInputBlock)
        {
            if (isWaitInputBlock)
            {
                if (originalObject != null)
                {
                    foreach (RaycastTarget raycastTarget in originalObject.GetComponentsInChildren<RaycastTarget>())
                    {
                        // Dictionary.Add throws on a key already present. This path must not run
                        // twice for the same original before ResetObjects clears the dictionary.
                        raycastTargetOriginalStatus.Add(raycastTarget, raycastTarget.enabled);
                        raycastTarget.enabled = false;
                    }
                }
                upperInputBlockObj.SetActive(true);
                upperInputBlock.onClick.AddListener(this.waitClick);
            }
            else
            {
                inputBlockObj.SetActive(true);
                if (copiedObject != null)
                {
                    var copiedButtons = copiedObject.GetComponentsInChildren<Button>();
                    foreach (Button button in copiedButtons)
                    {
                        button.onClick.RemoveAllListeners();
                    }

                    var copiedToggles = copiedObject.GetComponentsInChildren<Toggle>();
                    foreach (Toggle toggle in copiedToggles)
                    {
                        toggle.onValueChanged.RemoveAllListeners();
                    }
                }
                if (originalObject != null)
                {
                    Button[] buttons;

                    buttons = originalObject.GetComponentsInChildren<Button>();
                    foreach(Button button in buttons)
                    {
                        button.onClick.AddListener(this.waitClick);
                    }

                    // When the original has buttons, the blocker gets no listener, so only a
                    // button press advances.
                    if(buttons.Any())
                    {
                        return;
                    }

                    var toggles = originalObject.GetComponentsInChildren<Toggle>();
                    // Stored in waitToggle for removal later; a toggle advances only when it is
                    // switched on.
                    UnityEngine.Events.UnityAction<bool> action = waitToggle = delegate (bool isOn)
                    {
                        if (isOn)
                        {
                            this.waitClick();
                        }
                    };

                    foreach (Toggle toggle in toggles)
                    {
                        toggle.onValueChanged.AddListener(action);
                    }

                    if (toggles.Any())
                    {
                        return;
                    }
                }
                // Reached with no original, or with an original that has neither buttons nor
                // toggles.
                inputBlock.onClick.AddListener(this.waitClick);
            }
        }

        public void InputBlock(bool isBlock)
        {
            inputBlockObj.SetActive(isBlock);
        }

        public void WaitActive(string target)
        {
            waitActive = GameObjectEx.SearchByPath(target);
        }

        /// <summary>
        /// Also shows or hides the input blocker while waiting.
        /// </summary>
        public void WaitInactive(string target, bool block)
        {
            waitInactive = GameObjectEx.Find(target);
            this.InputBlock(block);
        }

        public void WaitDestroy(string target)
        {
            this.isWaitForDelete = true;
            this.waitForDelete = GameObjectEx.Find(target);
        }

        /// <summary>
        /// preserveBlockActive keeps the input blocker on only if it was already active. The rest
        /// of the overlay is hidden and cleared.
        /// </summary>
        public void ResetObjects(bool preserveBlockActive = false)
        {
            messageTween.Kill(true);
            spotlight.QuickHide();

            spotlightObj.SetActive(false);
            containerObj.SetActive(false);
            messageBackgroundObj.SetActive(false);
            guideMessageObj.SetActive(false);
            inputBlockObj.SetActive(preserveBlockActive && inputBlockObj.activeSelf);
            inputBlock.onClick.RemoveAllListeners();
            upperInputBlockObj.SetActive(false);
            upperInputBlock.onClick.RemoveAllListeners();
            waitActive = null;
            waitInactive = null;

            if (originalObject != null)
            {
                // Only active state selectors under the original are set back to AttentionOff.
                IStateSelector[] stateSelector = originalObject.GetComponentsInChildren<IStateSelector>(false);
                foreach (IStateSelector stateSelector2 in stateSelector)
                {
                    stateSelector2.Set("AttentionOff");
                }

                Button[] component = originalObject.GetComponentsInChildren<Button>();
                foreach (Button button in component)
                {
                    button.onClick.RemoveListener(waitClick);
                }

                if (waitToggle != null)
                {
                    foreach (Toggle toggle in originalObject.GetComponentsInChildren<Toggle>())
                    {
                        toggle.onValueChanged.RemoveListener(waitToggle);
                    }
                    waitToggle = null;
                }

                // The original goes back under the clone's parent at the clone's sibling index,
                // keeping its world position.
                if (copiedObject != null)
                {
                    int tCopiedIndex = copiedObject.transform.GetSiblingIndex();

                    originalObject.transform.SetParent(copiedObject.transform.parent, true);
                    originalObject.transform.SetSiblingIndex(tCopiedIndex);
                }

                foreach (KeyValuePair<RaycastTarget, bool> keyValuePair in raycastTargetOriginalStatus)
                {
                    keyValuePair.Key.enabled = keyValuePair.Value;
                }
                raycastTargetOriginalStatus = new Dictionary<RaycastTarget, bool>();

                // A null value means the original had no Canvas when highlighted, so there is
                // nothing to restore.
                if (originalOverrideSorting != null)
                {
                    Canvas c = originalObject.GetComponent<Canvas>();
                    if (c != null)
                    {
                        c.overrideSorting = originalOverrideSorting.Value;
                    }
                }
                originalOverrideSorting = null;
            }
            // The clone is moved into the container and deactivated before the container's
            // children are cleared.
            if (copiedObject != null)
            {
                copiedObject.transform.SetParent(containerRoot, true);
                copiedObject.SetActive(false);
            }

            if (additionalOriginalObject != null && additionalCopiedObject != null)
            {
                int tCopiedIndex = additionalCopiedObject.transform.GetSiblingIndex();
                additionalOriginalObject.transform.SetParent(additionalCopiedObject.transform.parent, true);
                additionalOriginalObject.transform.SetSiblingIndex(tCopiedIndex);
            }

            // The additional clone is moved into the container and passed to Destroy.
            if (additionalCopiedObject != null)
            {
                additionalCopiedObject.transform.SetParent(containerRoot, true);
                Destroy(additionalCopiedObject);
            }

            containerRoot.ClearChildren();
            // Clearing these references stops Update from pinning positions and lets the next
            // Highlight start fresh.
            copiedObject = null;
            updatePosition = null;
            originalObject = null;
            additionalCopiedObject = null;
            additionalOriginalObject = null;
        }

        /// <summary>
        /// True while any overlay part is still active.
        /// </summary>
        public bool IsPlaying()
        {
            return spotlightObj.activeSelf || messageBackgroundObj.activeSelf || containerObj.activeSelf || guideMessageObj.activeSelf || upperInputBlockObj.activeSelf || inputBlockObj.activeSelf;
        }

        public void SetSortingOrder(int order)
        {
            this.uiTutorialCanvas.sortingOrder = order;
        }

        public void HideDebugButton()
        {
            debugButton.SetActive(false);
        }

        /// <summary>
        /// Looks up the target with GameObjectEx.Find, then GameObject.Find. If both fail it logs
        /// and falls back to waiting for a blocker click, so the step can still be advanced.
        /// Calling this again without ResetObjects overwrites the stored references, leaving the
        /// earlier original in the container.
        /// </summary>
        private void HighlightInternal(string attentionTarget)
        {
            if (targetObject.IsNullOrEmpty())
            {
                return;
            }
            GameObject gameObject = GameObjectEx.Find(this.targetObject);

            if (gameObject == null)
            {
                gameObject = GameObject.Find(this.targetObject);

                if (gameObject == null)
                {
                    Debug.LogWarning("Object Not Found: " + SceneManager.GetActiveScene().name + " / " + this.targetObject);
                    this.CannotFindObjectFallback();
                    return;
                }
            }

            // The additional target gets the same clone-and-move treatment but no spotlight or
            // position pinning.
            if (!additionalTargetObject.IsNullOrEmpty())
            {
                var addObj = GameObjectEx.Find(additionalTargetObject);
                if (addObj != null)
                {
                    additionalOriginalObject = addObj;
                    int tAdditionalIndex = additionalOriginalObject.transform.GetSiblingIndex();
                    GameObject additionalObjectClone = Instantiate(additionalOriginalObject, additionalOriginalObject.transform.parent, true);
                    additionalOriginalObject.transform.SetParent(containerRoot, true);
                    additionalObjectClone.transform.SetSiblingIndex(tAdditionalIndex);
                    additionalCopiedObject = additionalObjectClone;
                }
            }

            originalObject = gameObject;
            
            Canvas originalCanvas = originalObject.GetComponent<Canvas>();
            if (originalCanvas != null)
            {
                // The Canvas's override sorting is turned off while the original sits in the
                // container, and its earlier value is kept for ResetObjects to restore.
                originalOverrideSorting = originalCanvas.overrideSorting;
                originalCanvas.overrideSorting = false;
            }

            spotlightObj.SetActive(true);
            inputBlockObj.SetActive(true);
            containerObj.SetActive(true);
            // The clone is created under the same parent with world position kept, then placed at
            // the original's index so the layout keeps its slot. The original then moves into the
            // container. The clone is also given the original's name.
            int siblingIndex = originalObject.transform.GetSiblingIndex();
            GameObject copiedObject = Instantiate(originalObject, originalObject.transform.parent, true);

            originalObject.transform.SetParent(containerRoot, true);
            copiedObject.transform.SetSiblingIndex(siblingIndex);
            copiedObject.name = originalObject.name;
            IStateSelector statusSelector;
            // Without an attention path, the first active state selector under the original is
            // used. Otherwise the selector on the child at that path is used.
            if (attentionTarget.IsNullOrEmpty())
            {
                statusSelector = originalObject.GetComponentInChildren<IStateSelector>(false);
            }
            else
            {
                Transform childFindByPath = originalObject.transform.FindChildByPath(attentionTarget);
                statusSelector = childFindByPath.GetComponent<IStateSelector>();
            }

            this.copiedObject = copiedObject;
            // After the spotlight focuses, the selector is set to AttentionOn and the input
            // blocker is lifted.
            spotlight.Focus(originalObject, 0.01f, delegate ()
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
            // Reads the copiedObject field, which ResetObjects nulls together with this delegate.
            updatePosition = delegate ()
            {
                if (originalObject == null)
                {
                    return;
                }
                originalObject.transform.position = this.copiedObject.transform.position;
            };
        }

        /// <summary>
        /// Waits for a click on the upper blocker, so a missing target does not stall the tutorial.
        /// </summary>
        private void CannotFindObjectFallback()
        {
            this.WaitForClick(true);
        }
    }
}
