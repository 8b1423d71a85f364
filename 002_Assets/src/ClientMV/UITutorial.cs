/*
 * Runs the on-screen tutorial overlay. It spotlights a UI object, shows a guide message, and
 * blocks or routes input until the player does the expected thing, then dispatches
 * UITutorialModule.ProgressCall. To highlight an object, it moves the real target under the
 * overlay container and leaves a clone in the target's old layout slot. Update then pins the real
 * object to the clone's position every frame. The Wait methods arm conditions that Update polls,
 * or listeners that all end in the shared waitClick action. ResetObjects undoes all of this and
 * belongs before the next highlight, because HighlightInternal overwrites the tracked objects
 * without putting the previous ones back.
 */
using System;
using System.Linq;
using ClientMV.Cutscene;
using ClientMV.Sound;
using ClientMV.UI;
using DG.Tweening;
using Melvezo;
using JetBrains.Annotations;
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace ClientMV
{
    internal class UITutorial : MonoBehaviour
    {
        /// <summary>
        /// Set by Highlight at runtime; DebugHighlight reads the value typed in the inspector.
        /// </summary>
        [SerializeField] private string targetObject;
        [SerializeField] private string additionalTargetObject;

        /// <summary>
        /// No SceneObject field is assigned in this class, yet Awake dereferences them, so they
        /// must already be filled when Awake runs.
        /// </summary>
        [SceneObject("./Spotlight")] private GameObject spotlightObj;
        [SceneObject("./Spotlight")] private Spotlight spotlight;
        [SceneObject("./Spotlight/DebugButton")] private Button debugButton;

        [SceneObject("./Container")] private GameObject containerObj;
        [SceneObject("./Container")] private Transform containerRoot;

        [SceneObject("./MessageBackground")] private GameObject messageBackgroundObj;

        [SceneObject("./GuideMessage")] private GameObject guideMessageObj;
        [SceneObject("./GuideMessageRoot")] private Transform guideMessageRoot;
        [SceneObject("./GuideMessage/Text")] private Text guideMessage;

        /// <summary>
        /// WaitForClick wires inputBlock when progress should follow a click on the highlighted
        /// target, or on the blocker itself if the target has no button or toggle; upperInputBlock
        /// is wired when the step waits for a plain click.
        /// </summary>
        [SceneObject("./InputBlock")] private GameObject inputBlockObj;
        [SceneObject("./InputBlock")] private Button inputBlock;

        [SceneObject("./UpperInputBlock")] private GameObject upperInputBlockObj;
        [SceneObject("./UpperInputBlock")] private Button upperInputBlock;

        /// <summary>
        /// Visible only while the message scales in; clicking it finishes the tween and the
        /// spotlight at once.
        /// </summary>
        [SceneObject("./MessageSkipBlock")] private GameObject messageSkipObj;
        [SceneObject("./MessageSkipBlock")] private Button messageSkip;

        private Canvas uiTutorialCanvas;

        /// <summary>
        /// Polled in Update; ShowActive fires once the object is active, waitInactive once it is
        /// inactive.
        /// </summary>
        private GameObject waitActive;
        private GameObject waitInactive;
        /// <summary>
        /// originalObject is the real target moved under containerRoot, and copiedObject is its
        /// clone left in the original layout slot.
        /// </summary>
        private GameObject originalObject;
        private GameObject copiedObject;
        private Action updatePosition;
        /// <summary>
        /// Every wait ends in this one delegate instance, which is also what lets ResetObjects
        /// remove it again with RemoveListener.
        /// </summary>
        private UnityAction waitClick;
        private UnityAction skipMessage;
        /// <summary>
        /// Kept so ResetObjects can detach the toggle listener that WaitForClick added.
        /// </summary>
        private UnityAction<bool> waitToggle;
        private Tween messageTween;
        
        /// <summary>
        /// The flag is needed because a null waitForDelete alone cannot tell "not armed" from
        /// "already destroyed".
        /// </summary>
        private bool isWaitForDelete;
        private GameObject waitForDelete;
        
        private GameObject additionalOriginalObject;
        private GameObject additionalCopiedObject;
        
        /// <summary>
        /// Progress value that the ToProgress inspector button dispatches.
        /// </summary>
        [SerializeField] private UITutorialModule.Progress debugProgress;

        /// <summary>
        /// Starts with every overlay piece hidden, so IsPlaying reports false until a step shows
        /// something.
        /// </summary>
        private void Awake()
        {
            GameSystem.RegisterObject(this);

            uiTutorialCanvas = gameObject.GetComponentInParent<Canvas>();

            spotlightObj.SetActive(false);
            containerObj.SetActive(false);
            messageBackgroundObj.SetActive(false);
            guideMessageObj.SetActive(false);
            inputBlockObj.SetActive(false);
            upperInputBlockObj.SetActive(false);
            messageSkipObj.SetActive(false);
            spotlight.Initialize();

            waitClick = () => { new UITutorialModule.ProgressCall().Dispatch(); };
            skipMessage = () =>
            {
                // Kill(true) jumps the tween to its end, which runs its OnComplete and hides the
                // skip block.
                messageTween.Kill(true);
                spotlight.Kill(true);
            };
            
            messageSkip.onClick.AddListener(skipMessage);
            
            // Opens the test menu and also tells the tutorial module that the debug menu is open.
            debugButton.onClick.AddListener(() => {
                GameSystem.Dispatch(new ClientMV.UI.Modal.ModalModule.OpenTestMenu());
                
                var messageCall = new UITutorialModule.DebugButtonCall();
                messageCall.IsOpen = true;
                messageCall.Dispatch();
            });

            // Whether the debug button shows is left to the Debug feature setting in
            // FeatureMatrix.
            FeatureMatrix.SetFeatureButtonState(nameof(FeatureMatrix.Debug), debugButton.gameObject);
        }

        private void Update()
        {
            // Keeps the real target on top of its clone, so it follows the clone if the layout
            // moves the slot.
            if (originalObject != null && copiedObject != null && updatePosition != null) updatePosition();
            // Neither wait is cleared here, so the call repeats every frame while the condition
            // holds, until ResetObjects nulls the fields.
            if (waitActive != null && waitActive.activeSelf) waitClick();
            if (waitInactive != null && !waitInactive.activeSelf) waitClick();
            // Unity's overloaded == reports a destroyed object as null, so this fires once, on the
            // first frame after destruction.
            if (isWaitForDelete && waitForDelete == null)
            {
                isWaitForDelete = false;
                waitClick();
            }
        }
        
        /// <summary>
        /// The names are stored in the serialized fields so that HighlightInternal, which reads the
        /// fields, can also be run from the inspector.
        /// </summary>
        public void Highlight(string targetName, string additionalTargetName, string attentionTarget)
        {
            targetObject = targetName;
            additionalTargetObject = additionalTargetName;
            HighlightInternal(attentionTarget);
        }

        /// <summary>
        /// Shows the message and blocks input. The text box scales from Y 0 to 1 over 0.2 s after
        /// additionalDelay; for example, a Highlight step passes the focus-move duration so the box
        /// pops in once the spotlight has arrived.
        /// </summary>
        public void ShowMessage(string message, float yPosition, bool showBackground = false, float additionalDelay = 0f)
        {
            inputBlockObj.SetActive(true);
            guideMessageObj.SetActive(true);
            messageBackgroundObj.SetActive(showBackground);
            messageSkipObj.SetActive(true);
            
            guideMessage.text = message;
            // OverrideY changes only the Y of the local position and keeps X and Z.
            guideMessageRoot.localPosition = guideMessageRoot.localPosition.OverrideY(yPosition);

            guideMessageRoot.localScale = new Vector3(1, 0, 1);
            messageTween = guideMessageRoot.DOScaleY(1, 0.2f)
                .SetEase(Ease.InSine)
                .SetDelay(additionalDelay);
            messageTween.OnComplete(() =>
            {
                messageSkipObj.SetActive(false);
            });
            
            SoundModule.PlaySoundGroup("UI_Tutorial_Guide");
        }

        /// <summary>
        /// Arms a one-shot listener on the first Button under the target; if the target or its
        /// button is missing, it only logs, and nothing will advance the tutorial.
        /// </summary>
        public void WaitForTargetClick(string target)
        {
            var findObj = GameObjectEx.Find(target);
            if (findObj == null)
            {
                Debug.Log("Object Not Found: " + SceneManager.GetActiveScene().name + " / " + target);
                return;
            }

            var button = findObj.GetComponentInChildren<Button>();
            if (button == null)
            {
                Debug.Log("Object Does Not Have Button: " + SceneManager.GetActiveScene().name + " / " + target);
                return;
            }

            // onClick is declared before it is assigned so the lambda can capture its own variable
            // and unsubscribe after the first click.
            UnityAction onClick = null;
            onClick = () =>
            {
                waitClick();
                button.onClick.RemoveListener(onClick);
            };
            button.onClick.AddListener(onClick);
        }

        /// <summary>
        /// Picks what advances the step. When isWaitInputBlock is set, any click on the upper
        /// blocker does. Otherwise the first match in this order does: the real target's buttons,
        /// then its toggles, and finally the input blocker.
        /// </summary>
        public void WaitForClick(bool isWaitInputBlock)
        {
            if (isWaitInputBlock)
            {
                upperInputBlockObj.SetActive(true);
                upperInputBlock.onClick.AddListener(waitClick);
            }
            else
            {
                inputBlockObj.SetActive(true);

                if (copiedObject != null)
                {
                    // The clone in the layout must not react to clicks, so its listeners are
                    // stripped.
                    var buttons = copiedObject.GetComponentsInChildren<Button>();
                    foreach (var button in buttons)
                    {
                        button.onClick.RemoveAllListeners();
                    }

                    var toggles = copiedObject.GetComponentsInChildren<Toggle>();
                    foreach (var toggle in toggles)
                    {
                        toggle.onValueChanged.RemoveAllListeners();
                    }
                }

                if (originalObject != null)
                {
                    var buttons = originalObject.GetComponentsInChildren<Button>();
                    foreach (var button in buttons)
                    {
                        button.onClick.AddListener(waitClick);
                    }

                    // With buttons present, the blocker gets no listener, so only a click on the
                    // real button advances.
                    if (buttons.Any())
                        return;

                    var toggles = originalObject.GetComponentsInChildren<Toggle>();
                    // Toggles advance only when switched on; switching off is ignored.
                    UnityAction<bool> onClickToggle = waitToggle = (isOn) =>
                    {
                        if (isOn)
                            waitClick();
                    };
                    foreach (var toggle in toggles)
                    {
                        toggle.onValueChanged.AddListener(onClickToggle);
                    }

                    if (toggles.Any())
                        return;
                }

                // Reached when there is no highlighted object or it has neither buttons nor
                // toggles.
                inputBlock.onClick.AddListener(waitClick);
            }
        }
        
        public void InputBlock(bool isBlock)
        {
            inputBlockObj.SetActive(isBlock);
        }

        /// <summary>
        /// Looked up once here; if the lookup returns null, the wait is simply not armed.
        /// </summary>
        public void WaitActive(string target)
        {
            waitActive = GameObjectEx.SearchByPath(target);
        }
        
        public void WaitInactive(string target)
        {
            waitInactive = GameObjectEx.Find(target);
        }
      
        /// <summary>
        /// If Find returns null, Update treats the target as already deleted and advances on the
        /// next frame.
        /// </summary>
        public void WaitDestroy(string target)
        {
            isWaitForDelete = true;
            waitForDelete = GameObjectEx.Find(target);
        }
        
        /// <summary>
        /// Tears down a step. inputBlock stays on only when preserveBlockActive is true and the
        /// blocker is already active; for example, (true, inactive) leaves it off.
        /// </summary>
        public void ResetObjects(bool preserveBlockActive = false)
        {
            // Completing the tween instead of dropping it runs OnComplete, so the skip block is
            // hidden too.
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
                // 강조 상태 해제 추가
                var statusSelectors = originalObject.GetComponentsInChildren<StatusSelector>(false);
                foreach (var statusSelector in statusSelectors)
                {
                    statusSelector.SetStatus("AttentionOff");
                }
                
                // 버튼 이벤트 제거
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
                }
                
                // The real object goes back into the clone's parent at the clone's index, which
                // pushes the clone one slot later until it is removed below.
                if (copiedObject != null)
                {
                    var index = copiedObject.transform.GetSiblingIndex();
                    originalObject.transform.SetParent(copiedObject.transform.parent, true);
                    originalObject.transform.SetSiblingIndex(index);
                }
            }
            
            // Destroy takes effect only at the end of the frame, so the clone is detached first to
            // leave the original parent's layout right away.
            if (copiedObject != null)
            {
                copiedObject.transform.SetParent(containerRoot, true);
                Destroy(copiedObject);
            }
            
            if (additionalOriginalObject != null && additionalCopiedObject != null)
            {
                var index = additionalCopiedObject.transform.GetSiblingIndex();
                additionalOriginalObject.transform.SetParent(additionalCopiedObject.transform.parent, true);
                additionalOriginalObject.transform.SetSiblingIndex(index);
            }
            
            if (additionalCopiedObject != null)
            {
                additionalCopiedObject.transform.SetParent(containerRoot, true);
                Destroy(additionalCopiedObject);
            }

            containerRoot.ClearChildren();
            copiedObject = null;
            updatePosition = null;
            originalObject = null;
            additionalCopiedObject = null;
            additionalOriginalObject = null;
        }

        /// <summary>
        /// Reports true while any overlay piece is visible, including a bare input blocker.
        /// </summary>
        public bool IsPlaying()
        {
            return spotlightObj.activeSelf ||
                   messageBackgroundObj.activeSelf ||
                   containerObj.activeSelf ||
                   guideMessageObj.activeSelf ||
                   upperInputBlockObj.activeSelf ||
                   inputBlockObj.activeSelf;
        }

        /// <summary>
        /// Sets the order on the Canvas found in Awake, which decides whether the overlay draws
        /// above other canvases.
        /// </summary>
        public void SetSortingOrder(int order)
        {
            uiTutorialCanvas.sortingOrder = order;
        }
        
        public void HideDebugButton()
        {
            debugButton.SetActive(false);
        }

        /// <summary>
        /// Clones the target into its own slot, lifts the real object into the overlay container,
        /// then focuses the spotlight on it and turns on the attention state of a StatusSelector.
        /// </summary>
        private void HighlightInternal(string attentionTarget)
        {
            StatusSelector statusSelector;
            
            // An empty target makes this a no-op: nothing is shown and no wait is armed.
            if (targetObject.IsNullOrEmpty()) return;

            var findObj = GameObjectEx.Find(targetObject);
            if (findObj == null)
            {
                // Falls back to Unity's GameObject.Find when GameObjectEx.Find returns nothing.
                findObj = GameObject.Find(targetObject);
                if (findObj == null)
                {
                    Debug.LogWarning("Object Not Found: " + SceneManager.GetActiveScene().name + " / " + targetObject);
                    // When the target is missing, a click anywhere still lets the tutorial move
                    // on.
                    CannotFindObjectFallback();
                    return;
                }
            }

            // The extra target is lifted the same way but is not position-tracked by
            // updatePosition, and a missing one is silently skipped.
            if (!additionalTargetObject.IsNullOrEmpty())
            {
                var additionalFindObj = GameObjectEx.Find(additionalTargetObject);
                if (additionalFindObj != null)
                {
                    additionalOriginalObject = additionalFindObj;
                    
                    var additionalOriginalIndex = additionalOriginalObject.transform.GetSiblingIndex();
                    var additionalCopied = Object.Instantiate(additionalOriginalObject, additionalOriginalObject.transform.parent, true);
                    additionalOriginalObject.transform.SetParent(containerRoot, true);
                    additionalCopied.transform.SetSiblingIndex(additionalOriginalIndex);

                    additionalCopiedObject = additionalCopied;
                }
            }
            
            originalObject = findObj;

            spotlightObj.SetActive(true);
            inputBlockObj.SetActive(true);
            containerObj.SetActive(true);

            // The index is read before reparenting. For example, if the original is at index 2 of
            // 5, the clone is appended at index 5, moves to 4 once the original leaves, and is
            // then placed back at 2.
            var originalIndex = originalObject.transform.GetSiblingIndex();
            var copied = Object.Instantiate(originalObject, originalObject.transform.parent, true);
            originalObject.transform.SetParent(containerRoot, true);
            copied.transform.SetSiblingIndex(originalIndex);

            // Without an attention path, the first active StatusSelector under the target is used.
            if (attentionTarget.IsNullOrEmpty())
            {
                statusSelector = originalObject.GetComponentInChildren<StatusSelector>(false);
            }
            else
            {
                statusSelector = originalObject.transform.FindChildByPath<StatusSelector>(attentionTarget);
            }

            copiedObject = copied;

            // Input stays blocked until the focus completes, and the callback then releases it.
            spotlight.Focus(originalObject, 0.01f, () => {
                if (statusSelector == null)
                {
                    Debug.Log("NO SELECTOR");
                } else
                {
                    statusSelector.SetStatus("AttentionOn");
                }

                inputBlockObj.SetActive(false);
            });

            // Checks originalObject because the callback may run after the real object has been
            // destroyed.
            updatePosition = () => {
                if (originalObject == null) return;
                originalObject.transform.position = copiedObject.transform.position;
            };
        }

        /// <summary>
        /// Same as WaitForClick(true): an upper-blocker click advances.
        /// </summary>
        private void CannotFindObjectFallback()
        {
            WaitForClick(true);
        }

        [UsedImplicitly]
        [Button("Test Highlight")]
        private void DebugHighlight()
        {
            HighlightInternal(string.Empty);
        }

        [UsedImplicitly]
        [Button("Reset to None")]
        private void DebugReset()
        {
            new UITutorialModule.DebugResetCall().Dispatch();
        }

        [UsedImplicitly]
        [Button("To Progress")]
        private void ToProgress()
        {
            var call = new UITutorialModule.SetProgressCall();
            call.Progress = debugProgress;
            call.Dispatch();
        }

        /// <summary>
        /// Logs the module's IsPlayingTutorial query result to the console.
        /// </summary>
        [UsedImplicitly]
        [Button("Check Playing")]
        private void CheckPlaying()
        {
            Debug.Log(new UITutorialModule.IsPlayingTutorial().Query() ? "Playing" : "Not Playing");
        }
    }
}
