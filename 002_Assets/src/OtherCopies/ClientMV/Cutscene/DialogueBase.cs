namespace ClientMV.Cutscene
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using UnityEngine;
    using UnityEngine.UI;
    using DG.Tweening;
    using DarkTonic.MasterAudio;

    using Melvezo;
    using IxmeZa;
    using EvtaRel;
    using EvtaRel.Data;
    using EvtaRel.Data.DB;
    using EvtaRel.Duel;
    using ClientMV;
    using ClientMV.CommonTools;
    using ClientMV.Cutscene.Take;
    using ClientMV.Cutscene.Take.Show;
    using ClientMV.CameraPostEffect;
    using static ClientMV.Data.DB;
    using ClientMV.DuelScene;
    using ClientMV.Presentation;
    using ClientMV.Sound;
    using ClientMV.Localization;
    using ClientMV.Lobby;
    using ClientMV.Worldmap;

    public abstract partial class DialogueBase : MonoBehaviour
    {
        /// <summary>
        /// Character slot count. The slot search in ShowBox and the loops in HideBox and HideBoxAll
        /// run over indices 0 to 3, and RemoveBox moves slot 2 into slot 0 and slot 3 into slot 1.
        /// </summary>
        protected static readonly int NUM_CHARACTER_BOXES = 4;
        protected static readonly int NUM_NARRATION_BOXES = 3;

        /// <summary>
        /// Copied from the DialogueSetting passed to SetupDialogue; nothing else in this class
        /// assigns it.
        /// </summary>
        public bool FadeOutWhenSkipped { get; protected set; }

        /// <summary>
        /// Registers this dialogue with GameSystem when the object wakes; OnDestroy undoes it.
        /// </summary>
        void Awake()
        {
            GameSystem.RegisterObject(this);
        }

        /// <summary>
        /// Unregisters only while GameSystem reports that it is initialized. timelineWithCameraRoot
        /// is destroyed here by hand because Initialize parents it to the hierarchy root, not to
        /// this object, so destroying the dialogue alone would leave it behind.
        /// </summary>
        void OnDestroy()
        {
            if (GameSystem.IsInitialized)
            {
                GameSystem.UnregisterObject(this);
            }

            if (timelineWithCameraRoot != null)
            {
                Destroy(timelineWithCameraRoot.gameObject);
            }
            timelineWithCameraRoot = null;
        }
        /// <summary>
        /// Builds the child objects the other commands rely on: the stretched "Background" RawImage
        /// used by ShowDim and HideDim, the "Fade" Image used by FadeOut and FadeIn, and
        /// timelineWithCameraRoot used by the camera-based effect and timeline commands. It also
        /// stretches this object's own RectTransform to fill its parent.
        /// </summary>
        protected void Initialize()
        {
            dimmedBackgroundImage = this.gameObject.AddChild("Background");
            RectTransform rectTransform = dimmedBackgroundImage.GetOrAddComponent<RectTransform>();
            rectTransform.localPosition = Vector3.zero;
            rectTransform.localRotation = Quaternion.identity;
            rectTransform.localScale = Vector3.one;
            rectTransform.anchorMin = Vector2.zero;
            rectTransform.anchorMax = Vector2.one;
            rectTransform.offsetMin = Vector2.zero;
            rectTransform.offsetMax = Vector2.zero;

            // With notch support on, the background is pushed past the parent's edges by the
            // margins times MarginRatio. For example, MarginRight 40, MarginBottom 0, MarginLeft
            // 0, MarginTop 20 and a ratio of 1 give offsetMin (-40, 0) and offsetMax (0, 20).
            if (UI.NotchSupport.Enabled)
            {
                UI.NotchSupport notchSupport = gameObject.transform.GetComponentInParent<UI.NotchSupport>();
                if (notchSupport != null)
                {
                    rectTransform.offsetMin = -new Vector2(notchSupport.MarginRight, notchSupport.MarginBottom) * notchSupport.MarginRatio;
                    rectTransform.offsetMax = new Vector2(notchSupport.MarginLeft, notchSupport.MarginTop) * notchSupport.MarginRatio;
                }
            }

            dimmedBackgroundImage.AddComponent<RawImage>();

            // The grayscale ramp maps the copied background through two parsed colours, with alpha
            // 1 at both ends of the ramp.
            UIEffect uiEffect = dimmedBackgroundImage.AddComponent<UIEffect>();
            uiEffect.BlendMode = BlendMode.Default;
            uiEffect.UseGrayscale = true;
            uiEffect.GrayscaleRamp = new Gradient();
            GradientColorKey[] color = new GradientColorKey[2];
            ColorUtility.TryParseHtmlString("#0c1018", out color[0].color);
            color[0].time = 0.0f;
            ColorUtility.TryParseHtmlString("#2a5b6b", out color[1].color);
            color[1].time = 1.0f;
            GradientAlphaKey[] alpha = new GradientAlphaKey[2];
            alpha[0].alpha = 1.0f;
            alpha[0].time = 0.0f;
            alpha[1].alpha = 1.0f;
            alpha[1].time = 1.0f;
            uiEffect.GrayscaleRamp.SetKeys(color, alpha);

            rectTransform = gameObject.GetOrAddComponent<RectTransform>();
            rectTransform.localPosition = Vector3.zero;
            rectTransform.localRotation = Quaternion.identity;
            rectTransform.localScale = Vector3.one;
            rectTransform.anchorMin = Vector2.zero;
            rectTransform.anchorMax = Vector2.one;
            rectTransform.offsetMin = Vector2.zero;
            rectTransform.offsetMax = Vector2.zero;

            // The fade image starts fully transparent and does not take raycasts, so it never
            // blocks input while it is unused. It is parented after the background, so it is drawn
            // above the background.
            GameObject fadeObject = new GameObject("Fade");
            fadeImage = fadeObject.GetOrAddComponent<Image>();
            fadeImage.color = new Color(0.0f, 0.0f, 0.0f, 0.0f);
            fadeImage.raycastTarget = false;

            fadeImage.rectTransform.SetParent(transform);
            fadeImage.rectTransform.localPosition = Vector3.zero;
            fadeImage.rectTransform.localRotation = Quaternion.identity;
            fadeImage.rectTransform.localScale = Vector3.one;
            fadeImage.rectTransform.anchorMax = new Vector2(1.0f, 1.0f);
            fadeImage.rectTransform.anchorMin = new Vector2(0.0f, 0.0f);
            fadeImage.rectTransform.pivot = new Vector2(0.5f, 0.5f);

            // Parented to transform.root and placed at (2000, 2000), away from this dialogue's own
            // hierarchy. PlayEffectWithCamera and PlayTimelineWithCamera spawn their content under
            // it, and ContinueTimeline searches it first.
            timelineWithCameraRoot = new GameObject();
            timelineWithCameraRoot.name = "RootForTimelineWithCamera";
            timelineWithCameraRoot.transform.SetParent(transform.root);
            timelineWithCameraRoot.transform.position = new Vector3(2000.0f, 2000.0f);
        }

        /// <summary>
        /// Maps each child of the named template group to a CharacterBoxType by parsing the child's
        /// name. The parse throws if a child name is not an enum member, and Dictionary.Add throws
        /// if two children parse to the same type.
        /// </summary>
        protected Dictionary<CharacterBoxType, CharacterBoxTemplateData> LoadTemplates(string templateName)
        {
            Dictionary<CharacterBoxType, CharacterBoxTemplateData> templates = new Dictionary<CharacterBoxType, CharacterBoxTemplateData>();
            GameObject templatesObject = BundleResources.Load<GameObject>("Prefabs/Cutscene/CharacterBox Templates").FindChildByName(templateName);
            for (int i = 0; i < templatesObject.transform.childCount; ++i)
            {
                CharacterBoxTemplate template = templatesObject.transform.GetChild(i).GetComponent<CharacterBoxTemplate>();
                CharacterBoxType type = (CharacterBoxType) Enum.Parse(typeof(CharacterBoxType), template.name);
                templates.Add(type, new CharacterBoxTemplateData(template));
            }
            return templates;
        }

        public void SetupDialogue(DialogueSetting setting)
        {
            FadeOutWhenSkipped = setting.FadeOutWhenSkipped;
        }

        /// <summary>
        /// Shows the background texture currently used by the duel scene, through the grayscale
        /// ramp set up in Initialize. The alpha is reset to 0 before fading to 1, so the fade
        /// always starts from invisible even if a previous dim is still showing. The lock is
        /// released when the fade completes.
        /// </summary>
        public void ShowDim()
        {
            float duration = CutsceneDataRepository.PresentationData.ShowDimDuration;
            duration /= CutsceneController.TimeScale;

            CutsceneController.Lock("DialogueBase.ShowDim");

            RawImage backgroundImage = GameSystem.FindModule<DuelSceneMainModule>().Background.GetComponent<RawImage>();
            RawImage raw = dimmedBackgroundImage.GetComponent<RawImage>();
            raw.texture = backgroundImage.texture;

            Color color = raw.color;
            color.a = 0.0f;
            raw.color = color;
            var tweener = raw.DOFade(1.0f, duration).OnComplete(() =>
            {
                CutsceneController.Free("DialogueBase.ShowDim");
            });
            CutsceneController.EasyAddToTweenKeeper(tweener);
        }

        /// <summary>
        /// Mirror of ShowDim: alpha is forced to 1 and faded to 0 over HideDimDuration divided by
        /// TimeScale. The texture is left in place.
        /// </summary>
        public void HideDim()
        {
            float duration = CutsceneDataRepository.PresentationData.HideDimDuration;
            duration /= CutsceneController.TimeScale;

            CutsceneController.Lock("DialogueBase.HideDim");

            RawImage raw = dimmedBackgroundImage.GetComponent<RawImage>();
            
            Color color = raw.color;
            color.a = 1.0f;
            raw.color = color;
            var tweener = raw.DOFade(0.0f, duration).OnComplete(() =>
            {
                CutsceneController.Free("DialogueBase.HideDim");
            });
            CutsceneController.EasyAddToTweenKeeper(tweener);
        }

        /// <summary>
        /// The prefab is loaded once and cached. A new cut-in is instantiated on every call and
        /// overwrites the cutIn reference, so HideCutIn acts only on the most recent one.
        /// </summary>
        public void ShowCutIn(string imagePath, float scale)
        {
            if (cutInPrefab == null)
            {
                cutInPrefab = BundleResources.Load<CutIn>("Prefabs/Cutscene/Cut In");
            }

            cutIn = Instantiate(cutInPrefab, transform);
            cutIn.Initialize(imagePath, scale);
            cutIn.PlayAppearance();
        }

        public void HideCutIn()
        {
            cutIn.PlayDisappearance();
        }

        /// <summary>
        /// The effect starts after delay, and the lock is released after duration, which is also
        /// measured from the call. Example: an effect lasting 1.5 s with a 0.5 s delay and
        /// waitDuringPlay set frees the lock at 2.0 s; without waitDuringPlay it frees at once
        /// while the effect still starts at 0.5 s. With isTransition the effect is parented to the
        /// persistent layer instead of this dialogue.
        /// </summary>
        public void PlayEffect(string effectPath, bool waitDuringPlay, float delay, bool isTransition)
        {
            CutsceneController.Lock("DialogueBase.PlayEffect");

            float duration = waitDuringPlay ? EffectTool.GetDuration(effectPath) + delay : 0.0f;

            Sequence effectPlayingSequence = IxmeZa.DOVirtualEx.DelayedCallFix(delay, () =>
            {
                EffectTool.PlayOnce(effectPath, isTransition ? CutsceneController.PersistentLayer.transform : transform, true);
            });

            Sequence waitingSequence = IxmeZa.DOVirtualEx.DelayedCallFix(duration, () =>
            {
                CutsceneController.Free("DialogueBase.PlayEffect");
            });

            CutsceneController.EasyAddToTweenKeeper(effectPlayingSequence);
            CutsceneController.EasyAddToTweenKeeper(waitingSequence);
        }

        /// <summary>
        /// Same timing as PlayEffect, but the effect is spawned under timelineWithCameraRoot and
        /// shown through a camera. The effect's first child Camera renders into a new screen
        /// RawImage made by CreateScreen and sized to the root canvas.
        /// </summary>
        public void PlayEffectWithCamera(string effectPath, bool waitDuringPlay, float delay)
        {
            CutsceneController.Lock("DialogueBase.PlayEffectWithCamera");

            float duration = waitDuringPlay ? EffectTool.GetDuration(effectPath) + delay : 0.0f;

            Sequence effectPlayingSequence = IxmeZa.DOVirtualEx.DelayedCallFix(delay, () =>
            {
                GameObject effectPlayer = EffectTool.PlayOnce(effectPath, timelineWithCameraRoot.transform, false);

                // UI effects are zeroed by anchored position and other effects by local position,
                // so both kinds sit at the camera root's origin.
                RectTransform effectTransform = effectPlayer.GetComponent<RectTransform>();
                if (effectTransform != null)
                {
                    effectTransform.anchoredPosition3D = Vector3.zero;
                }
                else
                {
                    effectPlayer.transform.localPosition = Vector3.zero;
                }

                Camera camera = effectPlayer.GetComponentInChildren<Camera>();
                RectTransform screen = CreateScreen();
                RawImage image = screen.GetComponent<RawImage>();
                Canvas rootCanvas = screen.GetComponentInParent<Canvas>().rootCanvas;
                screen.sizeDelta = rootCanvas.GetSize();
                camera.GetOrAddComponent<RenderTargetCamera>().SetTarget(image);
            });

            Sequence waitingSequence = IxmeZa.DOVirtualEx.DelayedCallFix(duration, () =>
            {
                CutsceneController.Free("DialogueBase.PlayEffectWithCamera");
            });

            CutsceneController.EasyAddToTweenKeeper(effectPlayingSequence);
            CutsceneController.EasyAddToTweenKeeper(waitingSequence);
        }

        /// <summary>
        /// Does nothing, and takes no lock, when the speaker has no box. The lock is taken only for
        /// a positive waitingTime and is released at waitingTime + delay from the call. The box is
        /// resolved now, not when the delay ends, so the effect plays in the same box object even
        /// if RemoveBox later moves it to another slot.
        /// </summary>
        public void PlayEffectInBox(string speaker, string effectPath, CharacterBox.EffectParent parent, Vector2 effectPosition, float waitingTime, float delay, bool muteSound, bool isLoop)
        {
            if (!IsBoxExist(speaker))
            {
                return;
            }
            
            if (waitingTime > 0.0f)
            {
                CutsceneController.Lock("DialogueBase.PlayEffectInBox");
                CutsceneController.EasyAddToTweenKeeper(IxmeZa.DOVirtualEx.DelayedCallFix(waitingTime + delay, () =>
                {
                    CutsceneController.Free("DialogueBase.PlayEffectInBox");
                }));
            }

            CharacterBox box = GetBox(speaker);
            CutsceneController.EasyAddToTweenKeeper(IxmeZa.DOVirtualEx.DelayedCallFix(delay, () =>
            {
                box.PlayEffectInsideBox(effectPath, parent, effectPosition, muteSound, isLoop);
            }));
        }

        /// <summary>
        /// Same lock rule as PlayEffectInBox: with waitingTime 2 and delay 0.5 the lock is held for
        /// 2.5 s and the timeline starts at 0.5 s. With waitingTime 0 the timeline still plays, but
        /// nothing waits for it.
        /// </summary>
        public void PlayTimeline(string timelinePath, float waitingTime, float delay)
        {
            if (waitingTime > 0.0f)
            {
                CutsceneController.Lock("DialogueBase.PlayTimeline");
                CutsceneController.EasyAddToTweenKeeper(IxmeZa.DOVirtualEx.DelayedCallFix(waitingTime + delay, () =>
                {
                    CutsceneController.Free("DialogueBase.PlayTimeline");
                }));
            }

            CutsceneController.EasyAddToTweenKeeper(IxmeZa.DOVirtualEx.DelayedCallFix(delay, () =>
            {
                DirectorTool.PlayOnce(timelinePath, transform, null, null, true);
            }));
        }

        /// <summary>
        /// Like PlayTimeline, but the timeline is spawned under timelineWithCameraRoot and its
        /// camera is rendered into a "TimelineScreen" image. When the timeline completes, both the
        /// screen and the timeline object are destroyed.
        /// </summary>
        public void PlayTimelineWithCamera(string timelinePath, float waitingTime, float delay)
        {
            if (waitingTime > 0.0f)
            {
                CutsceneController.Lock("DialogueBase.PlayTimelineWithCamera");
                CutsceneController.EasyAddToTweenKeeper(IxmeZa.DOVirtualEx.DelayedCallFix(waitingTime + delay, () =>
                {
                    CutsceneController.Free("DialogueBase.PlayTimelineWithCamera");
                }));
            }

            CutsceneController.EasyAddToTweenKeeper(IxmeZa.DOVirtualEx.DelayedCallFix(delay, () =>
            {
                PlayableDirectorHelper timeline = DirectorTool.PlayOnce(timelinePath, timelineWithCameraRoot.transform);

                RectTransform timelineTransform = timeline.transform.GetComponent<RectTransform>();
                if (timelineTransform != null)
                {
                    timelineTransform.anchoredPosition3D = Vector3.zero;
                }
                else
                {
                    timeline.transform.localPosition = Vector3.zero;
                }

                Camera camera = timeline.GetComponentInChildren<Camera>();
                RectTransform screen = CreateScreen();
                RawImage image = screen.GetComponent<RawImage>();
                Canvas rootCanvas = screen.GetComponentInParent<Canvas>().rootCanvas;
                screen.sizeDelta = rootCanvas.GetSize();
                camera.GetOrAddComponent<RenderTargetCamera>().SetTarget(image);

                timeline.AddOnComplete(() =>
                {
                    Destroy(image.gameObject);
                    Destroy(timeline.gameObject);
                });
            }));
        }

        /// <summary>
        /// Creates the "TimelineScreen" image that DimTimeline and FocusTimeline look up by name.
        /// Setting it as the last sibling draws it over the dialogue's existing children. It is
        /// anchored and pivoted at the centre, and its callers set its size from the root canvas.
        /// </summary>
        private RectTransform CreateScreen()
        {
            GameObject screenObject = new GameObject("TimelineScreen");
            screenObject.transform.SetParent(transform);
            screenObject.transform.SetAsLastSibling();

            RectTransform screenRect = screenObject.AddComponent<RectTransform>();
            screenRect.localPosition = Vector3.zero;
            screenRect.localScale = Vector3.one;
            screenRect.localRotation = Quaternion.identity;
            screenRect.anchorMin = new Vector2(0.5f, 0.5f);
            screenRect.anchorMax = new Vector2(0.5f, 0.5f);
            screenRect.pivot = new Vector2(0.5f, 0.5f);

            RawImage rawImage = screenObject.AddComponent<RawImage>();
            rawImage.material = BundleResources.Load<Material>("Materials/UI_AlphaOne");

            return screenRect;
        }

        /// <summary>
        /// Tints the timeline screen to 0.38 grey over 0.4 s, or does nothing if no screen is
        /// present. The tween is not registered with the tween keeper and takes no lock.
        /// </summary>
        public void DimTimeline()
        {
            Transform screen = transform.FindChildByName("TimelineScreen");
            if(screen == null)
            {
                return;
            }

            screen.GetComponent<RawImage>().DOColor(new Color(0.38f, 0.38f, 0.38f), 0.4f);
        }

        /// <summary>
        /// Undoes DimTimeline by tinting the screen back to white over the same 0.4 s.
        /// </summary>
        public void FocusTimeline()
        {
            Transform screen = transform.FindChildByName("TimelineScreen");
            if (screen == null)
            {
                return;
            }

            screen.GetComponent<RawImage>().DOColor(new Color(1.0f, 1.0f, 1.0f), 0.4f);
        }

        /// <summary>
        /// Looks first for a director under the camera root, then under this dialogue. It resumes
        /// playback only when that director is paused; a running or missing director is left alone.
        /// </summary>
        public void ContinueTimeline()
        {
            PlayableDirectorHelper director = timelineWithCameraRoot.GetComponentInChildren<PlayableDirectorHelper>();
            if (director == null)
            {
                director = transform.GetComponentInChildren<PlayableDirectorHelper>();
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
        /// Each call adds a new full-screen coloured Image. SetParent places it after the existing
        /// children, so it covers what was drawn before it, and earlier colour backgrounds stay in
        /// place underneath.
        /// </summary>
        public void ChangeColorBackground(Color color)
        {
            Image background = new GameObject("ColorBackground").AddComponent<Image>();
            background.color = color;
            background.raycastTarget = false;

            background.rectTransform.SetParent(transform);
            background.rectTransform.localPosition = Vector3.zero;
            background.rectTransform.localRotation = Quaternion.identity;
            background.rectTransform.localScale = Vector3.one;
            background.rectTransform.anchorMax = new Vector2(1.0f, 1.0f);
            background.rectTransform.anchorMin = new Vector2(0.0f, 0.0f);
            background.rectTransform.pivot = new Vector2(0.5f, 0.5f);
        }

        /// <summary>
        /// The key names the bubble for CloseSpeechBubble and SkipTextAnimation. When a battlefield
        /// module exists, the keys "MyLeader" and "OpponentLeader" are shown with the leader's name
        /// instead of the key. Reusing a key replaces the stored bubble without closing the earlier
        /// one.
        /// </summary>
        protected void OpenSpeechBubble(string key, Vector3 position, string text, GameObject target)
        {
            string name = key;
            BattlefieldModule battlefieldModule = GameSystem.FindModule<BattlefieldModule>();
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
                    name = leader.Name;
                }
            }
            
            if (speechBubblePrefab == null)
            {
                speechBubblePrefab = BundleResources.Load<SpeechBubble>("Prefabs/Cutscene/SpeechBubble");
            }

            SpeechBubble speechBubble = Instantiate(speechBubblePrefab, transform);
            speechBubble.transform.localPosition = position;
            speechBubble.Initialize(SpeechBubbleType.Auto, name, text, target, 0.02f);
            speechBubble.PlayAppearance();
            bubbles[key] = speechBubble;
        }

        /// <summary>
        /// Plays the disappearance and keeps the key with a null value. A key that was never opened
        /// makes the indexer throw KeyNotFoundException.
        /// </summary>
        public void CloseSpeechBubble(string key)
        {
            bubbles[key].PlayDisappearance();
            bubbles[key] = null;
        }

        /// <summary>
        /// The lookup uses the same keys as OpenSpeechBubble. After CloseSpeechBubble the stored
        /// value is null.
        /// </summary>
        public void SkipTextAnimation(string name)
        {
            bubbles[name].SkipTextAnimation();
        }

        /// <summary>
        /// The safe lookup used by the background, grayscale and custom-option commands. It fails
        /// both when the key is not mapped and when the mapped index is outside the characterBoxes
        /// array.
        /// </summary>
        protected bool TryGetBox(string key, out CharacterBox characterBox)
        {
            int characterBoxIndex;
            if (boxIndexMap.TryGetValue(key, out characterBoxIndex))
            {
                if (characterBoxIndex >= 0 && characterBoxIndex < characterBoxes.Length)
                {
                    characterBox = characterBoxes[characterBoxIndex];
                    return true;
                }
            }

            characterBox = null;
            return false;
        }
        /// <summary>
        /// Unchecked lookup: a missing key throws KeyNotFoundException. Callers such as
        /// PlayEffectInBox check IsBoxExist first.
        /// </summary>
        protected CharacterBox GetBox(string key)
        {
            int characterBoxIndex = boxIndexMap[key];
            return characterBoxes[characterBoxIndex];
        }

        protected CharacterBox GetBox(int index)
        {
            return characterBoxes[index];
        }

        /// <summary>
        /// Checks only the key map. It does not check whether the slot still holds a box.
        /// </summary>
        protected bool IsBoxExist(string key)
        {
            return boxIndexMap.ContainsKey(key);
        }

        /// <summary>
        /// Enum.Parse is case-sensitive, so a location string that is not an exact member name is
        /// logged as an error and ignored. Each location holds at most one box; a second request
        /// for a location that is in use is logged as a warning and ignored until HideAllNarrations
        /// runs.
        /// </summary>
        public void ShowNarration(string locationString, string text, string color = "yellow")
        {
            NarrationLocation location;
            try
            {
                location = (NarrationLocation) Enum.Parse(typeof(NarrationLocation), locationString);
            }
            catch
            {
                Debug.LogError($"ShowNarration - {locationString}을 NarrationLocation으로 변환할 수 없습니다.");
                return;
            }

            if (narrationBoxes.ContainsKey(location))
            {
                Debug.LogWarning($"ShowNarration - {locationString}위치에는 이미 나레이션 박스가 있습니다.");
                return;
            }

            if (narrationBoxPrefab == null)
            {
                narrationBoxPrefab = BundleResources.Load<NarrationBox>("Prefabs/Cutscene/NarrationBox");
            }

            NarrationBox box = Instantiate(narrationBoxPrefab, transform);
            box.Initialize(location, text, color);
            narrationBoxes.Add(location, box);
            box.PlayAppearance();
        }

        /// <summary>
        /// Starts the disappearance of every narration box, then swaps in an empty dictionary so
        /// that every location can be used again at once.
        /// </summary>
        public void HideAllNarrations()
        {
            foreach (KeyValuePair<NarrationLocation, NarrationBox> pair in narrationBoxes)
            {
                pair.Value.PlayDisappearance();
            }

            narrationBoxes = new Dictionary<NarrationLocation, NarrationBox>();
        }

        /// <summary>
        /// Boxes listed in forcedIndices go into their given slots. Every other character takes the
        /// lowest empty slot, searched again for each character, so those placements depend on the
        /// dictionary's order. Example: slots 0 and 1 are filled and characters A and B are shown
        /// with no forced indices; A gets slot 2 and B gets slot 3.
        /// </summary>
        public void ShowBox(Dictionary<string, string> characters, Dictionary<string, int> forcedIndices)
        {
            // Taken before any new box is placed, so only boxes that were already on screen play
            // the re-layout transformation below.
            int[] beforeIndices = boxIndexMap.Values.ToArray();

            if (characterBoxPrefab == null)
            {
                characterBoxPrefab = BundleResources.Load<CharacterBox>("Prefabs/Cutscene/CharacterBox");
            }

            List<int> newBoxIndices = new List<int>();

            foreach (KeyValuePair<string, int> pair in forcedIndices)
            {
                CharacterBox box = Instantiate(characterBoxPrefab, transform);
                box.CharacterBoxIndex = pair.Value;

                characterBoxes[pair.Value] = box;
                boxIndexMap[pair.Key] = pair.Value;
                newBoxIndices.Add(pair.Value);
            }

            foreach (KeyValuePair<string, string> pair in characters)
            {
                if (forcedIndices.ContainsKey(pair.Key) == false)
                {
                    int idealIndex = -1;
                    for (int index = 0; index < NUM_CHARACTER_BOXES; ++index)
                    {
                        if (characterBoxes[index] == null)
                        {
                            idealIndex = index;
                            break;
                        }
                    }

                    CharacterBox box = Instantiate(characterBoxPrefab, transform);
                    box.CharacterBoxIndex = idealIndex;

                    characterBoxes[idealIndex] = box;
                    boxIndexMap[pair.Key] = idealIndex;
                    newBoxIndices.Add(idealIndex);
                }
            }

            // Existing boxes reshape to the template for their slot, since adding boxes can change
            // the layout of the boxes already shown.
            foreach (int beforeIndex in beforeIndices)
            {
                CharacterBoxTemplateData template = GetBoxTemplate(beforeIndex);
                characterBoxes[beforeIndex].PlayTransformationAs(template);
            }

            // A key found in the card data repository initializes the box from that card; any
            // other key is used as a name, with the value passed along. The template's background
            // type is overwritten with the current default before each box is set up.
            foreach (KeyValuePair<string, string> pair in characters)
            {
                int boxIndex = boxIndexMap[pair.Key];
                CharacterBox box = characterBoxes[boxIndex];
                CharacterBoxTemplateData template = GetBoxTemplate(boxIndex);

                template.BackgroundType = defaultCharacterBoxBackgroundType;
                if (CardDataRepository.Contains(pair.Key))
                {
                    box.Initialize(CardDataRepository.GetCardData(pair.Key), template);
                }
                else
                {
                    box.Initialize(pair.Key, pair.Value, template);
                }
            }

            // New boxes wait for the existing boxes to finish transforming. When no box was
            // showing before, the wait is 0 and new boxes appear at once.
            float duration = beforeIndices.Length > 0 ? CutsceneDataRepository.PresentationData.CharacterBoxTransformDuration : 0;
            duration /= CutsceneController.TimeScale;

            CutsceneController.Lock("DialogueBase.ShowBox");
            CutsceneController.EasyAddToTweenKeeper(IxmeZa.DOVirtualEx.DelayedCallFix(duration, () =>
            {
                foreach (int newBoxIndex in newBoxIndices)
                {
                    characterBoxes[newBoxIndex].PlayAppearance();
                }

                CutsceneController.Free("DialogueBase.ShowBox");
            }));
        }

        /// <summary>
        /// A "*" anywhere in the list hides every box instead. Otherwise each key is unmapped and
        /// its slot is cleared, and a box in slot 2 or 3 moves up into slot 0 or 1 when the slot
        /// above it empties. The move re-keys boxIndexMap by the moved box's Name, so that name
        /// must match the key it was shown under. Keys are handled in list order, so a key whose
        /// box has just moved is found at its new slot.
        /// </summary>
        private void RemoveBox(List<string> characters)
        {
            if (characters.Contains("*"))
            {
                HideBoxAll();
                return;
            }

            foreach (string key in characters)
            {
                int boxIndex = boxIndexMap[key];

                boxIndexMap.Remove(key);
                characterBoxes[boxIndex].PlayDisappearance();
                characterBoxes[boxIndex] = null;

                if (boxIndex == 0 && characterBoxes[2] != null) // 없앤 위치가 1번 자리
                {
                    characterBoxes[0] = characterBoxes[2];
                    characterBoxes[2] = null;
                    boxIndexMap[characterBoxes[0].Name] = 0;
                }

                if (boxIndex == 1 && characterBoxes[3] != null) // 없앤 위치가 2번 자리
                {
                    characterBoxes[1] = characterBoxes[3];
                    characterBoxes[3] = null;
                    boxIndexMap[characterBoxes[1].Name] = 1;
                }
            }
        }

        /// <summary>
        /// After the disappear duration, the remaining boxes, including any that RemoveBox moved,
        /// reshape to the template for their current slot.
        /// </summary>
        public void HideBox(List<string> characters)
        {
            RemoveBox(characters);
            CutsceneController.Lock("DialogueBase.HideBox");

            CutsceneController.EasyAddToTweenKeeper(IxmeZa.DOVirtualEx.DelayedCallFix(CutsceneDataRepository.PresentationData.CharacterBoxDisappearDuration / CutsceneController.TimeScale, () =>
            {
                for (int i = 0; i < NUM_CHARACTER_BOXES; ++i)
                {
                    if (characterBoxes[i] != null)
                    {
                        CharacterBoxTemplateData template = GetBoxTemplate(i);
                        characterBoxes[i].PlayTransformationAs(template);
                    }
                }

                CutsceneController.Free("DialogueBase.HideBox");
            }));
        }

        /// <summary>
        /// Starts ShowBox with no forced indices once the hidden boxes have had
        /// CharacterBoxDisappearDuration divided by TimeScale to disappear. ShowBox then takes its
        /// own lock, and the HideAndShowBox lock is freed right after that call.
        /// </summary>
        public void HideAndShowBox(List<string> charactersToHide, Dictionary<string, string> charactersToShow)
        {
            RemoveBox(charactersToHide);

            float duration = CutsceneDataRepository.PresentationData.CharacterBoxDisappearDuration / CutsceneController.TimeScale;

            CutsceneController.Lock("DialogueBase.HideAndShowBox");
            IxmeZa.DOVirtualEx.DelayedCallFix(duration, () =>
            {
                ShowBox(charactersToShow, new Dictionary<string, int>());
                
                CutsceneController.Free("DialogueBase.HideAndShowBox");
            });
        }

        /// <summary>
        /// Clears the key map and every slot and plays each box's disappearance. It takes no lock
        /// and does not wait.
        /// </summary>
        public void HideBoxAll()
        {
            boxIndexMap.Clear();

            for (int i = 0; i < NUM_CHARACTER_BOXES; ++i)
            {
                if (characterBoxes[i] != null)
                {
                    characterBoxes[i].PlayDisappearance();
                    characterBoxes[i] = null;
                }
            }
        }

        /// <summary>
        /// Every key must already be mapped, or the lookup throws KeyNotFoundException. Only the
        /// key of each pair is used to find the box; the value is the image path.
        /// </summary>
        public void ChangeBoxImage(Dictionary<string, string> characters)
        {
            foreach (KeyValuePair<string, string> pair in characters)
            {
                string name = pair.Key;
                string imagePath = pair.Value;
                characterBoxes[boxIndexMap[name]].ChangeImage(imagePath);
            }
        }

        /// <summary>
        /// Keys without a box are skipped silently, here and in the other background-changing
        /// commands.
        /// </summary>
        public void ChangeBoxBackgroundToBattlefieldBackground(string key)
        {
            CharacterBox characterBox;
            if (TryGetBox(key, out characterBox) == false)
            {
                return;
            }
            
            characterBox.ChangeToBattlefieldBackground();
        }
        
        /// <summary>
        /// Only the dictionary keys are used; the values are ignored.
        /// </summary>
        public void ChangeBoxBackgroundToBattlefieldBackground(Dictionary<string, string> characters)
        {
            foreach (KeyValuePair<string, string> pair in characters)
            {
                string key = pair.Key;
                ChangeBoxBackgroundToBattlefieldBackground(key);
            }
        }
        
        /// <summary>
        /// Also returns without changes when the sprite at imagePath does not load.
        /// </summary>
        public void ChangeBoxBackgroundToImageBackground(string key, string imagePath)
        {
            CharacterBox characterBox;
            if (TryGetBox(key, out characterBox) == false)
            {
                return;
            }

            Sprite sprite = BundleResources.Load<Sprite>(imagePath);
            if (sprite == null)
            {
                return;
            }

            characterBox.ChangeToImageBackground(sprite);
        }

        /// <summary>
        /// Applies the same image path to the box of each key.
        /// </summary>
        public void ChangeBoxBackgroundToImageBackground(Dictionary<string, string> characters, string imagePath)
        {
            foreach (KeyValuePair<string, string> pair in characters)
            {
                string key = pair.Key;
                ChangeBoxBackgroundToImageBackground(key, imagePath);
            }
        }

        public void ChangeBoxBackgroundToColorBackground(string key, Color color)
        {
            CharacterBox characterBox;
            if (TryGetBox(key, out characterBox) == false)
            {
                return;
            }

            characterBox.ChangeToColorBackground(color);
        }
        
        /// <summary>
        /// Applies the same colour to the box of each key.
        /// </summary>
        public void ChangeBoxBackgroundToColorBackground(Dictionary<string, string> characters, Color color)
        {
            foreach (KeyValuePair<string, string> pair in characters)
            {
                string key = pair.Key;
                ChangeBoxBackgroundToColorBackground(key, color);
            }
        }
        
        /// <summary>
        /// Read by ShowBox when it sets up a box, so it affects only boxes shown after this call.
        /// </summary>
        public void ChangeDefaultBoxBackgroundType(CharacterBoxBackgroundType backgroundType)
        {
            defaultCharacterBoxBackgroundType = backgroundType;
        }

        /// <summary>
        /// Keeps each box in its slot but swaps in the card data of the actual character, and moves
        /// the map entry from the framed key to the actual key. The framed key must be mapped, or
        /// the first lookup throws. If the actual key is already mapped, it keeps its old slot, and
        /// the framed key is still removed.
        /// </summary>
        public void ChangeBoxCharacter(Dictionary<string, string> characters, string EffectName)
        {
            foreach (KeyValuePair<string, string> pair in characters)
            {
                string framedCharacter = pair.Key;
                string actualCharacter = pair.Value;
                int boxIndex = boxIndexMap[framedCharacter];
                characterBoxes[boxIndex].ChangeCharacter(CardDataRepository.GetCardData(actualCharacter));

                if (boxIndexMap.ContainsKey(framedCharacter))
                {
                    boxIndexMap.Remove(framedCharacter);
                }
                if (!boxIndexMap.ContainsKey(actualCharacter))
                {
                    boxIndexMap.Add(actualCharacter, boxIndex);
                }
            }
            // The optional effect is placed at this dialogue's origin with identity rotation and
            // unit scale, and plays once after all boxes have been changed.
            if (EffectName.IsNullOrEmpty() == false)
            {
                EffectTool.PlayOnce(EffectName, transform, true, (effect) =>
                {
                    effect.transform.localPosition = Vector3.zero;
                    effect.transform.localRotation = Quaternion.identity;
                    effect.transform.localScale = Vector3.one;
                });
            }
        }

        /// <summary>
        /// Applies the same on or off value to the box of each key that has one; only the keys are
        /// used.
        /// </summary>
        public void ControlBoxGrayScale(Dictionary<string, string> characters, bool isOn)
        {
            foreach (var pair in characters)
            {
                string key = pair.Key;
                CharacterBox characterBox;
                if (TryGetBox(key, out characterBox) == true)
                {
                    characterBox.ControlGrayScale(isOn);
                }
            }
        }
        
        /// <summary>
        /// A null dictionary, null options and keys without a box are skipped. The grayscale branch
        /// can only turn grayscale on; a false UseGrayScale leaves the box as it is.
        /// </summary>
        public void ApplyCustomBoxOptions(Dictionary<string, CustomOption> characters)
        {
            if (characters == null)
            {
                return;
            }

            foreach (KeyValuePair<string, CustomOption> pair in characters)
            {
                if (pair.Value == null)
                {
                    continue;
                }
                
                string key = pair.Key;
                CustomOption customOption = pair.Value;
                CharacterBox characterBox;
                if (TryGetBox(key, out characterBox) == true) 
                {
                    if (customOption.UseFx && customOption.SelectedFxIndices != null)
                    {
                        characterBox.SetCardFx(key, customOption.SelectedFxIndices);
                    }
                    
                    if (customOption.UseGrayScale)
                    {
                        characterBox.ControlGrayScale(customOption.UseGrayScale);
                    }
                }
            }
        }

        /// <summary>
        /// The lock is freed by the completion callback passed to the background's ControlOverlay.
        /// The tween that ControlOverlay returns is registered with the tween keeper.
        /// </summary>
        public void ControlBackgroundOverlay(float endAlpha, float duration, bool isCustomStart, float startAlpha)
        {
            CutsceneController.Lock("DialogueBase.ControlBackgroundOverlay");
            CutsceneController.EasyAddToTweenKeeper(GameSystem.FindModule<DuelSceneMainModule>().Background.ControlOverlay(endAlpha, duration, isCustomStart, startAlpha, () =>
            {
                CutsceneController.Free("DialogueBase.ControlBackgroundOverlay");
            }));
        }

        /// <summary>
        /// When waiting, the lock is held for the longest clip among the group's variations plus
        /// delay. The sound itself starts at delay + 0.1 s. Example: clips of 1.2 s and 2.0 s with
        /// a 0.5 s delay start the sound at 0.6 s and free the lock at 2.5 s.
        /// </summary>
        public void PlaySoundEffect(string soundName, bool waitDuringPlay, float delay)
        {
            CutsceneController.Lock("DialogueBase.PlaySoundEffect");
            
            float duration = 0.0f;

            if (waitDuringPlay == true)
            {
                float maxLength = 0.0f;
                var audios = MasterAudio.GetAllVariationsOfGroup(soundName, true);

                foreach (var each in audios)
                {
                    float length = each.Source.clip.length;
                    maxLength = maxLength > length ? maxLength : length;
                }
                duration = maxLength + delay;
            }

            var effectPlayingSequence = IxmeZa.DOVirtualEx.DelayedCallFix(delay + 0.1f, () =>
            {
                SoundModule.PlaySoundGroup(soundName);
            });

            var waitingSequence = IxmeZa.DOVirtualEx.DelayedCallFix(duration, () =>
            {
                CutsceneController.Free("DialogueBase.PlaySoundEffect");
            });

            CutsceneController.EasyAddToTweenKeeper(effectPlayingSequence);
            CutsceneController.EasyAddToTweenKeeper(waitingSequence);
        }

        /// <summary>
        /// The voice starts at once. The lock is held for the returned length only when waiting is
        /// requested and the length is positive; otherwise it is freed after a zero delay.
        /// </summary>
        public void PlayLeaderVoice(string leaderName, IxmeZa.VoiceHelper.VoiceType voiceType, int index, bool waitDuringPlay)
        {
            CutsceneController.Lock("DialogueBase.PlayLeaderVoice");
            
            float duration = 0.0f;
            float length = IxmeZa.VoiceHelper.PlayVoiceAnywhere(leaderName, voiceType, index);

            if (waitDuringPlay == true && length > 0.0f)
            {
                duration = length;
            }

            CutsceneController.EasyAddToTweenKeeper(IxmeZa.DOVirtualEx.DelayedCallFix(duration, () =>
            {
                CutsceneController.Free("DialogueBase.PlayLeaderVoice");
            }));
        }

        /// <summary>
        /// The fade colour comes from an HTML colour string with its alpha forced to 0, then fades
        /// up to targetAlpha. With isTransition the image moves to the persistent layer, where
        /// FadeIn later finds it by the name "Fade".
        /// </summary>
        public void FadeOut(string color, float duration, float targetAlpha, bool isTransition, bool isParallel)
        {
            CutsceneController.Lock("DialogueBase.FadeOut");

            duration /= CutsceneController.TimeScale;

            if (isTransition)
            {
                fadeImage.rectTransform.SetParent(CutsceneController.PersistentLayer.transform);
            }
            fadeImage.rectTransform.SetAsLastSibling();

            Color imageColor;
            ColorUtility.TryParseHtmlString(color, out imageColor);
            imageColor.a = 0;
            fadeImage.color = imageColor;

            var tweener = fadeImage.DOFade(targetAlpha, duration);
            // In parallel mode the lock is freed 0.2 s before the fade ends, but never before 0.1
            // s. Example: duration 1.0 at TimeScale 2 becomes 0.5, so the lock is freed at 0.3 s.
            if (isParallel)
            {
                CutsceneController.EasyAddToTweenKeeper(IxmeZa.DOVirtualEx.DelayedCallFix(Mathf.Max(0.1f, duration - 0.2f), () =>
                {
                    CutsceneController.Free("DialogueBase.FadeOut");
                }));
            }
            else
            {
                tweener.OnComplete(() =>
                {
                    CutsceneController.Free("DialogueBase.FadeOut");
                });
            }

            // The tween is added to ActiveTweenPool under the image's hash code; FadeIn adds its
            // own tween under the same key.
            ActiveTweenPool.Instance.Add(fadeImage.GetHashCode(), tweener);
        }

        /// <summary>
        /// First fades out any "Fade" left on the persistent layer by a transition FadeOut. When
        /// that tween completes, the leftover is destroyed if it belongs to another dialogue, or
        /// returned under this dialogue if it is this dialogue's own fade image. Then this
        /// dialogue's own fade image fades to transparent.
        /// </summary>
        public void FadeIn(float duration, bool isParallel, bool startBlack, string color)
        {
            CutsceneController.Lock("DialogueBase.FadeIn");

            duration /= CutsceneController.TimeScale;

            Color imageColor;
            ColorUtility.TryParseHtmlString(color, out imageColor);
            GameObject transitionalFade = CutsceneController.PersistentLayer.FindChildByName("Fade");

            if(transitionalFade != null)
            {
                Image transitionalFadeImage = transitionalFade.GetComponent<Image>();

                // startBlack snaps the image to the parsed colour at full alpha before fading, so
                // the fade always starts from a fully opaque screen.
                if (startBlack)
                {
                    transitionalFadeImage.color = imageColor;
                    transitionalFadeImage.color = transitionalFadeImage.color.OverrideAlpha(1.0f);
                }

                var transitionalTweener = transitionalFadeImage.DOFade(0.0f, duration).OnComplete(() =>
                {
                    if (fadeImage.gameObject.Equals(transitionalFade) == false)
                    {
                        Destroy(transitionalFade);
                    }
                    else
                    {
                        transitionalFade.transform.SetParent(transform);
                    }
                });
                ActiveTweenPool.Instance.Add(transitionalFadeImage.GetHashCode(), transitionalTweener);
            }

            if (startBlack)
            {
                fadeImage.color = imageColor;
                fadeImage.color = fadeImage.color.OverrideAlpha(1.0f);
                fadeImage.transform.SetAsLastSibling();
            }

            var tweener = fadeImage.DOFade(0.0f, duration);
            // Parallel mode frees the lock at once while the fade runs. With startBlack the fade
            // image is also moved to the persistent layer.
            if (isParallel)
            {
                if (startBlack)
                {
                    fadeImage.transform.SetParent(CutsceneController.PersistentLayer.transform);
                }
                CutsceneController.Free("DialogueBase.FadeIn");
            }
            else
            {
                tweener.OnComplete(() =>
                {
                    CutsceneController.Free("DialogueBase.FadeIn");
                });
            }

            ActiveTweenPool.Instance.Add(fadeImage.GetHashCode(), tweener);
        }

        /// <summary>
        /// Adds a centred 640 by 640 "CutsceneText" label in bold 36-point type that fades in from
        /// alpha 0 over 1 s. The lock is held for the same second. Each call adds another label.
        /// </summary>
        public void ShowText(string text)
        {
            float duration = 1.0f;

            Text textForCutscene = gameObject.AddChild("CutsceneText").AddComponent<Text>();

            textForCutscene.rectTransform.anchorMax = new Vector2(0.5f, 0.5f);
            textForCutscene.rectTransform.anchorMin = new Vector2(0.5f, 0.5f);
            textForCutscene.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 640);
            textForCutscene.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 640);
            textForCutscene.rectTransform.localPosition = Vector3.zero;
            textForCutscene.rectTransform.pivot = Vector2.one / 2.0f;

            textForCutscene.font = FontManager.FindFont(FontEnum.BMDOHYEON, Language.English);
            textForCutscene.fontSize = 36;
            textForCutscene.fontStyle = FontStyle.Bold;
            textForCutscene.alignment = TextAnchor.MiddleCenter;
            FontManager.CheckDefaultFont(textForCutscene).text = text;

            textForCutscene.DOFade(1.0f, duration).ChangeStartValue(0.0f);

            CutsceneController.Lock("DialogueBase.ShowText");
            CutsceneController.EasyAddToTweenKeeper(IxmeZa.DOVirtualEx.DelayedCallFix(duration, () =>
            {
                CutsceneController.Free("DialogueBase.ShowText");
            }));
        }

        /// <summary>
        /// Fades the label found by the name "CutsceneText" over 1 s, then destroys it and frees
        /// the lock. Without a label it returns at once and takes no lock.
        /// </summary>
        public void HideText()
        {
            float duration = 1.0f;

            GameObject textChild = gameObject.FindChild("CutsceneText");

            if (textChild == null)
            {
                return;
            }

            Text text = textChild.GetComponent<Text>();

            text.DOFade(0.0f, duration);

            CutsceneController.Lock("DialogueBase.HideText");
            CutsceneController.EasyAddToTweenKeeper(IxmeZa.DOVirtualEx.DelayedCallFix(duration, () =>
            {
                textChild.DestroySelf();
                CutsceneController.Free("DialogueBase.HideText");
            }));
        }

        /// <summary>
        /// Dispatches the battle log event and holds the lock for a fixed 2 s, whatever the length
        /// of the text.
        /// </summary>
        public void PrintBattleLog(string text)
        {
            float duration = 2.0f;

            new ShowBattleLog(text).Dispatch();

            CutsceneController.Lock("DialogueBase.PrintBattleLog");
            CutsceneController.EasyAddToTweenKeeper(IxmeZa.DOVirtualEx.DelayedCallFix(duration, () =>
            {
                CutsceneController.Free("DialogueBase.PrintBattleLog");
            }));
        }

        /// <summary>
        /// The speech text is passed as a function rather than a string. LeaderName is always this
        /// player's own leader, found by MyPlayerNo, whatever SpeechTarget says. No lock is taken.
        /// </summary>
        public void SayLeader(Func<string> speechFunc, SpeechBubbleType speechBubbleType, Leader.SpeechTarget SpeechTarget, float duration)
        {
            EvtaRel.Duel.Duel duel = GameSystem.FindModule<DuelSceneMainModule>().Duel;
            new Leader.LeaderCutsceneSpeech
            {
                SpeechFunc = speechFunc,
                Duration = duration,
                BubbleType = speechBubbleType,
                SpeechTarget = SpeechTarget,
                LeaderName = duel.GetLeader(duel.MyPlayerNo).Name
            }.Dispatch();
        }

        /// <summary>
        /// Dispatches the hide event for the given target and takes no lock.
        /// </summary>
        public void HideLeaderSpeechBubble(Leader.SpeechTarget SpeechTarget)
        {
            new Leader.HideLeaderCutsceneSpeech
            {
                SpeechTarget = SpeechTarget
            }.Dispatch();
        }

        /// <summary>
        /// Dispatches the slot speech event and takes no lock, so the cutscene does not wait for
        /// the bubble to finish.
        /// </summary>
        public void SaySlot(string speech, SpeechBubbleType speechBubbleType, SlotEnum slotEnum, float duration)
        {
            new Slot.SlotCutsceneSpeech
            {
                Speech = speech,
                Duration = duration,
                BubbleType = speechBubbleType,
                SlotEnum = slotEnum
            }.Dispatch();
        }

        /// <summary>
        /// Dispatches the hide event for the given slot, or for all slots when isHideAll is set.
        /// </summary>
        public void HideSlotSpeechBubble(SlotEnum slotEnum, bool isHideAll)
        {
            new Slot.HideSlotCutsceneSpeech
            {
                SlotEnum = slotEnum,
                IsHideAll = isHideAll
            }.Dispatch();
        }

        /// <summary>
        /// The lock is held until the transition's completion callback runs. That callback destroys
        /// the WorldmapTransition component and then frees the lock.
        /// </summary>
        public void PlayWorldmapTransition(string path)
        {
            GameObject worldmapTransitionObj = new GameObject("WorldmapTransition");
            worldmapTransitionObj.transform.SetParent(transform);
            WorldmapTransition worldmapTransition = worldmapTransitionObj.AddComponent<WorldmapTransition>();
            CutsceneController.Lock("DialogueBase.PlayWorldmapTransition");
            worldmapTransition.Play(path, () =>
            {
                Destroy(worldmapTransition);
                CutsceneController.Free("DialogueBase.PlayWorldmapTransition");
            });
        }

        public void ShowEventPopup(string eventPopupName)
        {
        }
    }
}
