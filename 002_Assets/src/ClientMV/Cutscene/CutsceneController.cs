/*
 * Plays cutscenes as a queue of shots. A play request tears down any previous run, builds a
 * dialogue object, and parses takes from a JSON string; each take is then handed this controller,
 * and the add-shot methods fill the queue. The Process coroutine takes shots one at a time: it
 * runs a shot's Play action, starts a timer that either proceeds automatically or flashes the
 * touch prompt, and waits while any named lock is held. Taps, the skip button and auto-proceed all
 * go through Proceed, which runs the Complete actions of the current shot; a Complete that frees
 * the last lock sends the message that resumes Process. A Yield shot pauses processing until a
 * Continue-type play message arrives, and play requests that arrive mid-cutscene are held and
 * re-sent after the current cutscene ends.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using EvtaRel;
using EvtaRel.Duel;
using ClientMV.UI;
using ClientMV.Data;
using ClientMV.DuelScene;
using ClientMV.Cutscene.Take;
using Melvezo;
using DG.Tweening;
using UnityEngine;
using ClientMV.Presentation;
using UnityEngine.UI;
using IxmeZa;
using UnityEngine.EventSystems;
using SELRINOR.Network;

namespace ClientMV.Cutscene
{
    using static ClientMV.Data.DB;
    public class CutsceneController : Module
    {
        [SceneObject("Front UI Layer/Cutscene Layer")]
        private GameObject cutsceneLayer;

        [SceneObject("Front UI Layer/Cutscene Layer/TouchToProceedText")]
        private Text touchToProceedText;

        [SceneObject("Front UI Layer/Cutscene Layer/TouchToProceedTextBottomRightTransform")]
        private RectTransform touchToProceedTextBottomRightTransform;

        [SceneObject("Front UI Layer/Cutscene Layer/TouchToProceedTextBottomCenterTransform")]
        private RectTransform touchToProceedTextBottomCenterTransform;

        [SceneObject("Front UI Layer/Cutscene Layer/Button_SKIP")]
        private Button skipButton;

        [SceneObject("Front UI Layer/Cutscene Layer/Button_AutoPlay")]
        private Toggle autoProceedToggle;

        /// <summary>
        /// Set by a Yield shot's Play action, and cleared when Process resumes on a Continue
        /// message or in CleanUp; while it is true, Play(type, ...) starts nothing.
        /// </summary>
        public bool Yielded { get; private set; }
        /// <summary>
        /// Run when the cutscene finishes or reaches a yield, then nulled; the resuming Continue
        /// message's OnComplete can become the new callback.
        /// </summary>
        private System.Action onEndCutscene;
        /// <summary>
        /// Created once in OnRegistered, restarted for each cutscene and cancelled by CleanUp or
        /// unregistration.
        /// </summary>
        private Chore processChore;
        private DialogueBase dialogue;
        /// <summary>
        /// The yield kind that Continue must match before it resumes or strips yields.
        /// </summary>
        private YieldType yieldType;
        private GameObject persistentLayer;
        private GameObject cutsceneNotchCover;
        /// <summary>
        /// Marker message sent by FreeScheduling when no locks remain; Process waits on it after a
        /// shot that left locks held.
        /// </summary>
        private class ContinueMessage : MessageBase { }

        private readonly ContinueMessage continueMessage = new ContinueMessage();
        /// <summary>
        /// Shots not yet played, appended by the Add methods and drained in order by Process.
        /// </summary>
        private Queue<CutsceneShot> queue = new Queue<CutsceneShot>();
        /// <summary>
        /// Holds at most the one shot Process is on, so Proceed can run its Complete action;
        /// cleared before the next shot is taken.
        /// </summary>
        private Queue<CutsceneShot> currentShots = new Queue<CutsceneShot>();
        /// <summary>
        /// Play requests that arrived while shots were pending; one is re-sent each time a cutscene
        /// finishes.
        /// </summary>
        private Queue<ClientMV.Presentation.PlayCutsceneMessage> nextPlayCutsceneMessage = new Queue<ClientMV.Presentation.PlayCutsceneMessage>();
        /// <summary>
        /// Tweens registered from outside; each is killed in CleanUp.
        /// </summary>
        private List<Tween> TweenKeeper = new List<Tween>();
        /// <summary>
        /// Reference counts per lock key; Process does not move on while any key remains.
        /// </summary>
        private Dictionary<string, int> locks = new Dictionary<string, int>();

        /// <summary>
        /// Parent object of an InfoButton under the pointer; it receives forwarded pointer events
        /// while CheckPointer tracks it.
        /// </summary>
        private GameObject clickedAboutCharacterButton = null;
        private Chore checkPointerChore = null;

        /// <summary>
        /// Delayed call started per shot that either proceeds or starts the prompt flash.
        /// </summary>
        private Tween timer = null;
        private Tween flashMessageTween = null;

        /// <summary>
        /// Static, so the auto-proceed choice carries over to the next registration, where
        /// OnRegistered applies it to the toggle again.
        /// </summary>
        private static bool isAutoProceed = false;

        /// <summary>
        /// Set by the skip button; Process drops Omittable shots while it is set, and TimeScale
        /// reports the fast-forward factor.
        /// </summary>
        private bool isSkipping = false;
        private const float FAST_FORWARD_TIME_SCALE = 10f;
        private const string KEY = "CutsceneController";

        private string userName = string.Empty;

        /// <summary>
        /// Returns null when no controller module is registered.
        /// </summary>
        public static GameObject PersistentLayer
        {
            get
            {
                CutsceneController cutsceneController = GameSystem.FindModule<CutsceneController>();

                if (cutsceneController != null)
                    return cutsceneController.persistentLayer;
                else
                    return null;
            }
        }
        /// <summary>
        /// Returns FAST_FORWARD_TIME_SCALE (10) while skipping, and 1 otherwise, including when no
        /// controller is registered.
        /// </summary>
        public static float TimeScale
        {
            get
            {
                CutsceneController cutsceneController = GameSystem.FindModule<CutsceneController>();

                if (cutsceneController != null)
                {
                    if (cutsceneController.isSkipping == true)
                        return FAST_FORWARD_TIME_SCALE;
                }

                return 1f;
            }
        }

        /// <summary>
        /// Minimum wait for the next shot's timer; Process takes the larger of this and the
        /// configured delay, then resets it to 0, so it affects one shot only. For example, a
        /// configured 1.5 with this set to 3 waits 3 seconds.
        /// </summary>
        public float WaitTakeDuration { get; set; }

        private void LockScheduling(string key)
        {
            // Locks are ignored when no dialogue exists, so calls made outside a cutscene leave
            // the lock table unchanged.
            if (dialogue == null)
                return;

            // Counting means two Lock("A") calls need two Free("A") calls before "A" stops holding
            // Process.
            if (locks.ContainsKey(key))
            {
                var l = locks;
                l[key] = l[key] + 1;
            }
            else
            {
                locks[key] = 1;
            }
        }

        private void FreeScheduling(string key)
        {
            if (dialogue == null)
                return;

            if (locks.ContainsKey(key))
            {
                var l = locks;
                l[key] = l[key] - 1;

                // A key at zero is removed, so locks.Count is the number of keys still held.
                if (locks[key] < 1)
                {
                    locks.Remove(key);
                }
            }
            else
            {
                // Freeing a key that was never locked logs an error and drops every lock; the
                // count then becomes zero and the continue message below is sent.
                Debug.LogError($"CutsceneController: {key}를 찾을 수 없습니다.");
                locks.Clear();
            }

            // Sent on every free that leaves the table empty, whether or not Process is waiting
            // for it.
            if (locks.Count == 0)
            {
                GameSystem.Dispatch(continueMessage);
            }
        }

        public static void Lock(string key)
        {
            CutsceneController cutsceneController = GameSystem.FindModule<CutsceneController>();

            if (cutsceneController != null)
                cutsceneController.LockScheduling(key);
        }

        public static void Free(string key)
        {
            CutsceneController cutsceneController = GameSystem.FindModule<CutsceneController>();

            if (cutsceneController != null)
                cutsceneController.FreeScheduling(key);
        }

        /// <summary>
        /// Static shortcut; does nothing when no controller is registered.
        /// </summary>
        public static void EasyAddToTweenKeeper(Tween tween)
        {
            CutsceneController cutsceneController = GameSystem.FindModule<CutsceneController>();

            if (cutsceneController != null)
                cutsceneController.AddToTweenKeeper(tween);
        }

        /// <summary>
        /// Null tweens are ignored.
        /// </summary>
        public void AddToTweenKeeper(Tween tween)
        {
            if (tween == null)
                return;

            TweenKeeper.Add(tween);
        }

        public override void OnRegistered()
        {
            // The layer stays hidden until Initialize shows it.
            cutsceneLayer.SetActive(false);
			processChore = Chore.Create(Process);
            checkPointerChore = Chore.Create(CheckPointer);

            autoProceedToggle.onValueChanged.AddListener((enabled) =>
            {
                SetAutoProceed(enabled);
            });
            // Proceed runs here when enabled, but with no current shots it completes nothing.
            SetAutoProceed(isAutoProceed);

            skipButton.onClick.AddListener(() =>
            {
                // Skipping hides the toggle and button and completes the current shot; later
                // Omittable shots are then dropped in Process.
                isSkipping = true;
                SetButtons(isSkipping == false);
                Proceed();
            });

            // Sibling of the cutscene layer, placed last among the siblings so it draws above
            // them; CleanUp never hides or destroys it.
            persistentLayer = new GameObject("PersistentLayer");
            var rectTransform = persistentLayer.AddComponent<RectTransform>();
            rectTransform.SetParent(cutsceneLayer.transform.parent);
            rectTransform.localPosition = Vector3.zero;
            rectTransform.localScale = Vector3.one;
            persistentLayer.transform.localRotation = Quaternion.identity;
            persistentLayer.transform.SetAsLastSibling();
        }

        /// <summary>
        /// Takes one deferred request and re-sends it after 0.1 seconds.
        /// </summary>
        private void PlayNextCutsceneMessage()
        {
            if(nextPlayCutsceneMessage.Count > 0)
            {
                var msg = nextPlayCutsceneMessage.Dequeue();
                msg.DelayedDispatch(0.1f);
            }
        }
        
        public override void OnUnregistering()
        {
			// Stops Process so it cannot keep running after the module is gone.
			if (processChore.IsExecuting == true)
			{
				processChore.Cancel();
			}
		}
        
        #region NotchCover
        
        /// <summary>
        /// Fades the images under the notch cover in or out, and only acts when notch support is on
        /// and the cover and its images exist.
        /// </summary>
        private void SetCutsceneNotchCoverActive(bool active)
        {
            if (NotchSupport.Enabled == false)
                return;

            this.cutsceneNotchCover = GameObjectEx.Find("Front UI Layer/CutsceneNotchCover");

            if (this.cutsceneNotchCover == null)
                return;

            var images = this.cutsceneNotchCover.GetComponentsInChildren<Image>();

            if (images.IsNullOrEmpty())
                return;

            // The cover is activated before the fade-in so the fade is visible; for a fade-out it
            // is deactivated only when the sequence completes.
            if (active == true)
                this.cutsceneNotchCover.SetActive(true); // Just Before DOFade

            var deltaAlpha = active == false ? 0f : 1f;

            // A fade still in progress is found in the pool by the cover's hash code.
            var notchCoverFadeSequence = ActiveTweenPool.Instance.FindTween(this.cutsceneNotchCover.GetHashCode()) as Sequence;
            var duration = 0.3f;

            // If a fade is still running, the duration shrinks with the remaining alpha distance,
            // using the first image as the reference. For example, fading in from alpha 0.4 takes
            // 0.3 × 0.6 = 0.18 seconds.
            if (notchCoverFadeSequence != null && notchCoverFadeSequence.IsComplete() == false)
            {
                duration *= Math.Abs(deltaAlpha - images[0].color.a);
            }

            // A zero distance gives a zero duration, so the running tween is killed and no new one
            // is started.
            if (duration > 0f)
            {
                ActiveTweenPool.Instance.Kill(this.cutsceneNotchCover.GetHashCode(), false);
                notchCoverFadeSequence = DOTween.Sequence();

                foreach (var image in images)
                {
                    // Each image's fade is joined, so all images fade in parallel over the same
                    // duration.
                    notchCoverFadeSequence.Join(image.DOFade(deltaAlpha, duration));
                }

                if (active == false)
                {
                    notchCoverFadeSequence.OnComplete(() =>
                    {
                        this.cutsceneNotchCover.SetActive(false);
                    });
                }

                ActiveTweenPool.Instance.Add(this.cutsceneNotchCover.GetHashCode(), notchCoverFadeSequence);
            }
            else
            {
                ActiveTweenPool.Instance.Kill(this.cutsceneNotchCover.GetHashCode(), false);
            }
        }
        #endregion NotchCover

        /// <summary>
        /// Shows the layer, builds the dialogue, parses and adjusts the takes, and lets each take
        /// create its shots against this controller.
        /// </summary>
        private void Initialize(CutsceneType type, string dialogueKey, string jsonString, string[] parameters, System.Action onEndCutscene_)
        {
            cutsceneLayer.SetActive(true);
            cutsceneLayer.transform.localScale = Vector3.one;
            SetCutsceneNotchCoverActive(true);

            this.dialogue = CreateDialogue(type);

            var takes = DialougeFactory.CreateTakesWithJsonString(jsonString);
            takes = DialougeFactory.AdjustTakes(takes);

            bool hasOmittableShot = false;

            foreach (var take in takes)
            {
                take.Initialize(dialogueKey, parameters);
                take.CreateShots(this, dialogue);
                // The skip and auto buttons are shown only if at least one take is Omittable or
                // FastForwardable, and skipping is not already on.
                hasOmittableShot |= take.ShotType() == CutsceneShotType.Omittable || take.ShotType() == CutsceneShotType.FastForwardable;
            }
            SetButtons(isSkipping == false && hasOmittableShot);

            // A null callback leaves the current one; when called from Play, CleanUp has already
            // cleared it.
            if (onEndCutscene_ != null)
                this.onEndCutscene = onEndCutscene_;

            new HideAllPopUpUIMessage().Dispatch();
        }

        /// <summary>
        /// Resets all per-cutscene state: chores, tweens, dialogue, shot queues, locks and yield
        /// state. Deferred play requests are left in place.
        /// </summary>
        private void CleanUp()
        {
            if (processChore.IsExecuting == true)
            {
                processChore.Cancel();
            }
            if (checkPointerChore.IsExecuting == true)
                checkPointerChore.Cancel();

            CleanUpTweens();

            if (this.dialogue != null)
                UnityEngine.Object.Destroy(dialogue.gameObject);

            dialogue = null;
            currentShots.Clear();

            queue.Clear();

            foreach (var tween in TweenKeeper)
            {
                tween.Kill();
            }
            locks.Clear();
            Yielded = false;
            yieldType = YieldType.Action;
            onEndCutscene = null;

            cutsceneLayer.SetActive(false);
            SetCutsceneNotchCoverActive(false);
        }

        private void CleanUpTweens()
        {
            if (flashMessageTween != null)
            {
                // Kill(true) completes the flash tween, so the prompt ends at its final colour;
                // the timer is killed without completing, so its callback never runs.
                flashMessageTween.Kill(true);
                flashMessageTween = null;
            }
            if (timer != null)
            {
                timer.Kill();
                timer = null;
            }
        }

        private DialogueBase CreateDialogue(CutsceneType type)
        {
            GameObject dialogueObject = new GameObject("Dialogue");
            dialogueObject.transform.SetParent(cutsceneLayer.transform);
            // Placed as the first child so it draws behind the prompt text and buttons in the
            // layer.
            dialogueObject.transform.SetAsFirstSibling();

            switch (type)
            {
                case CutsceneType.WorldmapDialogue:
                    {
                        // The world-map dialogue puts the prompt at the bottom right; the other
                        // types use the bottom centre.
                        SetTouchToProceedTextTransform(false);
                        WorldmapDialogue dialogue = dialogueObject.AddComponent<WorldmapDialogue>();
                        dialogue.Initialize();
                        return dialogue;
                    }
                case CutsceneType.BattlefieldDialogue:
                    {
                        SetTouchToProceedTextTransform(true);
                        BattlefieldDialogue dialogue = dialogueObject.AddComponent<BattlefieldDialogue>();
                        dialogue.Initialize();
                        return dialogue;
                    }
                case CutsceneType.GeneralDialogue:
                    {
                        SetTouchToProceedTextTransform(true);
                        GeneralDialogue dialogue = dialogueObject.AddComponent<GeneralDialogue>();
                        dialogue.Initialize();
                        return dialogue;
                    }
                default:
                    // Any type without a case here throws before a dialogue component is added.
                    throw new Exception($"{type} - 존재하지 않는 타입의 컷신입니다.");
            }
        }

        [Handler]
        private void Play(PlayCutsceneMessage msg)
        {
            // While shots are pending, non-Continue requests are held; Continue requests pass
            // straight through, and the waiting Process also receives the same message.
            if (queue.Count > 0 || currentShots.Count > 0)
            {
                if (msg.Type != CutsceneType.Continue)
                {
                    nextPlayCutsceneMessage.Enqueue(msg);
                    return;
                }
            }

            Play(msg.Type, msg.DialogueKey, msg.JsonString, msg.Parameters, msg.OnComplete);
        }

        /// <summary>
        /// While yielded this starts nothing; Continue requests are expected to arrive then and are
        /// consumed by Process, and other types only log a warning. Otherwise the previous cutscene
        /// is torn down and the new one is started.
        /// </summary>
        public void Play(CutsceneType type, string dialogueKey, string jsonString, string[] parameters, System.Action onComplete)
        {
            // Prevent from being played over currently yielded cutscene
            bool preventFromBeingPlayed = Yielded;

            if (preventFromBeingPlayed == false)
            {
                this.CleanUp();
                this.Initialize(type, dialogueKey, jsonString, parameters, onComplete);
                processChore.Execute();
            }
            else
            {
                if (type != CutsceneType.Continue)
                {
                    Debug.LogWarning($"Tried to play while yielded : {type}");
                }
            }
        }

        private IEnumerator Process()
        {
            while (queue.Count > 0)
            {
                var shot = queue.Dequeue();

                // Omittable shots are dropped while skipping: they are not played, timed or made
                // current.
                if (isSkipping == true && shot.Type == CutsceneShotType.Omittable)
                   continue;

                // Shots without a Play action start no timer, but they are still made current and
                // still wait on locks.
                if (shot.Play != null)
                {
                    shot.Play();
                    CleanUpTweens();
                    float delay;
                    if (isAutoProceed == true)
                        delay = CutsceneDataRepository.PresentationData.AutoContinueWaitTime;
                    else
                        delay = CutsceneDataRepository.PresentationData.TouchToProceedFlashDelay;

                    // Pending flash and timer tweens were killed just above, so only one timer
                    // runs per shot.
                    delay = Math.Max(delay, WaitTakeDuration);
                    WaitTakeDuration = 0f;

                    timer = DOVirtualEx.DelayedCallFix(delay, () =>
                    {
                        if (isAutoProceed == true)
                        {
                            Proceed();
                        }
                        else
                        {
                            var duration = CutsceneDataRepository.PresentationData.TouchToProceedFlashDuration;
                            // With Yoyo loops each half cycle lasts one duration. For example, a
                            // delay of 2 and a duration of 0.5 give 8 loops, which is four fades
                            // in and out; the value is truncated to int.
                            var loopCount = (delay / duration) * 2; // 2 for to & from alpha

                            flashMessageTween = touchToProceedText.DOColor(Color.white, duration);
                            flashMessageTween.SetEase(Ease.InOutQuad);
                            flashMessageTween.SetLoops((int)loopCount, LoopType.Yoyo);
                        }
                    });
                }

                // Made current before any wait, so Proceed can complete it during the yield or
                // lock wait.
                currentShots.Enqueue(shot);

                // A Yield shot's Play action has just set Yielded, so the check sees it for the
                // same shot.
                if (Yielded == true)
                {
                    CleanUpTweens();
                    // The SkipButton child is hidden while yielded and shown again on resume.
                    SetInputBlock(false);

                    if (onEndCutscene != null)
                    {
                        // Runs the end callback at the yield, so the requester is told the
                        // cutscene has paused.
                        onEndCutscene();
                        onEndCutscene = null;
                    }

                    ChoreSignalMessage<ClientMV.Presentation.PlayCutsceneMessage> signal;
                    do
                    {
                        // Play messages of other types are ignored here; the handler defers them
                        // anyway while shots are pending.
                        signal = WaitFor.Message<ClientMV.Presentation.PlayCutsceneMessage>();
                        yield return signal;
                    }
                    while (signal.Message.Type != CutsceneType.Continue);

                    Yielded = false;
                    if(signal.Message.OnComplete != null)
                    {
                        onEndCutscene = signal.Message.OnComplete;
                    }

                    SetInputBlock(true);
                }

                // Waits while any lock is held. For example, an AddHold shot locks KEY, and
                // Process stays here until Proceed runs its Complete, the last Free sends
                // ContinueMessage, and the loop resumes.
                if (locks.Count > 0)
                {
                    yield return WaitFor.Message<ContinueMessage>();
                }

                // Cleared only after the waits, so a Proceed during a wait still reaches this
                // shot.
                currentShots.Clear();
            }
            // Once the queue is empty: stop the prompt, hide the layer, fade the notch cover out,
            // run the end callback, destroy the dialogue and release one deferred request.
            CleanUpTweens();

            cutsceneLayer.SetActive(false);
            SetCutsceneNotchCoverActive(false);

            if (onEndCutscene != null)
            {
                onEndCutscene();
                onEndCutscene = null;
            }

            if (this.dialogue != null)
                UnityEngine.Object.Destroy(dialogue.gameObject);

            PlayNextCutsceneMessage();
        }

        [Handler("Front UI Layer/Cutscene Skip")]
        public void OnHandle(MVUIInputModule.MVUIDown msg)
        {
            // Raycasts at the pointer; if the second hit's parent is named InfoButton, the press
            // is tracked by CheckPointer instead of proceeding.
            var pointer = new PointerEventData(EventSystem.current);
            pointer.position = Input.mousePosition;
            var raycastResultList = new List<RaycastResult>();
            EventSystem.current.RaycastAll(pointer, raycastResultList);

            if (raycastResultList.Count > 1 && raycastResultList[1].gameObject.transform.parent.name == "InfoButton")
            {
                checkPointerChore.Execute();                
            }
        }

        /// <summary>
        /// Runs every frame until cancelled. It sends OnPointerDown to an InfoButton parent when
        /// the pointer first lands on one, and OnPointerExit when the pointer leaves, using
        /// SendMessage to reach same-named methods on that object.
        /// </summary>
        private IEnumerator CheckPointer()
        {
            while (true)
            {
                var pointer = new PointerEventData(EventSystem.current);
                pointer.position = Input.mousePosition;
                var raycastResultList = new List<RaycastResult>();
                EventSystem.current.RaycastAll(pointer, raycastResultList);

                if (raycastResultList.Count > 1)
                {
                    var buttonToCheck = raycastResultList[1];
                    var detectAboutCharacterButton = buttonToCheck.gameObject.transform.parent.name == "InfoButton";

                    // Only one button is tracked at a time; a new one is picked up only after the
                    // tracked one is exited.
                    if (clickedAboutCharacterButton == null && detectAboutCharacterButton != false)
                    {
                        clickedAboutCharacterButton = raycastResultList[1].gameObject.transform.parent.gameObject;
                        clickedAboutCharacterButton.SendMessage("OnPointerDown", pointer);
                    }
                    else if (clickedAboutCharacterButton != null && detectAboutCharacterButton == false)
                    {
                        clickedAboutCharacterButton.SendMessage("OnPointerExit", pointer);
                        clickedAboutCharacterButton = null;
                    }
                }
                yield return WaitFor.Update();
            }
        }

        [Handler("Front UI Layer/Cutscene Skip")]
        public void OnHandle(MVUIInputModule.MVUIUp msg)
        {
            // Any release turns auto-proceed off, which also stops the current timer and flash.
            SetAutoProceed(false);

            if (checkPointerChore.IsExecuting == true)
            {
                // If a press is being tracked, the release finishes it on the button with up and
                // click events instead of proceeding. If the pointer had left the button, nothing
                // is sent.
                checkPointerChore.Cancel();

                if (clickedAboutCharacterButton != null)
                {
                    var pointer = new PointerEventData(EventSystem.current);
                    pointer.position = Input.mousePosition;

                    clickedAboutCharacterButton.SendMessage("OnPointerUp", pointer);
                    clickedAboutCharacterButton.SendMessage("OnPointerClick", pointer);
                    clickedAboutCharacterButton = null;
                }
            }
            else
            {
                Proceed();
            }
        }

        private void Proceed()
        {
            // Iterates over a snapshot, so changes to currentShots made while Complete actions run
            // do not disturb the loop.
            var shots = currentShots.ToArray();
            foreach (var shot in shots)
            {
                if (shot.Complete != null)
                {
                    shot.Complete();
                }
            }
        }

        /// <summary>
        /// Appends to the queue drained by Process; with a null completeAction, Proceed has nothing
        /// to run for this shot.
        /// </summary>
        public void AddShot(CutsceneShotType type, System.Action playAction, System.Action completeAction = null)
        {
            queue.Enqueue(new CutsceneShot()
            {
                Type = type,
                Play = playAction,
                Complete = completeAction
            });
        }

        /// <summary>
        /// An Omittable shot that takes the KEY lock when played, holding Process at its lock wait
        /// until Proceed runs the Complete that frees it; while skipping it is dropped whole.
        /// </summary>
        public void AddHold()
        {
            queue.Enqueue(new CutsceneShot()
            {
                Type = CutsceneShotType.Omittable,
                Play = () =>
                {
                    CutsceneController.Lock(KEY);
                },
                Complete = () =>
                {
                    CutsceneController.Free(KEY);
                }
            });
        }

        public void AddYield(YieldType yieldType_)
        {
            // The field is set now and again when the shot plays, because a later AddYield could
            // overwrite it before this shot is reached.
            this.yieldType = yieldType_;
            queue.Enqueue(new CutsceneShot()
            {
                Type = CutsceneShotType.Yield,
                Play = () =>
                {
                    Yielded = true;
                    this.yieldType = yieldType_;
                }
            });
        }

        /// <summary>
        /// Both variants take the KEY lock when played, so Process waits after them.
        /// </summary>
        public void AddForceWin(bool noRewards = false)
        {
            if(noRewards == false)
            {
                queue.Enqueue(new CutsceneShot()
                {
                    Play = () =>
                    {
                        ForceWin();
                    }
                });
            }
            else
            {
                queue.Enqueue(new CutsceneShot()
                {
                    Play = () =>
                    {
                        ForceWinWithoutRewards();
                    }
                });
            }
        }

        /// <summary>
        /// Sends a duel-end message built from the current duel, with IsWin forced to true.
        /// </summary>
        private void ForceWin()
        {
            Lock(KEY);

            var duelSceneModule = GameSystem.FindModule<DuelSceneMainModule>();

            var message = new DuelSceneEndModule.DuelEndMessage();
            message.DuelType = duelSceneModule.Duel.DuelType;
            message.MyPlayerNo = duelSceneModule.Duel.MyPlayerNo;
            message.DuelSceneParameter = duelSceneModule.DuelSceneParameter;
            message.IsWin = true;
            message.DuelTime = duelSceneModule.Duel.DuelTime;
            GameSystem.Dispatch(message);
        }

        /// <summary>
        /// Finishes the story stage with all three flags false; on success it switches to the world
        /// map at the same stage, and on failure it logs an error.
        /// </summary>
        private void ForceWinWithoutRewards()
        {
            Lock(KEY);

            var duelModule = GameSystem.FindModule<DuelModule>();
            var duel = duelModule.Duel;
            var stageDifficulty = SpecialMissionDataManager.GetStageDifficultyByID(duel.StageID);

            var storyModule = GameSystem.FindModule<StoryModule>();
            storyModule.Finish(
                duel.DuelType, stageDifficulty, duel.StageID, duel.CreateFinishRecord(),
                new List<bool> { false, false, false },
                () =>
                {
                    var switchToWorldmapMessage = new MVStateModule.SwitchToWorldmap();
                    switchToWorldmapMessage.InitialStageID = duel.StageID;
                    switchToWorldmapMessage.Dispatch();
                },
                () =>
                {
                    Trace.Error($"StoryModule.FinishStory() is Failed");
                });
        }
        
        private void SetInputBlock(bool enable)
        {
            // Looks up the child named SkipButton on each call; this is a different object from
            // the Button_SKIP field.
            var skipButton = cutsceneLayer.FindChildByName("SkipButton");
            skipButton.SetActive(enable);
        }

        /// <summary>
        /// The auto-proceed toggle and the skip button are always shown or hidden together.
        /// </summary>
        private void SetButtons(bool enable)
        {
            autoProceedToggle.SetActive(enable);
            skipButton.SetActive(enable);
        }

        private void SetTouchToProceedTextTransform(bool isBottomCenter)
        {
            // The pivot and alignment match the target anchor, so the text grows up and left from
            // the bottom right, or up and outward from the bottom centre.
            if (isBottomCenter)
            {
                touchToProceedText.rectTransform.pivot = new Vector2(0.5f, 0f);
                touchToProceedText.rectTransform.position = touchToProceedTextBottomCenterTransform.position;
                touchToProceedText.alignment = TextAnchor.MiddleCenter;
            }
            else
            {

                touchToProceedText.rectTransform.pivot = new Vector2(1f, 0f);
                touchToProceedText.rectTransform.position = touchToProceedTextBottomRightTransform.position;
                touchToProceedText.alignment = TextAnchor.MiddleRight;
            }
        }

        /// <summary>
        /// Runs the end callback, then tears everything down; CleanUp clears the callback, and
        /// deferred requests are not released here.
        /// </summary>
        public void End()
        {
            if (onEndCutscene != null)
            {
                onEndCutscene();
            }
            CleanUp();
        }

        public void Continue(YieldType type)
        {
            // Requests for a different yield kind are ignored.
            if (yieldType != type)
                return;

            if (Yielded == true)
            {
                // Opens a scheduler interrupt; the Continue message's OnComplete closes it.
                // Process adopts that callback on resume, so the interrupt ends when the cutscene
                // finishes or yields again.
                Presentation.Scheduler.BeginInterrupt();

                new PlayCutsceneMessage()
                {
                    Type = CutsceneType.Continue,
                    JsonString = null,
                    OnComplete = () =>
                    {
                        Presentation.Scheduler.EndInterrupt();
                    },
                }.Dispatch();
            }
            else
            {
                // 정상이라면 여기로 들어오지 않을 것.
                var replacementQueue = new Queue<CutsceneShot>();

                // Rebuilds the queue without any Yield shots, so this cutscene will no longer
                // pause at a yield.
                while (queue.Count > 0)
                {
                    var shot = queue.Dequeue();
                    if (shot.Type != CutsceneShotType.Yield)
                    {
                        replacementQueue.Enqueue(shot);
                    }
                    else
                    {
                        UnityEngine.Debug.Log("Remove Yield Shot");
                    }
                }

                queue = replacementQueue;
            }
        }

        /// <summary>
        /// Shows both buttons whether or not the cutscene has omittable shots.
        /// </summary>
        public void StopSkipping()
        {
            isSkipping = false;
            SetButtons(true);
        }

        private void SetAutoProceed(bool enable)
        {
            isAutoProceed = enable;
            autoProceedToggle.isOn = isAutoProceed;

            if (enable == true)
            {
                // Enabling proceeds at once when no timer is pending or it has already fired, for
                // example when the prompt is already flashing; a running timer will proceed on its
                // own.
                if (timer == null || timer.IsPlaying() == false)
                    Proceed();
            }
            else
            {
                // Disabling kills the timer, so a pending automatic proceed is dropped and a tap
                // is needed.
                CleanUpTweens();
            }
        }

        public string GetUserName()
        {
            // Caches the first non-empty name from the server data module; until one is found,
            // each call looks again.
            if (userName.IsNullOrEmpty())
            {
                var serverDataModule = GameSystem.FindModule<ServerDataModule>();

                if (serverDataModule != null && !serverDataModule.UserName.IsNullOrEmpty())
                    userName = serverDataModule.UserName;
            }

            return userName;
        }

        /// <summary>
        /// One queued step: Play runs when Process reaches it, and Complete runs on Proceed.
        /// </summary>
        private class CutsceneShot
        {
            public CutsceneShotType Type;
            public System.Action Play;
            public System.Action Complete;
        }
    }
}
