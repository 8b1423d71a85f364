/*
 * Runs the on-screen side of a cutscene dialogue: character boxes in four slots, narration boxes,
 * speech bubbles, cut-ins, dims, fades, text, effects, timelines and sounds, each started by a
 * public command method. Most commands take a CutsceneController lock under a string key named
 * after the method, and schedule the matching Free through a DelayedCallFix sequence or a tween's
 * completion, so the lock lasts as long as the command should hold the cutscene. Durations are
 * often divided by CutsceneController.TimeScale first. Initialize builds the dimmed background,
 * the fade image and the root for camera timelines, and must run before the commands that use
 * them. Character boxes are tracked by boxIndexMap (speaker key to slot) and characterBoxes (slot
 * to box), which ShowBox, RemoveBox, HideBoxAll and ChangeBoxCharacter keep in step.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using EvtaRel;
using EvtaRel.Duel;
using DarkTonic.MasterAudio;
using DG.Tweening;
using Melvezo;
using IxmeZa;
using ClientMV.CameraPostEffect;
using ClientMV.Cutscene.Take;
using static ClientMV.Cutscene.Take.Show;
using static ClientMV.Data.DB;
using ClientMV.DuelScene;
using ClientMV.Localization;
using ClientMV.Presentation;
using ClientMV.CommonTools;
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.UI;
using ClientMV.Sound;
using Quaternion = UnityEngine.Quaternion;
using Vector2 = UnityEngine.Vector2;
using Vector3 = UnityEngine.Vector3;
using Leader = ClientMV.DuelScene.Leader;
using Slot = ClientMV.DuelScene.Slot;
using ClientMV.UI;

namespace ClientMV.Cutscene
{
    /// <summary>
    /// Subclasses supply the box layout templates through GetBoxTemplate and the public
    /// OpenSpeechBubble overload; everything else is shared here.
    /// </summary>
    public abstract class DialogueBase : MonoBehaviour
    {
        /// <summary>
        /// Fixed slot count; slots 0 and 1 are refilled from slots 2 and 3 when RemoveBox empties
        /// them.
        /// </summary>
        public static readonly int NUM_CHARACTER_BOXES = 4;
        public static readonly int NUM_NARRATION_BOXES = 3;

        /// <summary>
        /// Maps a speaker key (a card ID or another name) to its slot in characterBoxes; every key
        /// should point at a non-null slot.
        /// </summary>
        private Dictionary<string, int> boxIndexMap = new Dictionary<string, int>();
        private CharacterBox characterBoxPrefab;
        /// <summary>
        /// Slot array indexed 0 to 3; a null entry is a free slot that ShowBox may fill.
        /// </summary>
        private CharacterBox[] characterBoxes = new CharacterBox[NUM_CHARACTER_BOXES];
        private NarrationBox narrationBoxPrefab;
        /// <summary>
        /// Holds at most one narration box per location; ShowNarration refuses a location already
        /// present.
        /// </summary>
        private Dictionary<NarrationLocation, NarrationBox> narrationBoxes = new Dictionary<NarrationLocation, NarrationBox>();
        private SpeechBubble speechBubblePrefab;
        /// <summary>
        /// Last bubble opened for each key; CloseSpeechBubble leaves the key in place with a null
        /// value.
        /// </summary>
        private Dictionary<string, SpeechBubble> bubbles = new Dictionary<string, SpeechBubble>();
        private CutIn cutInPrefab;
        /// <summary>
        /// Only the most recent cut-in is kept, so HideCutIn acts on that one alone.
        /// </summary>
        private CutIn cutIn;

        /// <summary>
        /// Full-screen overlay named "Fade"; FadeOut may move it under the persistent layer, and
        /// FadeIn finds it there by that name.
        /// </summary>
        private Image fadeImage; 
        protected GameObject dimmedBackgroundImage;
        /// <summary>
        /// Parented to the scene root rather than to this object, so OnDestroy must destroy it
        /// explicitly.
        /// </summary>
        protected GameObject timelineWithCameraRoot;
        public abstract void OpenSpeechBubble(string key, string text);
        /// <summary>
        /// Returns the layout for a slot index; ShowBox and HideBox call it with every occupied
        /// slot to lay the boxes out again.
        /// </summary>
        public abstract CharacterBoxTemplateData GetBoxTemplate(int index);
        
        /// <summary>
        /// Copied from the dialogue setting in SetupDialogue; read by code outside this class.
        /// </summary>
        public bool FadeOutWhenSkipped {get; protected set;}
        /// <summary>
        /// Applied to the template of each box set up by later ShowBox calls; boxes already shown
        /// keep their background.
        /// </summary>
        private CharacterBoxBackgroundType defaultCharacterBoxBackgroundType;

        private void Awake()
        {
            // Registers with GameSystem so that GameSystem can find this dialogue while it exists.
            GameSystem.RegisterObject(this);
        }

        private void OnDestroy()
        {
            // During shutdown GameSystem may already be torn down, so unregistering is skipped
            // then.
            if (GameSystem.IsInitialized)
            {
                GameSystem.UnregisterObject(this);
            }

            // The camera root hangs off transform.root, not this object, so it would outlive the
            // dialogue without this Destroy.
            if (timelineWithCameraRoot != null)
            {
                Destroy(timelineWithCameraRoot.gameObject);
            }

            timelineWithCameraRoot = null;
        }

        /// <summary>
        /// Builds three objects: a stretched, grayscale "Background" that ShowDim fills, a
        /// transparent "Fade" image for FadeOut and FadeIn, and an off-screen root for effects and
        /// timelines that carry their own camera.
        /// </summary>
        protected void Initialize()
        {
            dimmedBackgroundImage = gameObject.AddChild("Background");

            RectTransform rectTransform = dimmedBackgroundImage.GetOrAddComponent<RectTransform>();
            rectTransform.localPosition = Vector3.zero;
            rectTransform.localRotation = Quaternion.identity;
            rectTransform.localScale = Vector3.one;

            // Anchors at 0 and 1 with zero offsets make the background fill its parent exactly.
            rectTransform.anchorMin = Vector2.zero;
            rectTransform.anchorMax = Vector2.one;
            rectTransform.offsetMin = Vector2.zero;
            rectTransform.offsetMax = Vector2.zero;

            // With notch support on, the offsets are pushed outward by the NotchSupport margins
            // times MarginRatio, so the dim also covers the notch margins; for example, a margin
            // of 40 with a ratio of 0.5 extends that edge by 20.
            if (NotchSupport.Enabled)
            {
                NotchSupport notchSupport = gameObject.transform.GetComponentInParent<NotchSupport>();
                
                if (notchSupport != null)
                {
                    rectTransform.offsetMin = -new Vector2(notchSupport.MarginRight, notchSupport.MarginBottom) * notchSupport.MarginRatio;
                    rectTransform.offsetMax = new Vector2(notchSupport.MarginLeft, notchSupport.MarginTop) * notchSupport.MarginRatio;
                }
            }
            dimmedBackgroundImage.AddComponent<RawImage>();
            // The grayscale UIEffect maps the copied battlefield texture onto the two-key ramp
            // built below, giving the dimmed look.
            UIEffect uiEffect = dimmedBackgroundImage.AddComponent<UIEffect>();
            uiEffect.BlendMode = EvtaRel.Data.BlendMode.Default;
            uiEffect.UseGrayscale = true;
            uiEffect.GrayscaleRamp = new Gradient();

            GradientColorKey[] colorKey = new GradientColorKey[2];
            ColorUtility.TryParseHtmlString("#0c1018", out colorKey[0].color);
            colorKey[0].time = 0.0f;
            ColorUtility.TryParseHtmlString("#2a5b6b", out colorKey[1].color);
            colorKey[1].time = 1.0f;

            // Both alpha keys are 1, so the ramp changes only colour and never transparency.
            GradientAlphaKey[] alphaKey = new GradientAlphaKey[2];
            alphaKey[0].alpha = 1.0f;
            alphaKey[0].time = 0.0f;
            alphaKey[1].alpha = 1.0f;
            alphaKey[1].time = 1.0f;

            uiEffect.GrayscaleRamp.SetKeys(colorKey, alphaKey);

            // The dialogue itself is also stretched to fill its parent, so children anchored to it
            // cover the whole area.
            RectTransform rectTransformSelf = gameObject.GetOrAddComponent<RectTransform>();
            rectTransformSelf.localPosition = Vector3.zero;
            rectTransformSelf.localRotation = Quaternion.identity;
            rectTransformSelf.localScale = Vector3.one;

            rectTransformSelf.anchorMin = Vector2.zero;
            rectTransformSelf.anchorMax = Vector2.one;
            rectTransformSelf.offsetMin = Vector2.zero;
            rectTransformSelf.offsetMax = Vector2.zero;

            GameObject fadeObject = new GameObject("Fade");
            this.fadeImage = fadeObject.GetOrAddComponent<Image>();

            // Starts fully transparent and ignores raycasts, so it never blocks input even when
            // FadeOut makes it opaque.
            this.fadeImage.color = new Color(0f, 0f, 0f, 0f);
            this.fadeImage.raycastTarget = false;
            this.fadeImage.rectTransform.SetParent(transform);
            this.fadeImage.rectTransform.localPosition = Vector3.zero;
            this.fadeImage.rectTransform.localRotation = Quaternion.identity;
            this.fadeImage.rectTransform.localScale = Vector3.one;
            this.fadeImage.rectTransform.anchorMax = new Vector2(1.0f, 1.0f);
            this.fadeImage.rectTransform.anchorMin = new Vector2(0f, 0f);
            this.fadeImage.rectTransform.pivot = new Vector2(0.5f, 0.5f);

            // Effects and timelines with their own camera are spawned here, parked at world
            // position 2000, 2000, 0 away from the scene origin, and their camera output is shown
            // back through a TimelineScreen image.
            timelineWithCameraRoot = new GameObject();
            timelineWithCameraRoot.name = "RootForTimelineWithCamera";
            timelineWithCameraRoot.transform.SetParent(transform.root);
            timelineWithCameraRoot.transform.position = new Vector3(2000, 2000, 0);
        }

        /// <summary>
        /// Builds a template per CharacterBoxType from the children of the named layout under the
        /// bundled templates prefab. Each child's name must parse as a CharacterBoxType, or
        /// Enum.Parse throws, and two children with the same type make Add throw.
        /// </summary>
        protected Dictionary<CharacterBoxType, CharacterBoxTemplateData> LoadTemplates(string templateName)
        {
            Dictionary<CharacterBoxType, CharacterBoxTemplateData> templates = new Dictionary<CharacterBoxType, CharacterBoxTemplateData>();
            GameObject templatesRoot = BundleResources.Load<GameObject>("Prefabs/Cutscene/CharacterBox Templates");
            GameObject templatesOfOneLayout = templatesRoot.FindChildByName(templateName);

            for (int childIndex = 0; childIndex < templatesOfOneLayout.transform.childCount; ++childIndex)
            {
                Transform child = templatesOfOneLayout.transform.GetChild(childIndex);
                CharacterBoxTemplate template =  child.GetComponent<CharacterBoxTemplate>();
                CharacterBoxType type = (CharacterBoxType)System.Enum.Parse(typeof(CharacterBoxType), template.name);

                templates.Add(type, new CharacterBoxTemplateData(template));
            }
            return templates;
        }

        public void SetupDialogue(DialogueSetting setting)
        {
            this.FadeOutWhenSkipped = setting.FadeOutWhenSkipped;
        }

        /// <summary>
        /// Copies the battlefield background texture into the grayscale background and fades it in
        /// from alpha 0 to 1, holding the cutscene lock until the fade completes. For example, a
        /// ShowDimDuration of 0.6 at a TimeScale of 2 gives a 0.3 second fade.
        /// </summary>
        public void ShowDim()
        {
            float duration = CutsceneDataRepository.PresentationData.ShowDimDuration;
            duration /= CutsceneController.TimeScale;

            CutsceneController.Lock("DialogueBase.ShowDim");

            DuelSceneMainModule module = GameSystem.FindModule<DuelSceneMainModule>();
            BattlefieldBackground background = module.Background;
            RawImage backgroundRawImage = background.GetComponent<RawImage>();

            RawImage dimmedBackground = this.dimmedBackgroundImage.GetComponent<RawImage>();
            dimmedBackground.texture = backgroundRawImage.texture;
            Color color = dimmedBackground.color;
            // Alpha is reset to 0 first, so a repeated call fades in again rather than starting
            // from a visible image.
            color.a = 0f;

            dimmedBackground.color = color;

            Tweener tweener = dimmedBackground.DOFade(1.0f, duration);
            tweener.OnComplete(delegate{ CutsceneController.Free("DialogueBase.ShowDim"); });
            CutsceneController.EasyAddToTweenKeeper(tweener);
        }

        /// <summary>
        /// Mirrors ShowDim: forces alpha to 1, then fades to 0 over HideDimDuration divided by
        /// TimeScale, with the texture left in place.
        /// </summary>
        public void HideDim()
        {
            float duration = CutsceneDataRepository.PresentationData.HideDimDuration;
            duration /= CutsceneController.TimeScale;

            CutsceneController.Lock("DialogueBase.HideDim");

            RawImage dimmedBackground = this.dimmedBackgroundImage.GetComponent<RawImage>();
            Color color = dimmedBackground.color;
            color.a = 1f;
            dimmedBackground.color = color;

            Tweener tweener = dimmedBackground.DOFade(0f, duration);
            tweener.OnComplete(delegate{ CutsceneController.Free("DialogueBase.HideDim"); });

            CutsceneController.EasyAddToTweenKeeper(tweener);
        }

        /// <summary>
        /// The prefab is loaded once and cached; each call instantiates a new CutIn and replaces
        /// the stored reference.
        /// </summary>
        public void ShowCutIn(string imagePath, float scale)
        {
            if(cutInPrefab == null)
            {
                this.cutInPrefab = BundleResources.Load<CutIn>("Prefabs/Cutscene/Cut In");
            }

            this.cutIn = Instantiate<CutIn>(cutInPrefab, this.transform);
            this.cutIn.Initialize(imagePath, scale);
            this.cutIn.PlayAppearance();
        }

        public void HideCutIn()
        {
            this.cutIn.PlayDisappearance();
        }

        /// <summary>
        /// Waits for the effect only when waitDuringPlay is set: the Free fires at the effect's
        /// duration plus the delay, or at once otherwise. For example, a 2 second effect with a 0.5
        /// delay starts at 0.5 and frees the lock at 2.5.
        /// </summary>
        public void PlayEffect(string effectPath, bool waitDuringPlay, float delay, bool isTransition)
        {
            CutsceneController.Lock("DialogueBase.PlayEffect");
            float duration = waitDuringPlay ? EffectTool.GetDuration(effectPath) + delay : 0;

            // Transition effects are parented to the persistent layer instead of this dialogue.
            Sequence seq1 = delay.DelayedCallFix(() => EffectTool.PlayOnce(effectPath, isTransition ? CutsceneController.PersistentLayer.transform : this.transform, true));
            Sequence seq2 = duration.DelayedCallFix(() => CutsceneController.Free("DialogueBase.PlayEffect"));

            CutsceneController.EasyAddToTweenKeeper(seq1);
            CutsceneController.EasyAddToTweenKeeper(seq2);
        }

        /// <summary>
        /// Plays an effect with its own camera under the off-screen root, then renders that camera
        /// into a new TimelineScreen image sized to the root canvas, so the effect appears on the
        /// dialogue UI. The effect must contain a Camera in its children.
        /// </summary>
        public void PlayEffectWithCamera(string effectPath, bool waitDuringPlay, float delay)
        {
            CutsceneController.Lock("DialogueBase.PlayEffectWithCamera");
            float duration = waitDuringPlay ? EffectTool.GetDuration(effectPath) + delay : 0;

            Sequence seq1 = delay.DelayedCallFix(() =>
            {
                GameObject effect = EffectTool.PlayOnce(effectPath, timelineWithCameraRoot.transform, false);

                // UI effects are zeroed through anchoredPosition3D and others through
                // localPosition, so both kinds sit at the root's origin.
                var effectRectTransform = effect.GetComponent<RectTransform>();

                if (effectRectTransform != null)
                {
                    effectRectTransform.anchoredPosition3D = Vector3.zero;
                }
                else
                {
                    effect.transform.localPosition = Vector3.zero;
                }

                Camera camera = effect.GetComponentInChildren<Camera>();
                RectTransform screen = CreateScreen();
                RawImage image = screen.GetComponent<RawImage>();

                Canvas canvas = screen.GetComponentInParent<Canvas>();
                Canvas rootCanvas = canvas.rootCanvas;
                // The screen is anchored at the centre with no stretch, so its size comes only
                // from this sizeDelta, set to the root canvas size.
                screen.sizeDelta = rootCanvas.GetSize();


                var targetCamera = camera.GetOrAddComponent<RenderTargetCamera>();
                targetCamera.SetTarget(image);
            });

            Sequence seq2 = duration.DelayedCallFix(() => CutsceneController.Free("DialogueBase.PlayEffectWithCamera"));

            CutsceneController.EasyAddToTweenKeeper(seq1);
            CutsceneController.EasyAddToTweenKeeper(seq2);
        }

        /// <summary>
        /// Does nothing for a speaker with no box. The lock is taken only for a positive
        /// waitingTime and lasts waitingTime plus delay, while the effect inside the box starts
        /// after delay alone.
        /// </summary>
        public void PlayEffectInBox(string speaker, string effectPath, CharacterBox.EffectParent parent, Vector2 effectPosition, float waitingTime, float delay, bool muteSound)
        {
            if (!IsBoxExist(speaker))
            {
                return;
            }

            if (waitingTime > 0)
            {
                CutsceneController.Lock("DialogueBase.PlayEffectInBox");
                float duration = waitingTime + delay;
                Sequence seq = duration.DelayedCallFix(() => CutsceneController.Free("DialogueBase.PlayEffectInBox"));
                CutsceneController.EasyAddToTweenKeeper(seq);
            }

            var box = GetBox(speaker);

            Sequence pfxSeq = delay.DelayedCallFix(
                () => box.PlayEffectInsideBox(effectPath, parent, effectPosition, muteSound)
            );
            CutsceneController.EasyAddToTweenKeeper(pfxSeq);
        }


        /// <summary>
        /// Unlike PlayEffect, the hold time is given by the caller as waitingTime rather than read
        /// from the asset; zero or less means the cutscene is not locked.
        /// </summary>
        public void PlayTimeline(string timelinePath, float waitingTime, float delay)
        {
            if(waitingTime > 0)
            {
                CutsceneController.Lock("DialogueBase.PlayTimeline");
                float duration = waitingTime + delay;
                Sequence seq = duration.DelayedCallFix(() => CutsceneController.Free("DialogueBase.PlayTimeline"));
                CutsceneController.EasyAddToTweenKeeper(seq);
            }

            Sequence seq2 = delay.DelayedCallFix(() => 
            DirectorTool.PlayOnce(timelinePath, this.transform, true));

            CutsceneController.EasyAddToTweenKeeper(seq2);
        }

        /// <summary>
        /// Same flow as PlayEffectWithCamera but for a timeline; when the timeline completes, both
        /// its screen image and the timeline object are destroyed.
        /// </summary>
        public void PlayTimelineWithCamera(string timelinePath, float waitingTime, float delay)
        {
            if (waitingTime > 0)
            {
                CutsceneController.Lock("DialogueBase.PlayTimelineWithCamera");
                float duration = waitingTime + delay;
                Sequence seq = duration.DelayedCallFix(() => CutsceneController.Free("DialogueBase.PlayTimelineWithCamera"));
                CutsceneController.EasyAddToTweenKeeper(seq);
            }

            Sequence seq2 = delay.DelayedCallFix(() =>
            {
                PlayableDirectorHelper timeline = DirectorTool.PlayOnce(timelinePath, this.timelineWithCameraRoot.transform);

                var directorRectTransform = timeline.transform.GetComponent<RectTransform>();

                if (directorRectTransform != null)
                {
                    directorRectTransform.anchoredPosition3D = Vector3.zero;
                }
                else
                {
                    timeline.transform.localPosition = Vector3.zero;
                }

                Camera camera = timeline.GetComponentInChildren<Camera>();
                RectTransform screen = CreateScreen();

                RawImage image = screen.GetComponent<RawImage>();


                Canvas canvas = screen.GetComponentInParent<Canvas>();
                Canvas rootCanvas = canvas.rootCanvas;
                screen.sizeDelta = rootCanvas.GetSize();


                var targetCamera = camera.GetOrAddComponent<RenderTargetCamera>();
                targetCamera.SetTarget(image);

                timeline.AddOnComplete(delegate
                {
                    Destroy(image.gameObject);
                    Destroy(timeline.gameObject);
                });
            });

            CutsceneController.EasyAddToTweenKeeper(seq2);
        }

        /// <summary>
        /// Creates a centre-anchored RawImage named TimelineScreen as the last sibling, drawn over
        /// the other children; callers size it and give it a render target. DimTimeline and
        /// FocusTimeline find it by that name.
        /// </summary>
        private RectTransform CreateScreen()
        {
            GameObject screenObject = new GameObject("TimelineScreen");
            screenObject.transform.SetParent(this.transform);
            screenObject.transform.SetAsLastSibling();

            var rectTransform = screenObject.AddComponent<RectTransform>();

            //Transform
            rectTransform.localPosition = Vector3.zero;
            rectTransform.localScale = Vector3.one;
            rectTransform.localRotation = Quaternion.identity;


            //RectTransform
            rectTransform.anchorMin = new Vector2(0.5f, 0.5f);
            rectTransform.anchorMax = new Vector2(0.5f, 0.5f);
            rectTransform.pivot = new Vector2(0.5f, 0.5f);

            RawImage screen = screenObject.AddComponent<RawImage>();
            screen.material = BundleResources.Load<Material>("Materials/UI_AlphaOne");
            return rectTransform;
        }

        /// <summary>
        /// Tints the TimelineScreen to 0.38 gray over 0.4 seconds; with no screen present it does
        /// nothing. No lock is taken.
        /// </summary>
        public void DimTimeline()
        {
            Transform screenTransform = this.transform.FindChildByName("TimelineScreen");
            if (screenTransform == null)
            {
                return;
            }

            RawImage screen = screenTransform.GetComponent<RawImage>();
            screen.DOColor(new Color(0.38f, 0.38f, 0.38f), 0.4f);
        }

        /// <summary>
        /// Returns the TimelineScreen tint to white over 0.4 seconds, undoing DimTimeline.
        /// </summary>
        public void FocusTimeline()
        {
            Transform screenTransform = this.transform.FindChildByName("TimelineScreen");
            if (screenTransform == null)
            {
                return;
            }

            RawImage screen = screenTransform.GetComponent<RawImage>();
            screen.DOColor(new Color(1f, 1, 1), 0.4f);
        }



        /// <summary>
        /// A director under the camera root is preferred, with one under this dialogue as the
        /// fallback; it is played only if it is paused, so a running or missing director is left
        /// alone.
        /// </summary>
        public void ContinueTimeline()
        {
            PlayableDirectorHelper director = this.timelineWithCameraRoot.GetComponentInChildren<PlayableDirectorHelper>();

            if (director == null)
            {
                director = this.transform.GetComponentInChildren<PlayableDirectorHelper>();
            }

            if (director == null)
            {
                return;
            }

            if (director.IsPaused)
            {
                director.Play();
            }
        }

        /// <summary>
        /// Each call adds a new full-stretch "ColorBackground" image; earlier ones are not removed.
        /// </summary>
        public void ChangeColorBackground(Color color)
        {
            GameObject colorBackground = new GameObject("ColorBackground");
            Image background = colorBackground.AddComponent<Image>();
            background.color = color;
            background.raycastTarget = false;

            background.rectTransform.SetParent(transform);
            background.rectTransform.localPosition = Vector3.zero;
            background.rectTransform.localRotation = Quaternion.identity;
            background.rectTransform.localScale = Vector3.one;
            background.rectTransform.anchorMax = new Vector2(1.0f, 1.0f);
            background.rectTransform.anchorMin = new Vector2(0f, 0f);
            background.rectTransform.pivot = new Vector2(0.5f, 0.5f);
        }

        /// <summary>
        /// The keys "MyLeader" and "OpponentLeader" are shown as the matching leader's name when a
        /// BattlefieldModule exists; any other key is shown as given. A new bubble for a key
        /// replaces the stored one.
        /// </summary>
        protected void OpenSpeechBubble(string key, Vector3 position, string text, GameObject target)
        {
            string nameInBubble = key;

            var battlefieldModule = GameSystem.FindModule<BattlefieldModule>();

            if (battlefieldModule != null)
            {
                Leader leader = null;
                if (key == "MyLeader")
                {
                    leader = battlefieldModule.MyLeader;  
                }
                else if (key == "OpponentLeader")
                {
                    leader = battlefieldModule.OpponentLeader;
                }

                if (leader != null)
                {
                    nameInBubble = leader.Name;
                }
            }

            if (this.speechBubblePrefab == null)
            {
                this.speechBubblePrefab = BundleResources.Load<SpeechBubble>("Prefabs/Cutscene/SpeechBubble");
            }

            SpeechBubble bubble = Instantiate<SpeechBubble>(this.speechBubblePrefab, this.transform);
            bubble.transform.localPosition = position;
            bubble.Initialize(SpeechBubbleType.Auto, nameInBubble, text, target);
            bubble.PlayAppearance();
            this.bubbles[key] = bubble;
        }

        /// <summary>
        /// The key must have been opened before; otherwise the dictionary lookup throws. The entry
        /// is then set to null rather than removed.
        /// </summary>
        public void CloseSpeechBubble(string key)
        {
            this.bubbles[key].PlayDisappearance();
            this.bubbles[key] = null;
        }

        public void SkipTextAnimation(string name)
        {
            this.bubbles[name].SkipTextAnimation();
        }

        /// <summary>
        /// Non-throwing lookup used by the background, grayscale and option commands: false when
        /// the key is unknown or its stored index falls outside 0 to 3.
        /// </summary>
        protected bool TryGetBox(string key, out CharacterBox characterBox)
        {
            int index;
            if (boxIndexMap.TryGetValue(key, out index))
            {
                bool isInRange = 0 <= index && index < characterBoxes.Length;
                if (isInRange)
                {
                    characterBox = this.characterBoxes[index];
                    return true;
                }
            }

            characterBox = null;
            return false;
        }

        /// <summary>
        /// Throwing lookup: an unknown key raises KeyNotFoundException, so callers check IsBoxExist
        /// first.
        /// </summary>
        protected CharacterBox GetBox(string key)
        {
            int index = this.boxIndexMap[key];
            return this.characterBoxes[index];
        }

        protected CharacterBox GetBox(int index)
        {
            return this.characterBoxes[index];
        }

        protected bool IsBoxExist(string key)
        {
            return boxIndexMap.ContainsKey(key);
        }

        /// <summary>
        /// The location string must name a NarrationLocation value: a bad name logs an error, and a
        /// location that already has a box logs a warning; in both cases nothing is shown.
        /// </summary>
        public void ShowNarration(string locationString, string text, string color = "yellow")
        {
            NarrationLocation location;
            try
            {
                location = (NarrationLocation)System.Enum.Parse(typeof(NarrationLocation), locationString);
            }
            catch
            {
                Debug.LogError($"{nameof(ShowNarration)} - {locationString}을 NarrationLocation으로 변환할 수 없습니다.");
                return;
            }

            if (narrationBoxes.ContainsKey(location))
            {
                Debug.LogWarning($"{nameof(ShowNarration)} - {locationString}위치에는 이미 나레이션 박스가 있습니다.");
                return;
            }

            if (this.narrationBoxPrefab == null)
            {
                this.narrationBoxPrefab = BundleResources.Load<NarrationBox>("Prefabs/Cutscene/NarrationBox");
            }

            NarrationBox narrationBox = Instantiate<NarrationBox>(narrationBoxPrefab, this.transform);
            narrationBox.Initialize(location, text, color);
            this.narrationBoxes.Add(location, narrationBox);
            narrationBox.PlayAppearance();
        }

        /// <summary>
        /// Plays every box's disappearance, then starts a fresh dictionary so all locations can be
        /// used again.
        /// </summary>
        public void HideAllNarrations()
        {
            foreach (var narration in this.narrationBoxes)
            {
                narration.Value.PlayDisappearance();
            }
            this.narrationBoxes = new Dictionary<NarrationLocation, NarrationBox>();
        }

        /// <summary>
        /// Places forced characters at their given slots first, then gives each other character the
        /// lowest free slot, so each non-forced character needs a free slot. Boxes that were
        /// already shown change to their slot's template, and the new boxes appear after
        /// CharacterBoxTransformDuration; with no earlier boxes they appear at once.
        /// </summary>
        public void ShowBox(Dictionary<string, string> characters, Dictionary<string,  int> forcedIndices)
        {
            // Captured before any new box is added, so only earlier boxes are transformed below.
            int[] existIndices = boxIndexMap.Values.ToArray();

            if (this.characterBoxPrefab == null)
            {
                this.characterBoxPrefab = BundleResources.Load<CharacterBox>("Prefabs/Cutscene/CharacterBox");
            }

            List<int> newBoxIndices = new List<int>();

            // A forced index overwrites whatever box reference is in that slot and re-maps the
            // key.
            foreach (var characterToForce in forcedIndices)
            {
                CharacterBox newBox = GameObject.Instantiate<CharacterBox>(this.characterBoxPrefab, this.transform);
                newBox.CharacterBoxIndex = characterToForce.Value;
                characterBoxes[characterToForce.Value] = newBox;
                boxIndexMap[characterToForce.Key] = characterToForce.Value;
                newBoxIndices.Add(characterToForce.Value);
            }

            foreach (var character in characters)
            {
                // Forced characters already have their slot, so they are skipped when searching
                // for one.
                if (forcedIndices.ContainsKey(character.Key))
                    continue;

                int availableIndex = -1;
                // Lowest free slot wins: with slots 0 and 2 filled, the next character gets 1 and
                // the one after it gets 3.
                for (int availableSlotIndex = 0; availableSlotIndex < NUM_CHARACTER_BOXES; availableSlotIndex++)
                {
                    if (this.characterBoxes[availableSlotIndex] == null)
                    {
                        availableIndex = availableSlotIndex;
                        break;
                    }
                }

                CharacterBox newBox = GameObject.Instantiate<CharacterBox>(this.characterBoxPrefab, this.transform);
                newBox.CharacterBoxIndex = availableIndex;
                characterBoxes[availableIndex] = newBox;
                boxIndexMap[character.Key] = availableIndex;
                newBoxIndices.Add(availableIndex);
            }

            foreach (var boxIndex in existIndices)
            {
                CharacterBoxTemplateData template = this.GetBoxTemplate(boxIndex);
                this.characterBoxes[boxIndex].PlayTransformationAs(template);
            }

            foreach (var character in characters)
            {
                int boxIndex = this.boxIndexMap[character.Key];
                CharacterBox characterBox = this.characterBoxes[boxIndex];
                CharacterBoxTemplateData template = this.GetBoxTemplate(boxIndex);
                template.BackgroundType = this.defaultCharacterBoxBackgroundType;
                // A key found in CardDataRepository is treated as a card and set up from its data;
                // any other key is set up from the key and its value string.
                if (CardDataRepository.Contains(character.Key))
                {
                    characterBox.Initialize(CardDataRepository.GetCardData(character.Key), template);
                }
                else
                {
                    characterBox.Initialize(character.Key, character.Value, template);
                }
            }

            // Zero when no box was already shown; for example, two earlier boxes with a transform
            // duration of 0.4 at a TimeScale of 1 make the new boxes appear 0.4 seconds after the
            // transforms begin.
            float duration = existIndices.Length <= 0 ? 0 : CutsceneDataRepository.PresentationData.CharacterBoxTransformDuration;
            duration /= CutsceneController.TimeScale;

            CutsceneController.Lock("DialogueBase.ShowBox");
            Sequence seq = duration.DelayedCallFix(() =>
            {
                foreach (var boxIndex in newBoxIndices)
                {
                    this.characterBoxes[boxIndex].PlayAppearance();
                }

                CutsceneController.Free("DialogueBase.ShowBox");
            });

            CutsceneController.EasyAddToTweenKeeper(seq);
        }

        /// <summary>
        /// The key "*" anywhere in the list hides every box instead. Each other key must be mapped.
        /// A box in slot 2 or 3 moves up into an emptied slot 0 or 1 and is re-mapped under its
        /// Name, which must equal the key it was shown under. For example, with A at 0 and C at 2,
        /// removing A moves C to slot 0.
        /// </summary>
        private void RemoveBox(List<string> characters)
        {
            if (characters.Contains("*"))
            {
                HideBoxAll();
                return;
            }

            foreach (var character in characters)
            {
                int removedIndex = boxIndexMap[character];
                this.boxIndexMap.Remove(character);
                this.characterBoxes[removedIndex].PlayDisappearance();
                this.characterBoxes[removedIndex] = null;

                if (removedIndex == 0 && this.characterBoxes[2] != null)
                {
                    this.characterBoxes[0] = this.characterBoxes[2];
                    this.characterBoxes[2] = null;
                    boxIndexMap[this.characterBoxes[0].Name] = 0;
                }

                if (removedIndex == 1 && this.characterBoxes[3] != null)
                {
                    this.characterBoxes[1] = this.characterBoxes[3];
                    this.characterBoxes[3] = null;
                    boxIndexMap[this.characterBoxes[1].Name] = 1;
                }
            }
        }

        /// <summary>
        /// Starts the disappearances at once, then after CharacterBoxDisappearDuration divided by
        /// TimeScale moves every remaining box to its slot's template, which picks up the moves
        /// RemoveBox made.
        /// </summary>
        public void HideBox(List<string> characters)
        {
            RemoveBox(characters);

            CutsceneController.Lock("DialogueBase.HideBox");
            float duration = CutsceneDataRepository.PresentationData.CharacterBoxDisappearDuration;
            duration /= CutsceneController.TimeScale;

            var seq = duration.DelayedCallFix(() =>
                {
                    for (int slotIndex = 0; slotIndex < NUM_CHARACTER_BOXES; slotIndex++)
                    {
                        if (this.characterBoxes[slotIndex] != null)
                        {
                            var template = this.GetBoxTemplate(slotIndex);
                            this.characterBoxes[slotIndex].PlayTransformationAs(template);
                        }
                    }
    
                    CutsceneController.Free("DialogueBase.HideBox");
                });

            CutsceneController.EasyAddToTweenKeeper(seq);
        }

        /// <summary>
        /// Removes the given boxes, then after the disappear duration shows the new characters with
        /// no forced slots; ShowBox then takes its own lock while this one is freed.
        /// </summary>
        public void HideAndShowBox(List<string> charactersToHide, Dictionary<string, string> charactersToShow)
        {
            RemoveBox(charactersToHide);

            float disappearDuration = CutsceneDataRepository.PresentationData.CharacterBoxDisappearDuration;
            disappearDuration /= CutsceneController.TimeScale;

            CutsceneController.Lock("DialogueBase.HideAndShowBox");
            var seq = disappearDuration.DelayedCallFix(() =>
                {
                    this.ShowBox(charactersToShow, new Dictionary<string, int>());
                    CutsceneController.Free("DialogueBase.HideAndShowBox");
                }
            );
        }

        /// <summary>
        /// The map is cleared first, so no key refers to a slot while the boxes are emptied.
        /// </summary>
        public void HideBoxAll()
        {
            boxIndexMap.Clear();

            for (int boxIndex = 0; boxIndex < NUM_CHARACTER_BOXES; boxIndex++)
            {
                if (this.characterBoxes[boxIndex] != null)
                {
                    this.characterBoxes[boxIndex].PlayDisappearance();
                    this.characterBoxes[boxIndex] = null;
                }
            }
        }

        /// <summary>
        /// Every key must already have a box; the value is the image path passed to that box.
        /// </summary>
        public void ChangeBoxImage(Dictionary<string, string> characters)
        {
            foreach (var character in characters)
            {
                string key = character.Key;
                string imagePath = character.Value;
                CharacterBox box = this.characterBoxes[this.boxIndexMap[key]];

                box.ChangeImage(imagePath);
            }
        }

        public void ChangeBoxBackgroundToBattlefieldBackground(string key)
        {
            CharacterBox characterBox;
            if (TryGetBox(key, out characterBox))
            {
                characterBox.ChangeToBattlefieldBackground();
            }
        }

        /// <summary>
        /// Only the dictionary keys are used; keys without a box are skipped quietly.
        /// </summary>
        public void ChangeBoxBackgroundToBattlefieldBackground(Dictionary<string, string> characters)
        {
            foreach (var character in characters)
            {
                string key = character.Key;
                ChangeBoxBackgroundToBattlefieldBackground(key);
            }
        }

        public void ChangeBoxBackgroundToImageBackground(string key, string imagePath)
        {
            CharacterBox characterBox;
            if (TryGetBox(key, out characterBox))
            {
                var image = BundleResources.Load<Sprite>(imagePath);
                if (image != null)
                {
                    characterBox.ChangeToImageBackground(image);
                }
            }
        }

        /// <summary>
        /// Every listed box gets the same image; a missing box or a sprite that fails to load is
        /// skipped.
        /// </summary>
        public void ChangeBoxBackgroundToImageBackground(Dictionary<string, string> characters, string imagePath)
        {
            foreach (var character in characters)
            {
                string key = character.Key;
                ChangeBoxBackgroundToImageBackground(key, imagePath);
            }
        }

        public void ChangeBoxBackgroundToColorBackground(string key, Color color)
        {
            CharacterBox characterBox;
            if (TryGetBox(key, out characterBox))
            {
                characterBox.ChangeToColorBackground(color);
            }
        }

        /// <summary>
        /// Dictionary values are ignored; each listed box gets the same colour.
        /// </summary>
        public void ChangeBoxBackgroundToColorBackground(Dictionary<string, string> characters, Color color)
        {
            foreach (var character in characters)
            {
                string key = character.Key;
                ChangeBoxBackgroundToColorBackground(key, color);
            }
        }

        public void ChangeDefaultBoxBackgroundType(CharacterBoxBackgroundType backgroundType)
        {
            this.defaultCharacterBoxBackgroundType = backgroundType;
        }

        /// <summary>
        /// Each value is a card ID that replaces the character in the key's box, and the box is
        /// re-mapped from the old key to the new one in the same slot. If the value is already
        /// mapped, that mapping is kept and the old key is simply dropped. An optional effect then
        /// plays once, centred on this dialogue.
        /// </summary>
        public void ChangeBoxCharacter(Dictionary<string, string> characters, string EffectName)
        {
            foreach (var character in characters)
            {
                string key = character.Key;
                string value = character.Value;
                int index = boxIndexMap[key];
                CharacterBox box = this.characterBoxes[index];
                box.ChangeCharacter(CardDataRepository.GetCardData(value));

                if (boxIndexMap.ContainsKey(key))
                    boxIndexMap.Remove(key);

                if (!boxIndexMap.ContainsKey(value))
                    boxIndexMap.Add(value, index);
            }

            if(!EffectName.IsNullOrEmpty())
            {
                EffectTool.PlayOnce(EffectName, this.transform, true, (effect) =>
                {
                    effect.transform.localPosition = Vector3.zero;
                    effect.transform.localRotation = Quaternion.identity;
                    effect.transform.localScale = Vector3.one;
                });
            }
        }

        /// <summary>
        /// Keys without a box are skipped; isOn applies to every listed box.
        /// </summary>
        public void ControlBoxGrayScale(Dictionary<string, string> characters, bool isOn)
        {
            foreach (var character in characters)
            {
                string key = character.Key;
                CharacterBox characterBox;
                if (TryGetBox(key, out characterBox))
                {
                    characterBox.ControlGrayScale(isOn);
                }
            }
        }

        /// <summary>
        /// Null maps and null options are skipped. Card effects are set only when UseFx has
        /// indices, and grayscale is only ever turned on here, never off.
        /// </summary>
        public void ApplyCustomBoxOptions(Dictionary<string, CustomOption> characters)
        {
            if (characters == null) return;
            
            foreach (var character in characters)
            {
                if (character.Value == null) continue;
                
                string key = character.Key;
                CustomOption opt = character.Value;
                
                CharacterBox characterBox;
                if (TryGetBox(key, out characterBox))
                {
                    if (opt.UseFx && opt.SelectedFxIndices != null)
                    {
                        characterBox.SetCardFx(key, opt.SelectedFxIndices);
                    }
                    if (opt.UseGrayScale)
                    {
                        characterBox.ControlGrayScale(opt.UseGrayScale);   
                    }
                }
            }
        }

        /// <summary>
        /// The lock is freed by the callback handed to the background, so it lasts as long as the
        /// overlay tween.
        /// </summary>
        public void ControlBackgroundOverlay(float endAlpha, float duration, bool isCustomStart, float startAlpha)
        {
            CutsceneController.Lock("DialogueBase.ControlBackgroundOverlay");
            DuelSceneMainModule module = GameSystem.FindModule<DuelSceneMainModule>();
            var background = module.Background;
            Tween tween = background.ControlOverlay(endAlpha, duration, isCustomStart, startAlpha, () => { CutsceneController.Free("DialogueBase.ControlBackgroundOverlay"); });
            CutsceneController.EasyAddToTweenKeeper(tween);
        }

        /// <summary>
        /// When waiting, the lock lasts the longest clip among the group's variations plus the
        /// delay. For example, variations of 1.2 and 0.8 seconds with a 0.5 delay free at 1.7. The
        /// sound itself starts 0.1 seconds after the delay. Without waiting the Free is scheduled
        /// at zero.
        /// </summary>
        public void PlaySoundEffect(string soundName, bool waitDuringPlay, float delay)
        {
            CutsceneController.Lock("DialogueBase.PlaySoundEffect");
            float duration = 0;
            float maxDuration = 0;
            if (waitDuringPlay)
            {
                var clipsInfo = MasterAudio.GetAllVariationsOfGroup(soundName);
                foreach (var clipInfo in clipsInfo)
                {
                    duration = clipInfo.Source.clip.length;
                    maxDuration = maxDuration > duration ? maxDuration : duration;
                }

                maxDuration += delay;
            }

            Sequence seq = (delay + 0.1f).DelayedCallFix(() =>
            {
                SoundModule.PlaySoundGroup(soundName, 1f);
            });

            var seq2 = maxDuration.DelayedCallFix(() =>
            {
                CutsceneController.Free("DialogueBase.PlaySoundEffect");
            });

            CutsceneController.EasyAddToTweenKeeper(seq);
            CutsceneController.EasyAddToTweenKeeper(seq2);
        }

        public void PlayLeaderVoice(string leaderName, VoiceHelper.VoiceType voiceType, int index, bool waitDuringPlay)
        {
            CutsceneController.Lock("DialogueBase.PlayLeaderVoice");
            float d = 0;
            // The voice starts at once; the returned length holds the lock only when waiting was
            // asked for and the length is positive.
            float duration = VoiceHelper.PlayVoiceAnywhere(leaderName, voiceType, index);
            if (waitDuringPlay && duration > 0)
            {
                d = duration;
            }

            Sequence seq = d.DelayedCallFix(() => CutsceneController.Free("DialogueBase.PlayLeaderVoice"));
            CutsceneController.EasyAddToTweenKeeper(seq);
        }

        /// <summary>
        /// Sets the fade image to the parsed colour at alpha 0, moves it to the top of its siblings
        /// and fades it to targetAlpha. For a transition it is moved to the persistent layer first.
        /// In parallel mode the lock frees at duration minus 0.2 with a floor of 0.1, so 1.0 frees
        /// at 0.8 and 0.25 at 0.1; otherwise it frees when the fade completes.
        /// </summary>
        public void FadeOut(string color, float duration, float targetAlpha, bool isTransition, bool isParallel)
        {
            CutsceneController.Lock("DialogueBase.FadeOut");

            duration /= CutsceneController.TimeScale;

            if (isTransition)
            {
                this.fadeImage.rectTransform.SetParent(CutsceneController.PersistentLayer.transform);
            }
            this.fadeImage.rectTransform.SetAsLastSibling();
            ColorUtility.TryParseHtmlString(color, out var result);
            result.a = 0;
            this.fadeImage.color = result;

            var tweener = this.fadeImage.DOFade(targetAlpha, duration);
            
            if (isParallel)
            {
                float d = Mathf.Max(0.1f, duration - 0.2f);
                Sequence seq = d.DelayedCallFix(() => { CutsceneController.Free("DialogueBase.FadeOut"); });
                CutsceneController.EasyAddToTweenKeeper(seq);
            }
            else
            {
                tweener.OnComplete(() => { CutsceneController.Free("DialogueBase.FadeOut"); });
            }

            // The tween is stored under the image's hash in ActiveTweenPool.
            ActiveTweenPool.Instance.Add(this.fadeImage.GetHashCode(), tweener);
        }

        /// <summary>
        /// Fades out two possible overlays: a "Fade" left under the persistent layer by an earlier
        /// transition, and this dialogue's own fade image. With startBlack both are first set to
        /// the parsed colour at full alpha. In parallel mode the lock frees at once; otherwise it
        /// frees when the fade ends.
        /// </summary>
        public void FadeIn(float duration, bool isParallel, bool startBlack, string color)
        {
            CutsceneController.Lock("DialogueBase.FadeIn");

            duration /= CutsceneController.TimeScale;
            ColorUtility.TryParseHtmlString(color, out var result);

            GameObject transitionalFade = CutsceneController.PersistentLayer.FindChildByName("Fade");
            if (transitionalFade != null)
            {
                Image image = transitionalFade.GetComponent<Image>();
                if (startBlack)
                {
                    image.color = result;
                    image.color = image.color.OverrideAlpha(1f);
                }

                Tweener tweener = image.DOFade(0f, duration);
                // A persistent fade that belongs to another object is destroyed once it is clear;
                // this dialogue's own image is moved back under this dialogue for reuse.
                tweener.OnComplete(() =>
                {
                    if (!this.fadeImage.gameObject.Equals(transitionalFade))
                    {
                        Destroy(transitionalFade);
                    }
                    else
                    {
                        transitionalFade.transform.SetParent(this.transform);
                    }
                });
                ActiveTweenPool.Instance.Add(image.GetHashCode(), tweener);
            }

            if (startBlack)
            {
                this.fadeImage.color = result;
                this.fadeImage.color = this.fadeImage.color.OverrideAlpha(1f);
                this.fadeImage.transform.SetAsLastSibling();
            }

            var fadeTween = this.fadeImage.DOFade(0f, duration);

            if (isParallel)
            {
                // In parallel mode a black start moves the fade image to the persistent layer,
                // where a later FadeIn can find it by the name "Fade".
                if (startBlack)
                {
                    this.fadeImage.transform.SetParent(CutsceneController.PersistentLayer.transform);
                }

                CutsceneController.Free("DialogueBase.FadeIn");
            }
            else
            {
                fadeTween.OnComplete(() => { CutsceneController.Free("DialogueBase.FadeIn"); });
            }

            ActiveTweenPool.Instance.Add(this.fadeImage.GetHashCode(), fadeTween);
        }

        /// <summary>
        /// Adds a centred 640 by 640 bold text child named "CutsceneText" and fades it in from 0
        /// over one second, holding the lock for that second.
        /// </summary>
        public void ShowText(string text)
        {
            float duration = 1.0f;
            Text textInfo = gameObject.AddChild("CutsceneText").AddComponent<Text>();

            textInfo.rectTransform.anchorMax = new Vector2(0.5f, 0.5f);
            textInfo.rectTransform.anchorMin = new Vector2(0.5f, 0.5f);
            textInfo.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 640);
            textInfo.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 640);
            textInfo.rectTransform.localPosition = Vector3.zero;
            textInfo.rectTransform.pivot = Vector2.one / 2f;

            textInfo.font = FontManager.FindFont(FontEnum.BMDOHYEON, Language.English);
            textInfo.fontSize = 36;
            textInfo.fontStyle = FontStyle.Bold;
            textInfo.alignment = TextAnchor.MiddleCenter;
            FontManager.CheckDefaultFont(textInfo).text = text;

            textInfo.DOFade(1.0f, duration).ChangeStartValue(0.0f);

            CutsceneController.Lock("DialogueBase.ShowText");

            var seq = duration.DelayedCallFix(() => { CutsceneController.Free("DialogueBase.ShowText"); });

            CutsceneController.EasyAddToTweenKeeper(seq);
        }

        /// <summary>
        /// Fades the first "CutsceneText" child out over one second, then destroys it and frees the
        /// lock; with no text child it returns without locking.
        /// </summary>
        public void HideText()
        {
            float duration = 1.0f;

            GameObject textChild = gameObject.FindChild("CutsceneText");
            if (textChild == null)
            {
                return;
            }

            textChild.GetComponent<Text>().DOFade(0.0f, duration);

            CutsceneController.Lock("DialogueBase.HideText");

            var seq = duration.DelayedCallFix(() =>
            {
                textChild.DestroySelf();
                CutsceneController.Free("DialogueBase.HideText");
            });

            CutsceneController.EasyAddToTweenKeeper(seq);
        }
        
        /// <summary>
        /// Dispatches the battle log event and holds the lock for a fixed two seconds.
        /// </summary>
        public void PrintBattleLog(string text)
        {
            float duration = 2f;
            new ShowBattleLog(text).Dispatch();

            CutsceneController.Lock("DialogueBase.PrintBattleLog");
            var seq = duration.DelayedCallFix(() => { CutsceneController.Free("DialogueBase.PrintBattleLog"); });
            CutsceneController.EasyAddToTweenKeeper(seq);
        }

        /// <summary>
        /// The speech text is passed as a function to the event. LeaderName is always the local
        /// player's leader, whatever SpeechTarget is. No lock is taken, so the cutscene does not
        /// wait for the bubble.
        /// </summary>
        public void SayLeader(Func<string> speechFunc, SpeechBubbleType speechBubbleType, Leader.SpeechTarget SpeechTarget, float duration)
        {
            DuelSceneMainModule module = GameSystem.FindModule<DuelSceneMainModule>();

            var duel = module.Duel;
            var leaderSpeech = new Leader.LeaderCutsceneSpeech();
            leaderSpeech.SpeechFunc = speechFunc;
            leaderSpeech.Duration = duration;
            leaderSpeech.BubbleType = speechBubbleType;
            leaderSpeech.SpeechTarget = SpeechTarget;
            leaderSpeech.LeaderName = duel.GetLeader(duel.MyPlayerNo).Name;
            leaderSpeech.Dispatch();
        }

        public void HideLeaderSpeechBubble(Leader.SpeechTarget SpeechTarget)
        {
            var event_HideLeaderSpeechBubble = new Leader.HideLeaderCutsceneSpeech();
            event_HideLeaderSpeechBubble.SpeechTarget = SpeechTarget;
            event_HideLeaderSpeechBubble.Dispatch();
        }

        /// <summary>
        /// Dispatches the slot speech event without a lock, so the cutscene goes on while the
        /// bubble shows.
        /// </summary>
        public void SaySlot(string speech, SpeechBubbleType speechBubbleType, SlotEnum slotEnum, float duration)
        {
            var slotSpeech = new Slot.SlotCutsceneSpeech();
            slotSpeech.Speech = speech;
            slotSpeech.Duration = duration;
            slotSpeech.BubbleType = speechBubbleType;
            slotSpeech.SlotEnum = slotEnum;
            slotSpeech.Dispatch();
        }

        /// <summary>
        /// With isHideAll set the handler is told to hide every slot bubble; otherwise only the one
        /// for slotEnum.
        /// </summary>
        public void HideSlotSpeechBubble(SlotEnum slotEnum, bool isHideAll)
        {
            var event_HideSlotSpeechBubble = new Slot.HideSlotCutsceneSpeech();
            event_HideSlotSpeechBubble.SlotEnum = slotEnum;
            event_HideSlotSpeechBubble.IsHideAll = isHideAll;
            event_HideSlotSpeechBubble.Dispatch();
        }

        /// <summary>
        /// The lock lasts until the transition calls back; the callback removes the
        /// WorldmapTransition component and frees the lock.
        /// </summary>
        public void PlayWorldmapTransition(string path)
        {
            GameObject transitionGameObject = new GameObject("WorldmapTransition");
            transitionGameObject.transform.SetParent(this.transform);
            var transition = transitionGameObject.AddComponent<Worldmap.WorldmapTransition>();
            CutsceneController.Lock("DialogueBase.PlayWorldmapTransition");
            transition.Play(path, () =>
            {
                Destroy(transition);
                CutsceneController.Free("DialogueBase.PlayWorldmapTransition");
            });
        }

        public void ShowEventPopup(string eventPopupName)
        {
        }
    }
}
