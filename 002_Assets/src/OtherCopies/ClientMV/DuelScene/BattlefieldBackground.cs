/*
 * Builds and animates the duel battlefield backdrop from a list of named texture entries, and
 * applies each entry's mask, color grading, ambience and side-glow colors. Start calls Initialize,
 * which sizes two reference images to the canvas width and shows entry 0. Later changes come
 * through ChangeBackground by name, or through a graphics-setting broadcast that rebuilds the
 * current entry with motion on or off. ChangeBackgroundInternal records the entry and either hands
 * off to a legacy layered path or clears the layer container and rebuilds child images as static,
 * looping-scale or staggered zoom-and-fade layers. Every tween is stored in a shared pool keyed by
 * a transform hash, so the next rebuild can find and kill it before destroying the children.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Melvezo;
using IxmeZa;
using ClientMV.Sound;
using ClientMV.UI;
using DarkTonic.MasterAudio;
using Sirenix.OdinInspector;
using DG.Tweening;

namespace ClientMV.DuelScene
{
    public partial class BattlefieldBackground : MonoBehaviour
    {
        /// <summary>
        /// One layer of a background entry. The non-legacy paths read only TexturePath. The legacy
        /// layered path also uses TargetScale as the scale its front layer tweens to and the scale
        /// of its back copy.
        /// </summary>
        [Serializable]
        public class BackgroundElement
        {
            [LabelText("Texture Path (Sprite)"), OnValueChanged("OnChangeBackground")]
        [OnInspectorGUI("OnInspectSpritePath")]
        [InspectImagePath(typeof(Sprite), 256)]
        public string TexturePath;

            [LabelText("Target Scale")]
            public float TargetScale;
            
            public BackgroundElement()
            {
                // A scale of approximately 1 makes the legacy path show the layer fully opaque,
                // with no tween.
                TargetScale = 1f;
            }
            
            /// <summary>
            /// Inspector draw callback; OnInspectImagePath hands the path back unchanged.
            /// </summary>
            static string OnInspectSpritePath(string value, GUIContent label) { return OnInspectImagePath<Sprite>(value, label); }
        }
        
        /// <summary>
        /// One selectable backdrop. ChangeBackground looks it up by name, and
        /// ChangeBackgroundInternal turns it into images, tweens, mask, color grading, sound and
        /// glow colors.
        /// </summary>
        [Serializable]
        public class TextureData
        {
            /// <summary>
            /// Compared with == in ChangeBackground, so the match is exact and case-sensitive.
            /// </summary>
            public string name;

            // General
            [LabelText("Texture Path (Sprite)(Legacy Only)"), OnValueChanged("OnChangeBackground")]
        [OnInspectorGUI("OnInspectSpritePath")]
        [InspectImagePath(typeof(Sprite), 256)]
        public string backgroundPath;

            /// <summary>
            /// Loaded as a Texture2D and passed to ColorGradingCamera only when the device supports
            /// 3D textures; otherwise it is ignored.
            /// </summary>
            [LabelText("Colormap Path (Texture2D or Texture3D)"), OnValueChanged("OnChangeBackground")]
        [OnInspectorGUI("OnInspectTexturePath")]
        [InspectImagePath(typeof(Texture2D))]
        public string colorMapPath;
            
            /// <summary>
            /// Loaded as a sprite into the mask image on every change, in both the legacy and
            /// non-legacy paths.
            /// </summary>
            [LabelText("Texture Path (Sprite)"), OnValueChanged("OnChangeBackground")]
        [OnInspectorGUI("OnInspectSpritePath")]
        [InspectImagePath(typeof(Sprite), 256)]
        public string maskPath;

            [LabelText("Mask Color")]
            public Color maskColor = Color.white;

            /// <summary>
            /// Passed, together with gradientStrength, to ColorGradingCamera.SetColorMap along with
            /// the color map.
            /// </summary>
            [LabelText("Color Gradient")]
            public Gradient gradient;

            [LabelText("Gradient Strength"), Range(0f, 1f)]
            public float gradientStrength = 1;

            /// <summary>
            /// Applied to the Image on the "Root/OppnentSideGlow" object if that object and its
            /// Image both exist; myGlow does the same for "Root/MySideGlow".
            /// </summary>
            [LabelText(""), FoldoutGroup("2p battlefield")]
            public Color opponentGlow = Color.white;

            [LabelText(""), FoldoutGroup("2p battlefield")]
            public Color myGlow = Color.white;

            /// <summary>
            /// A null or empty name stops all ambience, and any other value switches to that
            /// ambience. Both happen only when a MasterAudio instance exists.
            /// </summary>
            [LabelText("Ambience Name"), ValueDropdown(SoundModule.DropDownEventAmbienceNames)]
        public string AmbienceName;

            // Motion
            [LabelText("Presentation Type"), OnValueChanged("OnChangeBackground")]
            public PresentationType PresentationType;

            /// <summary>
            /// Chooses how ResetBGImageObject places each image. When true, it sets Pivot and then
            /// positions the image at image1's local position plus Offset. When false, it anchors
            /// the image at top-center, uses Offset as the anchored position and applies Pivot
            /// last.
            /// </summary>
            [LabelText("Use legacy pivot"), OnValueChanged("OnChangeBackground")]
            public bool UseLegacyPivot = true;

            /// <summary>
            /// Used only by the non-legacy presentation types; the legacy layered path uses the
            /// component's own pivot field instead.
            /// </summary>
            [LabelText("Pivot"), ShowIf("UseLegacyPivot", false), OnValueChanged("OnChangeBackground"), HideLabel]
            [InfoBox("Pivot", EInfoBoxType.Normal)]
            public Vector2 Pivot = new Vector2(0.29f, 0.56f);

            /// <summary>
            /// Added to image1's position in legacy-pivot mode, or used as the anchored position
            /// from top-center otherwise.
            /// </summary>
            public Vector2 Offset;

            /// <summary>
            /// Initial and final scale of every image in the Static presentation; the Yoyo and
            /// ZoomAndFade types ignore it.
            /// </summary>
            [LabelText("Background Scale"), OnValueChanged("OnChangeBackground")]
            public float BackgroundScale = 1.0f;

            /// <summary>
            /// Yoyo images are reset to this scale and then loop between it and YoyoEndScale.
            /// </summary>
            [LabelText("Yoyo Start Scale"), ShowIf("ShowPresentationTypeYoyo"), OnValueChanged("OnChangeBackground")]
            public float YoyoStartScale = 1.0f;

            [LabelText("Yoyo End Scale"), ShowIf("ShowPresentationTypeYoyo"), OnValueChanged("OnChangeBackground")]
            public float YoyoEndScale = 3.0f;

            [LabelText("Yoyo Scale Ease"), ShowIf("showPresentationTypeYoyo"), OnValueChanged("OnChangeBackground")]
            public Ease YoyoScaleEase = Ease.InOutQuart;

            /// <summary>
            /// Length of one full out-and-back cycle, since each leg gets half. For example, 5
            /// gives 2.5 s growing and then 2.5 s shrinking.
            /// </summary>
            [LabelText("Yoyo Duration"), ShowIf("showPresentationTypeYoyo"), OnValueChanged("OnChangeBackground")]
            public float YoyoDuration = 5;

            /// <summary>
            /// Each tunnelling image starts at this scale and is reset to it at the end of every
            /// loop.
            /// </summary>
            [ShowIf("ShowPresentationTypeTunnelling"), BoxGroup("Settings")]
            [HorizontalGroup("Settings/Line 1",   width: 0, LabelWidth = 100)]
            [LabelText("Zoom Start Scale"), OnValueChanged("OnChangeBackground")]
            public float ZoomStartScale = 1.0f;

            [ShowIf("ShowPresentationTypeTunnelling"), BoxGroup("Settings")]
            [HorizontalGroup("Settings/Line 1", 0.5f, LabelWidth = 100)]
            [LabelText("Zoom End Scale"), OnValueChanged("OnChangeBackground")]
            public float ZoomEndScale = 3.0f;

            [ShowIf("ShowPresentationTypeTunnelling"), BoxGroup("Settings")]
            [HorizontalGroup("Settings/Line 2",   width: 0, LabelWidth = 100)]
            [LabelText("Scale Ease"), OnValueChanged("OnChangeBackground")]
            public Ease ScaleEase = Ease.InQuart;

            [ShowIf("ShowPresentationTypeTunnelling"), BoxGroup("Settings")]
            [HorizontalGroup("Settings/Line 2", 0.5f, LabelWidth = 100)]
            [LabelText("Fader Ease"), OnValueChanged("OnChangeBackground")]
            public Ease FadeEase = Ease.InCubic;

            /// <summary>
            /// Length of one zoom loop; FadeTiming splits it into a scale-only part and a fading
            /// part.
            /// </summary>
            [ShowIf("ShowPresentationTypeTunnelling"), BoxGroup("Settings")]
            [HorizontalGroup("Settings/Line 3",   width: 0, LabelWidth = 100)]
            [LabelText("Zoom Duration"), OnValueChanged("OnChangeBackground")]
            public float ZoomDuration = 10;

            /// <summary>
            /// Fraction of ZoomDuration that passes before the fade starts. With 10 and 0.8, the
            /// image only grows for 8 s and then fades to transparent over the last 2 s while still
            /// growing.
            /// </summary>
            [ShowIf("ShowPresentationTypeTunnelling"), BoxGroup("Settings")]
            [HorizontalGroup("Settings/Line 3", 0.5f, LabelWidth = 100)]
            [LabelText("Fade Timing"), Range(0.0f, 1.0f), OnValueChanged("OnChangeBackground")]
            public float FadeTiming = 0.8f;

            /// <summary>
            /// When non-empty, these paths replace backgroundPath in the non-legacy paths, and they
            /// switch the legacy path into its layered mode.
            /// </summary>
            [Space(10)]
            [LabelText("Elements"), TableList(CellPadding = 1, ShowIndexLabels = true), OnValueChanged("OnChangeBackground")]
            public List<BackgroundElement> Elements;

            /// <summary>
            /// Number of time-staggered copies of the whole element set in ZoomAndFade; 0 creates
            /// no images at all.
            /// </summary>
            [LabelText("Num of tunnelling images"), BoxGroup("Settings"), ShowIf("ShowPresentationTypeTunnelling"), OnValueChanged("OnChangeBackground")]
            public int NumTunnellingImages = 3;
            
            /// <summary>
            /// Repeats the field initializer defaults, so constructed and serialized instances
            /// start with the same values.
            /// </summary>
            public TextureData()
            {
                maskColor = Color.white;
                gradientStrength = 1f;
                opponentGlow = Color.white;
                myGlow = Color.white;
                UseLegacyPivot = true;
                Pivot = new Vector2(0.29f, 0.56f);
                BackgroundScale = 1.0f;
                YoyoStartScale = 1.0f;
                YoyoEndScale = 3.0f;
                YoyoScaleEase = Ease.InOutQuart;
                YoyoDuration = 5f;
                ZoomStartScale = 1.0f;
                ZoomEndScale = 3.0f;
                ScaleEase = Ease.InQuart;
                FadeEase = Ease.InCubic;
                ZoomDuration = 10;
                FadeTiming = 0.8f;
                NumTunnellingImages = 3;
            }

            /// <summary>
            /// Inspector draw callbacks that hand the path back unchanged.
            /// </summary>
            static string OnInspectSpritePath(string value, GUIContent label) { return OnInspectImagePath<Sprite>(value, label); }
            static string OnInspectTexturePath(string value, GUIContent label) { return OnInspectImagePath<Texture2D>(value, label); }
        }

        /// <summary>
        /// Returns the component's own list, not a copy, so changes made through it affect later
        /// lookups by name or index.
        /// </summary>
        public List<TextureData> Data { get { return this.data; } }
        /// <summary>
        /// Null until the first non-null entry is applied; the motion-setting handler rebuilds from
        /// this value.
        /// </summary>
        public TextureData CurrentBackgroundData { get; private set; }
        public Image CutsceneOverlay { get { return this.cutsceneOverlay; } }

        /// <summary>
        /// Scales image1 and image2 to the canvas width while keeping their aspect. For example, a
        /// 1920x1080 canvas and a 1280x800 image give a ratio of 1.5 and a size of 1920x1200. Both
        /// images are then shifted so that edge.x lands at -width/2 and edge.w at +height/2.
        /// ResetBGImageObject later copies this size and position to every layer.
        /// </summary>
        void Initialize()
        {
            Vector2 screenSize = this.gameObject.GetComponentInParent<Canvas>().GetSize();
            float scaleRatio = screenSize.x / this.image1.rectTransform.sizeDelta.x;
            Vector2 calculatedSize = new Vector2(screenSize.x, this.image1.rectTransform.sizeDelta.y * scaleRatio);
            this.image1.rectTransform.sizeDelta = calculatedSize;
            this.image2.rectTransform.sizeDelta = calculatedSize;

            Vector4 edge = this.image1.rectTransform.GetEdgePositions();
            // The offset is measured on image1 alone and added to both images, so image2 must
            // start at the same local position to stay aligned.
            Vector3 offset = new Vector3(-screenSize.x / 2 - edge.x, screenSize.y / 2 - edge.w);

            var rect = this.image1.rectTransform;
            rect.localPosition += offset;

            rect = this.image2.rectTransform;
            rect.localPosition += offset;

            // Does nothing when data is empty, because ChangeBackgroundByIndex rejects
            // out-of-range indices.
            this.ChangeBackgroundByIndex(0);
        }

        /// <summary>
        /// Returns an unparented object whose Image is at the sprite's native size. Callers parent
        /// it, and ResetBGImageObject then overwrites that size with image1's.
        /// </summary>
        GameObject CreateBGImageObject(string name, Sprite texture)
        {
            GameObject bgImageObject = new GameObject(name, typeof(RectTransform));

            Image spriteImage = bgImageObject.AddComponent<Image>();
            spriteImage.sprite = texture;
            spriteImage.SetNativeSize();

            return bgImageObject;
        }

        void ResetBGImageObject(ref GameObject bgImageObject, float initScale, Vector2 pivot, Vector2 offset,
            bool useLegacyPivot)
        {
            RectTransform rect = bgImageObject.GetComponent<RectTransform>();
            // Copies the size that Initialize computed for image1, so every layer covers the same
            // area as the reference image.
            rect.sizeDelta = this.image1.rectTransform.sizeDelta;
            
            // Legacy placement is relative to image1's position and ignores anchors.
            if (useLegacyPivot)
            {
                rect.SetPivot(pivot);
                rect.localPosition = this.image1.rectTransform.localPosition + new Vector3(offset.x, offset.y);
            }
            else
            {
                // Non-legacy placement anchors at the top-center of the parent, so Offset is
                // measured from that point.
                rect.localPosition = Vector3.zero;
                rect.anchorMin = new Vector2(0.5f, 1f);
                rect.anchorMax = new Vector2(0.5f, 1f);
                rect.pivot = new Vector2(0.5f, 1f);
                rect.anchoredPosition = new Vector2(offset.x, offset.y);
            }
            
            // Uniform scale; the tween paths animate from this starting value.
            rect.localScale = new Vector3(initScale, initScale, initScale);
            rect.localRotation = Quaternion.identity;

            if (!useLegacyPivot)
            {
                // Runs last, after anchors, position and scale are set, so the pivot change acts
                // on the final anchored layout.
                rect.SetPivot(pivot);
            }
        }

        /// <summary>
        /// Tweens must be killed first, because KillTweenOfBGImages finds them by walking the
        /// children that still exist. Once ClearChildren has run, their keys can no longer be
        /// reached. Only layerContainer is searched, so the back-container images have no pooled
        /// tweens to kill.
        /// </summary>
        void ClearExistBGImageObject()
        {
            KillTweenOfBGImages();
            layerContainer.ClearChildren();
            layerBackContainer.ClearChildren();
        }

        void KillTweenOfBGImages()
        {
            // GetComponentsInChildren also returns layerContainer's own transform, so the legacy
            // sequence keyed by layerContainer's hash is found here along with the per-image
            // tweens.
            var trans = layerContainer.GetComponentsInChildren<Transform>();
            foreach (var c in trans)
            {
                ActiveTweenPool.Instance.Kill(c.GetHashCode(), false);
            }
        }

        /// <summary>
        /// Adds one image per path directly under layerContainer, with no tween. Later paths become
        /// later siblings, so they draw on top.
        /// </summary>
        void AttachStaticBGImageObjects(TextureData data, List<string> texturePaths)
        {
            var initScale = data.BackgroundScale;
            var pivot = data.Pivot;
            var offset = data.Offset;
            var useLegacyPivot = data.UseLegacyPivot;

            foreach (var texturePath in texturePaths)
            {
                var bgImageObject = CreateBGImageObject("bgImage",
                    BundleResources.Load<Sprite>(texturePath));

                bgImageObject.transform.SetParent(this.layerContainer.transform);

                // SetParent above kept world values; this call overwrites the local position,
                // scale and rotation anyway.
                ResetBGImageObject(ref bgImageObject, initScale, pivot, offset, useLegacyPivot);
            }
        }

        /// <summary>
        /// Puts every path's image under a single "bgLayer" container, and each image loops on its
        /// own scale tween.
        /// </summary>
        void AttachYoyoBGImageObjects(TextureData data, List<string> texturePaths)
        {
            var startScale = data.YoyoStartScale;
            var endScale = data.YoyoEndScale;
            var offset = data.Offset;
            var pivot = data.Pivot;
            var useLegacyPivot = data.UseLegacyPivot;
            var duration = data.YoyoDuration;
            var ease = data.YoyoScaleEase;
            
            var container = new GameObject("bgLayer", typeof(RectTransform));
            // worldPositionStays is false, so the container keeps identity local values inside
            // layerContainer.
            container.transform.SetParent(layerContainer, false);

            for (int i = 0; i < texturePaths.Count; i++)
            {
                string texturePath = texturePaths[i];

                var bgImageObject = CreateBGImageObject("bg" + i,
                    BundleResources.Load<Sprite>(texturePath));
                
                bgImageObject.transform.SetParent(container.transform);

                ResetBGImageObject(ref bgImageObject, startScale, pivot, offset,  useLegacyPivot);

                // With Yoyo loops, the half-duration tween grows to endScale and then plays back
                // to startScale, repeating forever (-1 loops).
                Tweener tween = bgImageObject.GetComponent<RectTransform>().DOScale(endScale, duration * 0.5f).SetLoops(-1, LoopType.Yoyo).SetEase(ease);

                // Keyed by the image's transform hash, which is the key KillTweenOfBGImages uses
                // when it walks the children.
                ActiveTweenPool.Instance.Add(bgImageObject.transform.GetHashCode(), tween);
            }
        }

        /// <summary>
        /// Creates NumTunnellingImages stretched containers, each holding the full image set, and
        /// all of them run the same grow-then-fade loop. Each copy is started at a different point
        /// of the loop, so at any moment the copies are at evenly spaced phases of the zoom.
        /// </summary>
        void AttachZoomAndFadeBGImageObjects(TextureData data, List<string> texturePaths)
        {
            var startScale = data.ZoomStartScale;
            var endScale = data.ZoomEndScale;
            var pivot = data.Pivot;
            var offset = data.Offset;
            var useLegacyPivot = data.UseLegacyPivot;
            var scaleEase = data.ScaleEase;
            var fadeEase = data.FadeEase;
            var numTunnellingImages = data.NumTunnellingImages;
            // boostTime plus fadeTime always equals ZoomDuration. For example, 10 with 0.8 gives 8
            // s and 2 s.
            float boostTime = data.ZoomDuration * data.FadeTiming;
            float fadeTime = (data.ZoomDuration) * (1f - data.FadeTiming);

            for (int k = 0; k < numTunnellingImages; ++k)
            {
                // Anchored to the full parent rect so every copy covers the same area.
                var container = new GameObject("bgLayer" + k, typeof(RectTransform));
                container.transform.SetParent(layerContainer, false);
                RectTransform rect = container.GetComponent<RectTransform>();
                rect.anchorMin = new Vector2(0.0f, 0.0f);
                rect.anchorMax = new Vector2(1.0f, 1.0f);
                rect.anchoredPosition = new Vector2(0.0f, 0.0f);
                for (int i = 0; i < texturePaths.Count; i++)
                {
                    string texturePath = texturePaths[i];

                    var bgImageObject = CreateBGImageObject("bg" + i,
                        BundleResources.Load<Sprite>(texturePath));

                    bgImageObject.transform.SetParent(container.transform);

                    ResetBGImageObject(ref bgImageObject, startScale, pivot, offset, useLegacyPivot);

                    RectTransform bgRect = bgImageObject.GetComponent<RectTransform>();
                    Image bgImage = bgImageObject.GetComponent<Image>();

                    Sequence tween = DOTween.Sequence();
                    // Evenly spaced phase for copy k. For example, with 3 copies and a 10 s loop,
                    // copy 0 starts at 0 s, copy 1 at 3.33 s and copy 2 at 6.67 s.
                    float targetTimeSlice = (float)k / (float)numTunnellingImages * (boostTime + fadeTime);
                    // The scale tween spans the whole loop. The joined fade is delayed by
                    // boostTime, so it starts partway through and ends together with the scale.
                    tween.Append(bgRect.DOScale(endScale, boostTime + fadeTime).SetEase(scaleEase))
                    .Join(bgImage.DOFade(0f, fadeTime).SetEase(fadeEase).SetDelay(boostTime))
                    .SetLoops(-1)
                    .OnStepComplete(() =>
                    {
                        // Restores opaque white and the start scale for the next loop. Moving the
                        // container to first sibling puts the restarted copy, now small and
                        // opaque, behind the copies that are further along.
                        bgImage.color = Color.white;
                        bgRect.localScale = new Vector3(startScale, startScale, startScale);
                        container.transform.SetAsFirstSibling();
                    });
                    // Jumps the sequence to this copy's phase and plays it from there.
                    tween.Goto(targetTimeSlice, true);

                    // Each image's sequence is pooled under its own transform hash, so a rebuild
                    // kills it before the children are destroyed.
                    ActiveTweenPool.Instance.Add(bgImageObject.transform.GetHashCode(), tween);
                }
            }
        }

        /// <summary>
        /// Adds ColorGradingCamera if it is missing and loads the color map into it. On devices
        /// without 3D-texture support, it disables any existing component and logs a warning on
        /// every call.
        /// </summary>
        void AddColorGradingCamera(TextureData data)
        {
            if (SystemInfo.supports3DTextures)
            {
                this.gameCamera.GetOrAddComponent<ColorGradingCamera>().SetColorMap(
                    BundleResources.Load<Texture2D>(data.colorMapPath),
                    data.gradient,
                    data.gradientStrength);
            }
            else
            {
                ColorGradingCamera colorGradingCam = this.gameCamera.GetComponent<ColorGradingCamera>();
                if (colorGradingCam != null)
                    colorGradingCam.enabled = false;
                Debug.LogWarning("The device does not support 3D texture.");
            }
        }

        /// <summary>
        /// The single place where an entry is applied, used by the by-name change, the by-index
        /// change and the motion-setting handler.
        /// </summary>
        void ChangeBackgroundInternal(TextureData data, bool enableMotion = true)
        {
            // OnHandle passes CurrentBackgroundData, which is still null if no entry has been
            // applied yet.
            if (data == null)
            {
                // when the texture data is not available for entering the stage.
                return;
            }

            // Set before the legacy hand-off so both paths record the active entry.
            this.CurrentBackgroundData = data;

            if (MasterAudio.SafeInstance != null)
            {
                // True when AmbienceName is null or empty, in which case all ambience is stopped.
                bool ambienceExists = string.IsNullOrEmpty(CurrentBackgroundData.AmbienceName);
                if (ambienceExists)
                {
                    SoundModule.StopAllAmbience();
                }
                else
                {
                    SoundModule.ChangeAmbience(CurrentBackgroundData.AmbienceName);
                }
            }

            // The legacy path does its own mask, color grading and glow setup, so it returns here.
            if (data.PresentationType == PresentationType.Legacy)
            {
                ChangeBackgroundInternalLegacy(data, enableMotion);
                return;
            }

            // Non-legacy images live only in layerContainer; the image1/image2 container and the
            // back-layer container are hidden.
            this.layerContainerObj.SetActive(true);
            this.containerObj.SetActive(false);
            this.layerBackContainerObj.SetActive(false);

            ClearExistBGImageObject();

            List<string> texturePaths = new List<string>();

            // Element paths take priority; backgroundPath is used only when the list is empty.
            if (data.Elements.Count > 0)
            {
                for (var i = 0; i < data.Elements.Count; i++)
                {
                    string tp = data.Elements[i].TexturePath;
                    texturePaths.Add(tp);
                }
            }
            else
            {
                texturePaths.Add(data.backgroundPath);
            }

            // With motion off, the images are built static regardless of PresentationType.
            if (enableMotion)
            {
                // Any type without its own case falls back to Static.
                switch (data.PresentationType)
                {
                    case PresentationType.Static:
                        AttachStaticBGImageObjects(data, texturePaths);
                        break;

                    case PresentationType.Yoyo:
                        AttachYoyoBGImageObjects(data, texturePaths);
                        break;

                    case PresentationType.ZoomAndFade:
                        AttachZoomAndFadeBGImageObjects(data, texturePaths);
                        break;
                    
                    default:
                        AttachStaticBGImageObjects(data, texturePaths);
                        break;
                }
            }
            else
            {
                AttachStaticBGImageObjects(data, texturePaths);
                KillTweenOfBGImages();
            }

            this.mask.sprite = BundleResources.Load<Sprite>(data.maskPath);
            this.mask.color = data.maskColor;

            // The helper is optional; when it is present, it is refreshed after the mask sprite
            // changes.
            var maskHelper = this.mask.GetComponent<NotchSupportHelper>();
            if (maskHelper != null)
            {
                maskHelper.Refresh();
            }

            AddColorGradingCamera(data);

            // The glow objects are looked up by path on every change, and missing objects or
            // Images are skipped.
            GameObject enemySideGlowObject = GameObjectEx.Find("Root/OppnentSideGlow");
            if (enemySideGlowObject != null)
            {
                var enemySideGlow = enemySideGlowObject.GetComponent<Image>();
                if (enemySideGlow != null)
                {
                    enemySideGlow.color = data.opponentGlow;
                }
            }

            GameObject mySideGlowObject = GameObjectEx.Find("Root/MySideGlow");
            if (mySideGlowObject != null)
            {
                var mySideGlow = mySideGlowObject.GetComponent<Image>();
                if (mySideGlow != null)
                {
                    mySideGlow.color = data.myGlow;
                }
            }
        }

        /// <summary>
        /// Handles legacy entries in two modes. With elements, it builds front layers that start at
        /// scale 1 and startAlpha and tween toward each TargetScale in one looping sequence, plus
        /// back copies held at the target scale. Without elements, it shows backgroundPath on
        /// image1 and image2 and toggles their DOTweenAnimation components.
        /// </summary>
        void ChangeBackgroundInternalLegacy(TextureData data, bool enableMotion)
        {
            if (data.Elements.Count > 0)
            {
                this.containerObj.SetActive(false);
                this.layerContainerObj.SetActive(true);
                this.layerBackContainerObj.SetActive(true);
                KillTweenOfBGImages();
                this.layerContainer.ClearChildren();
                this.layerBackContainer.ClearChildren();
                // Element 0's back copy is built before the loop, because the loop reuses it when
                // i is 0 instead of creating another.
                GameObject baseLayerObj0 = new GameObject("base layer0", typeof(RectTransform));
                baseLayerObj0.transform.SetParent(this.layerBackContainer);
                baseLayerObj0.transform.localPosition = Vector3.zero;
                baseLayerObj0.transform.localScale = new Vector3(data.Elements[0].TargetScale, data.Elements[0].TargetScale, data.Elements[0].TargetScale);
                baseLayerObj0.transform.localRotation = Quaternion.identity;
                Image baseImage0 = baseLayerObj0.AddComponent<Image>();
                baseImage0.sprite = BundleResources.Load<Sprite>(data.Elements[0].TexturePath);
                baseImage0.SetNativeSize();
                RectTransform baseRect0 = (RectTransform)baseLayerObj0.transform;
                baseRect0.sizeDelta = this.image1.rectTransform.sizeDelta;
                // Uses the component's pivot field, not data.Pivot.
                baseRect0.SetPivot(this.pivot);
                baseRect0.localPosition = this.image1.rectTransform.localPosition;
                Sequence tween = DOTween.Sequence();
                for (var i = 0; i < data.Elements.Count; i++)
                {
                    BackgroundElement e = data.Elements[i];
                    GameObject layerObj = new GameObject("layer" + i, typeof(RectTransform));
                    layerObj.transform.SetParent(this.layerContainer);
                    layerObj.transform.localPosition = Vector3.zero;
                    layerObj.transform.localScale = Vector3.one;
                    layerObj.transform.localRotation = Quaternion.identity;
                    
                    Image spriteImage = layerObj.AddComponent<Image>();
                    spriteImage.sprite = BundleResources.Load<Sprite>(e.TexturePath);
                    // Front layers start partly transparent when startAlpha is below 1; they fade
                    // in only through the tween below.
                    spriteImage.color = new Color(1, 1, 1, this.startAlpha);

                    RectTransform layerRect = (RectTransform)layerObj.transform;
                    layerRect.sizeDelta = baseRect0.sizeDelta;
                    layerRect.SetPivot(this.pivot);
                    layerRect.localPosition = baseRect0.localPosition;
                    Vector3 targetScale = new Vector3(data.Elements[i].TargetScale, data.Elements[i].TargetScale, data.Elements[i].TargetScale);
                    GameObject backObj = null;
                    // Back copies for later elements are created here and stacked in
                    // layerBackContainer in element order.
                    if (i > 0)
                    {
                        backObj = new GameObject("base layer" + i, typeof(RectTransform));
                        backObj.transform.SetParent(this.layerBackContainer);
                        backObj.transform.localPosition = Vector3.zero;
                        backObj.transform.localScale = targetScale;
                        backObj.transform.localRotation = Quaternion.identity;
                        Image image = backObj.AddComponent<Image>();
                        image.sprite = BundleResources.Load<Sprite>(data.Elements[i].TexturePath);
                        image.SetNativeSize();
                        RectTransform rect = (RectTransform)backObj.transform;
                        rect.sizeDelta = baseRect0.sizeDelta;
                        rect.SetPivot(this.pivot);
                        rect.localPosition = baseRect0.localPosition;
                    }
                    else
                    {
                        backObj = baseLayerObj0;
                    }

                    if (enableMotion)
                    {
                        // An element already at scale 1 gets no tween and is simply made opaque.
                        if (data.Elements[i].TargetScale.Approximately(1.0f))
                        {
                            spriteImage.color = Color.white;
                        }
                        else
                        {
                            var scaleTween = layerRect.DOScale(data.Elements[i].TargetScale, scaleDuration);
                            scaleTween.SetEase(Ease.OutQuad);
                            tween.Join(scaleTween);
                            // Each element adds its own handler, which captures that iteration's
                            // backObj and targetScale. For example, a TargetScale of 1.2 snaps the
                            // back copy to 1.2 and then grows it to 1.3 over a quarter of
                            // scaleDuration on every loop.
                            tween.onStepComplete += () =>
                            {
                                backObj.transform.localScale = targetScale;
                                backObj.transform.DOScale(targetScale * 1.3f / 1.2f, scaleDuration / 4.0f).SetEase(Ease.OutQuad);
                            };
                            // The fade joins the sequence only when there is something to fade in.
                            if (startAlpha < 1.0f)
                            {
                                var fadeTween = spriteImage.DOFade(1.0f, fadeDuration);
                                fadeTween.SetEase(Ease.OutQuad);
                                tween.Join(fadeTween);
                            }
                        }
                    }
                }
                if (enableMotion)
                {
                    // The sequence is keyed by layerContainer's own hash, which
                    // KillTweenOfBGImages reaches because the walk includes the container itself.
                    tween.SetLoops(-1);
                    ActiveTweenPool.Instance.Add(this.layerContainer.GetHashCode(), tween);
                }
            }
            else
            {
                // With no elements, the legacy path uses the image1/image2 pair and hides both
                // layer containers.
                this.layerContainerObj.SetActive(false);
                this.layerBackContainerObj.SetActive(false);
                this.containerObj.SetActive(true);
                this.image1.sprite = BundleResources.Load<Sprite>(data.backgroundPath);
                this.image2.sprite = this.image1.sprite;
                // Motion is switched by enabling or disabling the DOTweenAnimation components on
                // both images.
                if (!enableMotion)
                {
                    this.image1.GetComponent<DOTweenAnimation>().enabled = false;
                    this.image2.GetComponent<DOTweenAnimation>().enabled = false;
                }
                else
                {
                    this.image1.GetComponent<DOTweenAnimation>().enabled = true;
                    this.image2.GetComponent<DOTweenAnimation>().enabled = true;
                }
            }

            // The mask, color grading and glow steps below mirror the non-legacy path.
            this.mask.sprite = BundleResources.Load<Sprite>(data.maskPath);
            this.mask.color = data.maskColor;

            var maskHelper = this.mask.GetComponent<NotchSupportHelper>();
            if (maskHelper != null)
            {
                maskHelper.Refresh();
            }

            if (SystemInfo.supports3DTextures)
            {
                this.gameCamera.GetOrAddComponent<ColorGradingCamera>().SetColorMap(
                    BundleResources.Load<Texture2D>(data.colorMapPath),
                    data.gradient,
                    data.gradientStrength);
            }
            else
            {
                ColorGradingCamera colorGradingCam = this.gameCamera.GetComponent<ColorGradingCamera>();
                if (colorGradingCam != null)
                    colorGradingCam.SetActive(false);
                Debug.LogWarning("The device does not support 3D texture.");
            }

            GameObject enemySideGlowObject = GameObjectEx.Find("Root/OppnentSideGlow");
            if (enemySideGlowObject != null)
            {
                var enemySideGlow = enemySideGlowObject.GetComponent<Image>();
                if (enemySideGlow != null)
                {
                    enemySideGlow.color = data.opponentGlow;
                }
            }

            GameObject mySideGlowObject = GameObjectEx.Find("Root/MySideGlow");
            if (mySideGlowObject != null)
            {
                var mySideGlow = mySideGlowObject.GetComponent<Image>();
                if (mySideGlow != null)
                {
                    mySideGlow.color = data.myGlow;
                }
            }
        }

        /// <summary>
        /// Ignores negative or out-of-range indices and reads the motion flag from the graphics
        /// config.
        /// </summary>
        void ChangeBackgroundByIndex(int index)
        {
            if (index < 0 || index >= this.data.Count)
                return;

            // enableMotion ends up equal to the config's boolean value.
            int motion = GraphicsConfig.GetConfigValue(GraphicsConfigModule.ConfigType.BattlefieldBackgroundMotion).GetValueBool() ? 1 : 0;
            bool enableMotion = motion == 1;
            this.ChangeBackgroundInternal(this.data[index], enableMotion);
        }

        /// <summary>
        /// Applies the first entry whose name matches exactly and returns true. Otherwise it
        /// applies entry 0 and returns false, so data must hold at least one entry.
        /// </summary>
        public bool ChangeBackground(string newBgName)
        {
            int motion = GraphicsConfig.GetConfigValue(GraphicsConfigModule.ConfigType.BattlefieldBackgroundMotion).GetValueBool() ? 1 : 0;
            bool enableMotion = motion == 1;
            foreach (var d in this.data)
            {
                if (d.name == newBgName)
                {
                    this.ChangeBackgroundInternal(d, enableMotion);
                    return true;
                }
            }

            this.ChangeBackgroundInternal(this.data[0], enableMotion);
            return false;
        }

        /// <summary>
        /// It renders image capturing the Battlefield Background and cutscene overlay.
        /// </summary>
        public void RenderNow()
        {
            // Saved so the overlay's active state can be restored after the capture.
            var cutsceneOverlayEnable = this.cutsceneOverlay.gameObject.activeSelf;

            // Adds the capture component on first use.
            GraphicRenderTexture target = this.gameObject.GetOrAddComponent<GraphicRenderTexture>();

            RectTransform rectTransform = this.gameObject.GetComponent<RectTransform>();

            // If the game device is equipped with a notch, the background image will be scaled to fit that area.
            if (NotchSupport.Enabled)
            {
                // Extends the rect outward by the notch margins times MarginRatio. These offsets
                // are not restored after the render.
                var notch = this.gameObject.transform.GetComponentInParent<NotchSupport>();
                if (notch != null)
                {
                    // right bottom
                    rectTransform.offsetMin = -new Vector2(notch.MarginRight, notch.MarginBottom)*notch.MarginRatio;

                    // left up
                    rectTransform.offsetMax = new Vector2(notch.MarginLeft, notch.MarginTop)*notch.MarginRatio;
                }
            }

            target.Target = rectTransform;

            // Makes the main camera current before the capture is rendered.
            Camera.SetupCurrent(CameraEx.main);

            // first, render the battlefield background
            this.cutsceneOverlay.gameObject.SetActive(false);
            // Rendered with the overlay hidden, so the capture holds only the background.
            target.RenderNow();
            this.cutsceneOverlay.gameObject.SetActive(cutsceneOverlayEnable);
        }

        /// <summary>
        /// Shows the overlay and hides the root's "ScreenEffect" child; ControlOverlay reactivates
        /// that child.
        /// </summary>
        public void CoverOverlay()
        {
            this.cutsceneOverlay.gameObject.SetActive(true);
            var screenEffect = this.transform.root.FindChildByName("ScreenEffect");
            screenEffect.gameObject.SetActive(false);
        }

        /// <summary>
        /// Shows ScreenEffect and the overlay, optionally sets a starting alpha, and returns the
        /// fade tween for the caller to manage; it is not put in the tween pool.
        /// </summary>
        public Tween ControlOverlay(float endAlpha, float duration, bool isCustomStart, float startAlpha, Action onComplete)
        {
            var screenEffect = this.transform.root.FindChildByName("ScreenEffect");
            screenEffect.gameObject.SetActive(true);
            this.cutsceneOverlay.gameObject.SetActive(true);
            if (isCustomStart)
            {
                this.cutsceneOverlay.color = this.cutsceneOverlay.color.OverrideAlpha(startAlpha);
            }
            return this.cutsceneOverlay.DOFade(endAlpha, duration).OnComplete(() => {
                if (onComplete != null)
                    onComplete();
                // Fading to approximately 0 also deactivates the overlay, after the callback has
                // run.
                if (endAlpha.Approximately(0))
                    this.cutsceneOverlay.gameObject.SetActive(false);
            });
        }

        #region Framework
        [UnityHandler]
        void Awake()
        {
            // Pairs with UnregisterObject in OnDestroy.
            GameSystem.RegisterObject(this);
        }

        [UnityHandler]
        void OnDestroy()
        {
            // Skips unregistering when GameSystem is not initialized.
            if (GameSystem.IsInitialized == false)
                return;

            GameSystem.UnregisterObject(this);
        }
        #endregion

        [UnityHandler]
        void Start()
        {
            // Runs after Awake's registration, sizing the images and showing entry 0.
            Initialize();
        }

        /// <summary>
        /// Reacts only to the background-motion setting and rebuilds the current entry with the new
        /// flag; before any entry is applied, the null check in ChangeBackgroundInternal makes this
        /// a no-op.
        /// </summary>
        [Handler]
        void OnHandle(GraphicsConfigModule.GraphicsConfigChangedBroadcast msg)
        {
            if (msg.ConfigType == GraphicsConfigModule.ConfigType.BattlefieldBackgroundMotion)
            {
                bool motion = msg.ConfigValue.GetValueBool();
                this.ChangeBackgroundInternal(CurrentBackgroundData, motion);
            }
        }

        /// <summary>
        /// Returns the path as given; the type argument only tells the callers which asset type the
        /// path should refer to.
        /// </summary>
        static string OnInspectImagePath<T>(string value, GUIContent label) where T : UnityEngine.Object
        {
            return value;
        }

        void OnChangeBackground()
        {
        }
    }
}
