/*
 * Builds and animates the duel battlefield backdrop from a serialized list of TextureData entries.
 * Start sizes the two container images to the canvas width and then shows entry 0.
 * ChangeBackground picks an entry by name, and a graphics-config broadcast re-applies the current
 * entry with motion on or off. ChangeBackgroundInternal sets the ambience, then either hands off
 * to the legacy path or rebuilds generated image objects under the layer container as static, yoyo
 * or zoom-and-fade layers, and finally applies the mask, color grading and side glows. Looping
 * tweens are stored in ActiveTweenPool keyed by a transform's hash code, so a rebuild can kill
 * them before it destroys the children. A cutscene overlay can be faded, and it is hidden while
 * RenderNow captures the background.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DarkTonic.MasterAudio;
using DG.Tweening;
using Melvezo;
using IxmeZa;
using Newtonsoft.Json;
using Silvervine;
using UnityEngine.Video;
using ClientMV.Sound;
using ClientMV.UI;
using Sirenix.OdinInspector;


namespace ClientMV.DuelScene
{
    public class BattlefieldBackground : MonoBehaviour
    {
        /// <summary>
        /// These three values, with the pivot field below, are read only by the legacy
        /// multi-element path. AttachZoomAndFadeBGImageObjects and ControlOverlay declare locals or
        /// parameters with the same names that shadow them.
        /// </summary>
        [SerializeField] private float scaleDuration;
        [SerializeField] private float fadeDuration;
        [SerializeField] private float startAlpha;
        [SerializeField, CustomLabel("Pivot(Legacy)")] private Vector2 pivot;
        /// <summary>
        /// Entries are chosen by index at startup or by exact name. ChangeBackground falls back to
        /// entry 0 when no name matches.
        /// </summary>
        [SerializeField, PropertyOrder(3), OnValueChanged("OnChangeBackground", true)] [ListDrawerSettings(Expanded = true, OnBeginListElementGUI = "BeginDrawListElement", OnEndListElementGUI = "EndDrawListElement", NumberOfItemsPerPage = 1)]
        private List<TextureData> data;
        public List<TextureData> Data => data;
        /// <summary>
        /// Set before the legacy/non-legacy split, so it holds the last non-null entry applied on
        /// either path. The motion-config handler re-applies it.
        /// </summary>
        public TextureData CurrentBackgroundData { get; private set; }
        
        [SceneObject("./Container")] private GameObject containerObj;
        /// <summary>
        /// LayerContainer and LayerContainerBackside are each bound twice. The GameObject is used
        /// for SetActive and the Transform as the parent of generated images.
        /// </summary>
        [SceneObject("./LayerContainer")] private GameObject layerContainerObj;
        [SceneObject("./LayerContainer")] private Transform layerContainer;
        [SceneObject("./LayerContainerBackside")] private GameObject layerBackContainerObj;
        [SceneObject("./LayerContainerBackside")] private Transform layerBackContainer;
        /// <summary>
        /// image1 is the reference for every generated image: its sizeDelta and localPosition are
        /// copied onto each layer.
        /// </summary>
        [SceneObject("./Container/Image1")] private Image image1;
        [SceneObject("./Container/Image2")] private Image image2;
        [SceneObject("./Mask")] private Image mask;
        /// <summary>
        /// Receives the ColorGradingCamera component when the device supports 3D textures.
        /// </summary>
        [SceneObject("Root/GameCamera")] private Camera gameCamera;
        [SceneObject("./CutsceneOverlay")] private Image cutsceneOverlay;
        public Image CutsceneOverlay => cutsceneOverlay;

        private void Initialize()
        {
            // Scales image1's size to the canvas width and keeps its aspect. For example, a
            // 1920x1080 canvas and a 1000x600 image give ratio 1.92 and a size of 1920x1152.
            // image2 gets the same size.
            Canvas canvas = gameObject.GetComponentInParent<Canvas>();
            Vector2 size = canvas.GetSize();
            float ratio = size.x / image1.rectTransform.sizeDelta.x;
            Vector2 originalSize = new Vector2(size.x, image1.rectTransform.sizeDelta.y * ratio);
            image1.rectTransform.sizeDelta = originalSize;
            image2.rectTransform.sizeDelta = originalSize;

            // Shifts both images by one offset so that the edge values in pos.x and pos.w end up
            // at -size.x/2 and size.y/2, the canvas's left and top in centred local space. image2
            // takes image1's offset because the two now share a size.
            Vector4 pos = image1.rectTransform.GetEdgePositions();
            Vector3 offset = new Vector3(-size.x / 2 - pos.x, size.y / 2 - pos.w);
            image1.rectTransform.localPosition += offset;
            image2.rectTransform.localPosition += offset;

            // This must come after the resize, because generated layers copy image1's final
            // sizeDelta and localPosition.
            ChangeBackgroundByIndex(0);
        }

        /// <summary>
        /// Create GameObject of bg image
        /// </summary>
        private GameObject CreateBGImageObject(string name, Sprite texture)
        {
            // The object starts unparented and sized natively to the sprite. Callers parent it,
            // and ResetBGImageObject then overwrites its size.
            GameObject newBgImageObject = new GameObject(name, typeof(RectTransform));
            Image bgImage = newBgImageObject.AddComponent<Image>();
            bgImage.sprite = texture;
            bgImage.SetNativeSize();
            return newBgImageObject;
        }

        /// <summary>
        /// Reset parameters of bg image based on setting
        /// </summary>
        private void ResetBGImageObject(ref GameObject bgImageObject, float initScale, Vector2 pivot, Vector2 offset, bool useLegacyPivot)
        {
            RectTransform bgRect = bgImageObject.GetComponent<RectTransform>();
            // Every generated layer takes image1's size, so all presentation types cover the same
            // area as the container images.
            bgRect.sizeDelta = image1.rectTransform.sizeDelta;
            
            // Legacy pivot: the pivot is set first and the image is placed at image1's local
            // position plus Offset.
            if(useLegacyPivot) {
                bgRect.SetPivot(pivot);
                bgRect.localPosition = image1.rectTransform.localPosition + new Vector3(offset.x, offset.y, 0);
            } else {
                // Non-legacy: the image is anchored and pivoted at top centre, and Offset becomes
                // its anchoredPosition from that point.
                bgRect.localPosition = Vector3.zero;
                
                bgRect.anchorMin = new Vector2(0.5f, 1);
                bgRect.anchorMax = new Vector2(0.5f, 1);
                bgRect.pivot = new Vector2(0.5f, 1);
                
                bgRect.anchoredPosition = new Vector2(offset.x, offset.y);
            }

            // Scale and rotation are reset in both branches. This also undoes any change that
            // SetParent with world position kept made to the local transform.
            bgRect.localScale = new(initScale, initScale, initScale);
            bgRect.localRotation = Quaternion.identity;

            // In the non-legacy branch the configured pivot replaces the (0.5, 1) pivot only after
            // position, scale and rotation are set.
            if (!useLegacyPivot) {
                bgRect.SetPivot(pivot);
            }
        }
        
        /// <summary>
        /// Clear all calculating or existed bg images
        /// </summary>
        private void ClearExistBGImageObject()
        {
            // Tweens are killed before the children are destroyed, so no looping tween keeps
            // running against a destroyed RectTransform or Image.
            KillTweenOfBGImages();
            layerContainer.ClearChildren();
            layerBackContainer.ClearChildren();
        }

        /// <summary>
        /// Walks layerContainer and every transform under it, the container included. This covers
        /// keys from both registration schemes: per-image transforms for yoyo and zoom-and-fade,
        /// and layerContainer itself for the legacy sequence.
        /// </summary>
        private void KillTweenOfBGImages()
        {
            // Remove active tweening by ID
            var objectsInContainer = layerContainer.GetComponentsInChildren<Transform>();
            
            foreach (var obj in objectsInContainer)
            {
                ActiveTweenPool.Instance.Kill(obj.GetHashCode());
            }
        }

        /// <summary>
        /// Attach static bg images for a single texture data
        /// </summary>
        private void AttachStaticBGImageObjects(TextureData data, List<string> texturePaths)
        {
            // Each path becomes its own image directly under layerContainer at BackgroundScale,
            // with later paths drawn over earlier siblings. This is also the fallback for every
            // type when motion is off.
            float initScale = data.BackgroundScale;
            var pivot = data.Pivot;
            var offset = data.Offset;
            
            var useLegacyPivot = data.UseLegacyPivot;

            foreach (var texturePath in texturePaths)
            {
                GameObject newBgImageObject = CreateBGImageObject("bgImage", BundleResources.Load<Sprite>(texturePath));
                newBgImageObject.transform.SetParent(layerContainer.transform);
                ResetBGImageObject(ref newBgImageObject, initScale, pivot, offset, useLegacyPivot);
            }
        }
        
        /// <summary>
        /// Attach yoyo bg images for a single texture data
        /// </summary>
        private void AttachYoyoBGImageObjects(TextureData data, List<string> texturePaths)
        {
            float initScale = data.YoyoStartScale;
            float targetScale = data.YoyoEndScale;
            var offset = data.Offset;
            var pivot = data.Pivot;
            
            var useLegacyPivot = data.UseLegacyPivot;
            var yoyoDuration = data.YoyoDuration;
            var scaleEase = data.YoyoScaleEase;
            
            // Groups this entry's images under one layer so that they share a parent.
            GameObject bgLayer = new GameObject("bgLayer", typeof(RectTransform));
            bgLayer.transform.SetParent(layerContainer, false);
            
            for (var i = 0; i < texturePaths.Count; i++)
            {
                var texturePath = texturePaths[i];
                GameObject newBgImageObject =
                    CreateBGImageObject("bg" + i, BundleResources.Load<Sprite>(texturePath));
                newBgImageObject.transform.SetParent(bgLayer.transform);
                
                ResetBGImageObject(ref newBgImageObject, initScale, pivot, offset, useLegacyPivot);
                
                // Scale
                RectTransform bgRect = newBgImageObject.GetComponent<RectTransform>();
                // Each half of the yoyo lasts half of YoyoDuration, so one grow-and-shrink cycle
                // takes the full duration. With the defaults, scale goes from 1 to 3 in 2.5 s and
                // back in 2.5 s, repeating forever.
                var scalingTween = bgRect.DOScale(targetScale, yoyoDuration * 0.5f).SetEase(scaleEase)
                    .SetLoops(-1, LoopType.Yoyo);
                
                // Track tween
                ActiveTweenPool.Instance.Add(newBgImageObject.transform.GetHashCode(), scalingTween);
            }
        }
        
        /// <summary>
        /// Attach tunneling bg images for a single texture data
        /// </summary>
        private void AttachZoomAndFadeBGImageObjects(TextureData data, List<string> texturePaths)
        {
            float startScale = data.ZoomStartScale;
            float targetScale = data.ZoomEndScale;
            var pivot = data.Pivot;
            var offset = data.Offset;
            
            var useLegacyPivot = data.UseLegacyPivot;
            var scaleEase = data.ScaleEase;
            var fadeEase = data.FadeEase;
            
            // FadeTiming splits ZoomDuration. With 10 s and 0.8, the image holds full opacity for
            // 8 s and fades out over the last 2 s, while it scales across all 10 s.
            int tunnellingImages = data.NumTunnellingImages;
            float fadeDuration = data.ZoomDuration * data.FadeTiming;
            float scaleDuration = data.ZoomDuration * (1 - data.FadeTiming);
            
            GameObject[] tunnellingLayers = new GameObject[tunnellingImages];
            
            // One layer is built per tunnelling copy, each holding every texture path. A count of
            // zero or less builds nothing, so the division below is never reached.
            for (int j = 0; j < tunnellingImages; j++)
            {
                // Create layer container that all images within a single layer are the sibling
                GameObject bgLayer = tunnellingLayers[j];
                bgLayer = new GameObject("bgLayer" + j, typeof(RectTransform));
                bgLayer.transform.SetParent(layerContainer, false);

                RectTransform bgLayerRect = bgLayer.GetComponent<RectTransform>();
                // Stretch anchors let the layer fill layerContainer, so children positioned from
                // the top centre line up with the static and yoyo layouts.
                bgLayerRect.anchorMin = new Vector2(0, 0);
                bgLayerRect.anchorMax = new Vector2(1, 1);
                bgLayerRect.anchoredPosition = new Vector2(0, 0);

                for (var i = 0; i < texturePaths.Count; i++)
                {
                    var texturePath = texturePaths[i];
                    GameObject newBgImageObject =
                        CreateBGImageObject("bg" + i, BundleResources.Load<Sprite>(texturePath));
                    newBgImageObject.transform.SetParent(bgLayer.transform);

                    ResetBGImageObject(ref newBgImageObject, startScale, pivot, offset, useLegacyPivot);

                    // Scale
                    RectTransform bgRect = newBgImageObject.GetComponent<RectTransform>();
                    Image bgImage = newBgImageObject.GetComponent<Image>();

                    Sequence seq = DOTween.Sequence();

                    // Staggers each copy's start within the cycle. With 3 copies and a 10 s cycle,
                    // copies 0, 1 and 2 begin at 0 s, 3.33 s and 6.67 s, so they are always at
                    // different zoom depths.
                    float totalItems = tunnellingImages;
                    float normalizedIndex = j / totalItems;
                    float tweenPositionValue = normalizedIndex * (fadeDuration + scaleDuration);

                    // The scale runs for the whole cycle. The fade is joined at the same start,
                    // but its delay of fadeDuration pushes it into the last part of the cycle.
                    seq.Append(bgRect.DOScale(targetScale, fadeDuration + scaleDuration).SetEase(scaleEase))
                        .Join(bgImage.DOFade(0, scaleDuration).SetEase(fadeEase).SetDelay(fadeDuration))
                        .SetLoops(-1)
                        .OnStepComplete(() =>
                        {
                            // At the end of each loop the image is made opaque again and shrunk
                            // back to the start scale. Its layer moves to the first sibling slot,
                            // so the restarting copy is drawn behind the larger, fading ones.
                            bgImage.color = Color.white;
                            bgRect.localScale = new Vector3(startScale, startScale, startScale);
                            bgLayer.transform.SetAsFirstSibling();
                        });
                    // Jumps the sequence to its staggered phase and keeps playing from there.
                    seq.Goto(tweenPositionValue, true);

                    // Keyed by the image's transform hash so that KillTweenOfBGImages finds it
                    // during the next rebuild.
                    ActiveTweenPool.Instance.Add(newBgImageObject.transform.GetHashCode(), seq);
                }
            }
        }
        
        /// <summary>
        /// Selectively add color grading to camera based on system device
        /// </summary>
        private void AddColorGradingCamera(TextureData data)
        {
            // Color grading is attached only when the device reports 3D texture support. Otherwise
            // any existing component is disabled rather than removed, and a warning is logged.
            if (SystemInfo.supports3DTextures)
            {
                var colorGrading = gameCamera.GetOrAddComponent<ColorGradingCamera>();
                colorGrading.SetColorMap(BundleResources.Load<Texture2D>(data.colorMapPath), data.gradient, data.gradientStrength);
            }
            else
            {
                var colorGrading = gameCamera.GetComponent<ColorGradingCamera>();
                if (colorGrading != null)
                {
                    colorGrading.enabled = false;
                }

                Debug.LogWarning("The device does not support 3D texture.");
            }
        }

        /// <summary>
        /// Select and change the active background to another
        /// </summary>
        private void ChangeBackgroundInternal(TextureData data, bool enableMotion = true)
        {
            // A null entry changes nothing, including CurrentBackgroundData, so the config handler
            // does nothing until a background has been applied.
            if (data == null)
            {
                return;
            }
            
            CurrentBackgroundData = data;
            
            // Ambience changes only when a MasterAudio instance exists. An empty name stops all
            // ambience instead of switching it.
            if (MasterAudio.SafeInstance != null)
            {
                if (CurrentBackgroundData.AmbienceName.IsNullOrEmpty()) {
                    SoundModule.StopAllAmbience();
                } else {
                    SoundModule.ChangeAmbience(CurrentBackgroundData.AmbienceName);
                }
            }

            // Legacy
            if (data.PresentationType == PresentationType.Legacy)
            {
                ChangeBackgroundInternalLegacy(data, enableMotion);
                return;
            }
            
            // Only the generated-layer container is shown. The legacy image container and the
            // backside container are hidden.
            layerContainerObj.SetActive(true);
            containerObj.SetActive(false);
            layerBackContainerObj.SetActive(false);
            ClearExistBGImageObject();

            List<string> texturePaths = new List<string>();
            // Each element contributes its texture path in list order. With no elements, the
            // single backgroundPath is used.
            bool hasElements = data.Elements.Count > 0;
            if (hasElements)
            {
                for (int i = 0; i < data.Elements.Count; i++)
                {
                    var texturePath = data.Elements[i].TexturePath;
                    texturePaths.Add(texturePath);
                }
            }
            else
            {
                texturePaths.Add(data.backgroundPath);
            }

            // With motion off, every presentation type is shown as static images at
            // BackgroundScale.
            if (enableMotion)
            {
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
                    // Legacy never reaches this switch because it returned earlier. The default
                    // branch treats any other value as static.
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

            mask.sprite = BundleResources.Load<Sprite>(data.maskPath);
            mask.color = data.maskColor;
            // The notch helper is refreshed after the mask sprite changes.
            NotchSupportHelper notchSupportHelper = mask.GetComponent<NotchSupportHelper>();
            if (notchSupportHelper != null)
            {
                notchSupportHelper.Refresh();
            }

            AddColorGradingCamera(data);

            // Both glow objects are looked up by scene path on each change. A missing object or a
            // missing Image is skipped.
            GameObject oppnentSideGlow = GameObjectEx.Find("Root/OppnentSideGlow");
            if (oppnentSideGlow != null)
            {
                Image glow = oppnentSideGlow.GetComponent<Image>();
                if (glow != null)
                {
                    glow.color = data.opponentGlow;
                }
            }

            GameObject mySideGlow = GameObjectEx.Find("Root/MySideGlow");
            if (mySideGlow != null)
            {
                Image glow = mySideGlow.GetComponent<Image>();
                if (glow != null)
                {
                    glow.color = data.myGlow;
                }
            }
        }
        
        #region Legacy
        /// <summary>
        /// With elements, front layers under layerContainer scale and fade over back copies under
        /// layerBackContainer. Without elements, image1 and image2 show backgroundPath and their
        /// DOTweenAnimation components are switched on or off to match motion.
        /// </summary>
        private void ChangeBackgroundInternalLegacy(TextureData data, bool enableMotion)
        {
            if (data.Elements.Count > 0)
            {
                containerObj.SetActive(false);
                layerContainerObj.SetActive(true);
                layerBackContainerObj.SetActive(true);

                KillTweenOfBGImages();
                layerContainer.ClearChildren();
                layerBackContainer.ClearChildren();

                // The back copy of element 0 is built before the loop, because every later layer
                // copies its size and position.
                GameObject baseObjectZero = new GameObject("base layer0", typeof(RectTransform));
                baseObjectZero.transform.SetParent(layerBackContainer);
                baseObjectZero.transform.localPosition = Vector3.zero;
                baseObjectZero.transform.localScale = new Vector3(data.Elements[0].TargetScale, data.Elements[0].TargetScale, data.Elements[0].TargetScale);
                baseObjectZero.transform.localRotation = Quaternion.identity;
                Image baseImageZero = baseObjectZero.AddComponent<Image>();
                baseImageZero.sprite = BundleResources.Load<Sprite>(data.Elements[0].TexturePath);
                baseImageZero.SetNativeSize();

                RectTransform baseRectZero = (RectTransform) baseObjectZero.transform;
                baseRectZero.sizeDelta = image1.rectTransform.sizeDelta;
                // Legacy layers use the component's pivot field, not the entry's Pivot.
                baseRectZero.SetPivot(pivot);
                baseRectZero.localPosition = image1.rectTransform.localPosition;


                // One sequence drives all elements. Join makes each element's tweens run in
                // parallel from its start.
                Sequence sq = DOTween.Sequence();
                
                for (int i = 0; i < data.Elements.Count; i++)
                {
                    BackgroundElement element = data.Elements[i];

                    GameObject newObj = new GameObject("layer" + i, typeof(RectTransform));
                    newObj.transform.SetParent(layerContainer);
                    newObj.transform.localPosition = Vector3.zero;
                    newObj.transform.localScale = Vector3.one;
                    newObj.transform.localRotation = Quaternion.identity;

                    Image image = newObj.AddComponent<Image>();
                    image.sprite = BundleResources.Load<Sprite>(element.TexturePath);
                    // Front layers start at startAlpha and scale 1. With motion off they stay that
                    // way.
                    image.color = new Color(1, 1, 1, startAlpha);

                    RectTransform rect = (RectTransform) newObj.transform;
                    rect.sizeDelta = baseRectZero.sizeDelta;
                    rect.SetPivot(pivot);
                    rect.localPosition = baseRectZero.localPosition;

                    var targetScale = new Vector3(data.Elements[i].TargetScale, data.Elements[i].TargetScale, data.Elements[i].TargetScale);

                    GameObject backObj;
                    // Every element after the first gets its own back copy at its TargetScale.
                    // Element 0 reuses the base layer built above.
                    if (i > 0)
                    {
                        backObj = new GameObject("base layer" + i, typeof(RectTransform));
                        backObj.transform.SetParent(layerBackContainer);
                        backObj.transform.localPosition = Vector3.zero;
                        backObj.transform.localScale = targetScale;
                        backObj.transform.localRotation = Quaternion.identity;
    
                        Image backImage = backObj.AddComponent<Image>();
                        backImage.sprite = BundleResources.Load<Sprite>(data.Elements[i].TexturePath);
                        backImage.SetNativeSize();

                        RectTransform backRect = (RectTransform) backObj.transform;
                        backRect.sizeDelta = baseRectZero.sizeDelta;
                        backRect.SetPivot(pivot);
                        backRect.localPosition = baseRectZero.localPosition;
                    }
                    else
                    {
                        backObj = baseObjectZero;
                    }


                    if (enableMotion)
                    {
                        // A TargetScale of about 1 gets no tween. Its front layer is simply shown
                        // fully opaque.
                        if (element.TargetScale.Approximately(1f))
                        {
                            image.color = Color.white;
                        }
                        else
                        {
                            // The front layer grows from 1 to TargetScale over scaleDuration with
                            // an out-quad ease.
                            var tweenerA = rect.DOScale(element.TargetScale, scaleDuration);
                            tweenerA.SetEase(Ease.OutQuad);
                            sq.Join(tweenerA);
                            // A handler is added for each tweened element. At the end of each loop
                            // it resets that element's back copy to TargetScale and then grows it
                            // by 1.3/1.2 over a quarter of scaleDuration. For example, a target of
                            // 1.2 rises to 1.3.
                            sq.onStepComplete += () =>
                            {
                                backObj.transform.localScale = targetScale;
                                backObj.transform.DOScale(targetScale * 1.3f / 1.2f, scaleDuration / 4).SetEase(Ease.OutQuad);
                            };
                            
                            // A fade is added only when the front layers start translucent.
                            if (startAlpha < 1)
                            {
                                var tweenerB = image.DOFade(1, fadeDuration);
                                tweenerB.SetEase(Ease.OutQuad);
                                sq.Join(tweenerB);
                            }
                        }
                    }
                }

                if (enableMotion)
                {
                    // The sequence repeats forever. It is keyed by layerContainer's own hash,
                    // which KillTweenOfBGImages reaches because the container is included in its
                    // walk.
                    sq.SetLoops(-1);
                    ActiveTweenPool.Instance.Add(layerContainer.GetHashCode(), sq);
                }
            }
            else
            {
                layerContainerObj.SetActive(false);
                layerBackContainerObj.SetActive(false);
                containerObj.SetActive(true);

                image1.sprite = BundleResources.Load<Sprite>(data.backgroundPath);
                image2.sprite = image1.sprite;

                // Both container images need a DOTweenAnimation component. Motion only enables or
                // disables it.
                if (!enableMotion)
                {
                    image1.GetComponent<DOTweenAnimation>().enabled = false;
                    image2.GetComponent<DOTweenAnimation>().enabled = false;
                }
                else
                {
                    image1.GetComponent<DOTweenAnimation>().enabled = true;
                    image2.GetComponent<DOTweenAnimation>().enabled = true;
                }
            }


            // These steps repeat the mask, color grading and glow handling of the non-legacy path,
            // because that path returns before reaching them.
            mask.sprite = BundleResources.Load<Sprite>(data.maskPath);
            mask.color = data.maskColor;
            NotchSupportHelper notchSupportHelper = mask.GetComponent<NotchSupportHelper>();
            if (notchSupportHelper != null)
            {
                notchSupportHelper.Refresh();
            }

            if (SystemInfo.supports3DTextures)
            {
                var colorGrading = gameCamera.GetOrAddComponent<ColorGradingCamera>();
                colorGrading.SetColorMap(BundleResources.Load<Texture2D>(data.colorMapPath), data.gradient, data.gradientStrength);
            }
            else
            {
                var colorGrading = gameCamera.GetComponent<ColorGradingCamera>();
                if (colorGrading != null)
                {
                    colorGrading.SetActive(false);
                }

                Debug.LogWarning("The device does not support 3D texture.");
            }

            GameObject oppnentSideGlow = GameObjectEx.Find("Root/OppnentSideGlow");
            if (oppnentSideGlow != null)
            {
                var glow = oppnentSideGlow.GetComponent<Image>();
                if (glow != null)
                {
                    glow.color = data.opponentGlow;
                }
            }

            GameObject mySideGlow = GameObjectEx.Find("Root/MySideGlow");
            if (mySideGlow != null)
            {
                var glow = mySideGlow.GetComponent<Image>();
                if (glow != null)
                {
                    glow.color = data.myGlow;
                }
            }
        }
        #endregion

        /// <summary>
        /// Change background by index of background data
        /// </summary>
        private void ChangeBackgroundByIndex(int index)
        {
            // An out-of-range index, which includes any index into an empty list, is ignored
            // without changing anything.
            if (index < 0 || index >= data.Count)
            {
                return;
            }

            // Motion follows the user's battlefield-background-motion graphics setting.
            var shouldActiveMotion = GraphicsConfig.GetConfigValue(GraphicsConfigModule.ConfigType
                .BattlefieldBackgroundMotion).GetValueBool();
            ChangeBackgroundInternal(data[index], shouldActiveMotion);
        }

        /// <summary>
        /// Change background by name of background data
        /// </summary>
        public bool ChangeBackground(string newBgName)
        {
            var shouldActiveMotion = GraphicsConfig.GetConfigValue(GraphicsConfigModule.ConfigType
                .BattlefieldBackgroundMotion).GetValueBool();
            // The first entry whose name equals newBgName, case-sensitively, is applied. If none
            // matches, entry 0 is applied and false is returned so the caller can tell that a
            // fallback happened.
            foreach (var item in data)
            {
                if (item.name == newBgName)
                {
                    ChangeBackgroundInternal(item, shouldActiveMotion);
                    return true;
                }
            }

            ChangeBackgroundInternal(data[0], shouldActiveMotion);
            return false;
        }

        public void RenderNow()
        {
            // Records the overlay's own active state so that the capture can hide it and then
            // restore it exactly.
            var isActive = cutsceneOverlay.gameObject.activeSelf;

            var grt = gameObject.GetOrAddComponent<GraphicRenderTexture>();
            RectTransform rect = gameObject.GetComponent<RectTransform>();
            
            // When notch support is on, the rect's offsets are set from the notch margins times
            // MarginRatio before capture. These offsets stay in place after the call.
            if(NotchSupport.Enabled) {
                var notchSupport = transform.GetComponentInParent<NotchSupport>();
                if(notchSupport != null) {
                    rect.offsetMin = -new Vector2(notchSupport.MarginRight, notchSupport.MarginBottom) * notchSupport.MarginRatio;
                    rect.offsetMax = new Vector2(notchSupport.MarginLeft, notchSupport.MarginTop) * notchSupport.MarginRatio;
                }
            }

            grt.Target = rect;
            // Makes the main camera current before the render-texture capture.
            Camera.SetupCurrent(Camera.main);
            
            cutsceneOverlay.gameObject.SetActive(false);
            grt.RenderNow();
            cutsceneOverlay.gameObject.SetActive(isActive);
        }

        public void CoverOverlay()
        {
            // Shows the overlay and hides the ScreenEffect object found by name under the root.
            // That object must exist.
            cutsceneOverlay.gameObject.SetActive(true);
            
            var screenEffect = transform.root.FindChildByName("ScreenEffect").gameObject;
            screenEffect.SetActive(false);
        }
            
        /// <summary>
        /// Returns the fade tween so callers can chain or await it. Without isCustomStart, the fade
        /// starts from the overlay's current alpha.
        /// </summary>
        public Tween ControlOverlay(float endAlpha, float duration, bool isCustomStart, float startAlpha, Action onComplete)
        {
            var screenEffect = transform.root.FindChildByName("ScreenEffect").gameObject;
            screenEffect.SetActive(true);
            cutsceneOverlay.gameObject.SetActive(true);

            if (isCustomStart)
            {
                cutsceneOverlay.color = cutsceneOverlay.color.OverrideAlpha(startAlpha);
            }

            // onComplete runs before the overlay is hidden, and the overlay is hidden only when
            // fading to about zero. A fade to 0.5 leaves it active.
            var sequence = cutsceneOverlay.DOFade(endAlpha, duration).OnComplete(() =>
            {
                onComplete?.Invoke();
                
                if (endAlpha.Approximately(0))
                {
                    cutsceneOverlay.gameObject.SetActive(false);
                }
            });
            
            return sequence;
        }

        #region Handler & Callback
        [UnityHandler]
        void Awake()
        {
            // Registers with GameSystem. OnDestroy unregisters only while GameSystem is still
            // initialized.
            GameSystem.RegisterObject(this);
        }

        [UnityHandler]
        void OnDestroy()
        {
            if (GameSystem.IsInitialized)
                GameSystem.UnregisterObject(this);
        }

        [UnityHandler]
        void Start()
        {
            // The first background is built in Start, using entry 0 if the list is non-empty.
            Initialize();
        }

        [Handler]
        void OnHandle(GraphicsConfigModule.GraphicsConfigChangedBroadcast msg)
        {
            // Only the motion setting triggers a rebuild. It re-applies the current entry with the
            // new flag, replacing all generated layers and tweens.
            if (msg.ConfigType == GraphicsConfigModule.ConfigType.BattlefieldBackgroundMotion)
            {
                var shouldActiveMotion = msg.ConfigValue.GetValueBool();
                ChangeBackgroundInternal(CurrentBackgroundData, shouldActiveMotion);
            }
        }

        /// <summary>
        /// Inspector value drawer that returns the path unchanged. The type parameter only
        /// separates sprite fields from texture fields.
        /// </summary>
        private static string OnInspectImagePath<T>(string value, GUIContent label) where T : UnityEngine.Object
        {
            return value;
        }

        private void OnChangeBackground()
        {
        }
        
        /// <summary>
        /// One image layer of an entry. TargetScale is read only by the legacy path.
        /// </summary>
        [System.Serializable]
        public class BackgroundElement
        {
            [CustomValueDrawer("OnInspectSpritePath")]
            public string TexturePath;
            [LabelText("TargetScale(Legacy)")]
            public float TargetScale = 1;

            private static string OnInspectSpritePath(string value, GUIContent label)
            {
                return BattlefieldBackground.OnInspectImagePath<Sprite>(value, label);
            }
        }

        [System.Serializable]
        public class TextureData
        {
            /// <summary>
            /// Matched exactly by ChangeBackground.
            /// </summary>
            public string name;
            /// <summary>
            /// If non-empty, these paths replace backgroundPath for every presentation type.
            /// </summary>
            public List<BackgroundElement> Elements;
            [CustomValueDrawer("OnInspectSpritePath")]
            public string backgroundPath;
            [CustomValueDrawer("OnInspectSpritePath")]
            public string maskPath;
            public Color maskColor = Color.white;
            [CustomValueDrawer("OnInspectTexturePath")]
            public string colorMapPath;
            public Gradient gradient;
            public float gradientStrength = 1;
            /// <summary>
            /// With UseLegacyPivot, this is added to image1's local position. Otherwise it is the
            /// anchored position from the top centre.
            /// </summary>
            public Vector2 Offset;
            public Color opponentGlow = Color.white;
            public Color myGlow = Color.white;
            [CustomValueDrawer("OnInspectSpritePath")]
            public string defaultCharacterBoxBackgroundPath;

            [EnumToggleButtons]
            public PresentationType PresentationType;
            public string AmbienceName;
            
            // Legacy
            public bool UseLegacyPivot = true;
            [MinValue(0)]
            [MaxValue(1)]
            public Vector2 Pivot = new(.29f, .56f);
            
            // Static
            [ShowIf("PresentationType", PresentationType.Static, true)]
            public float BackgroundScale = 1f;
            
            // Yoyo
            [ShowIf("PresentationType", PresentationType.Yoyo, true)]
            public float YoyoStartScale = 1f;
            [ShowIf("PresentationType", PresentationType.Yoyo, true)]
            public float YoyoEndScale = 3f;
            [ShowIf("PresentationType", PresentationType.Yoyo, true)]
            public Ease YoyoScaleEase = Ease.InOutQuart;
            [ShowIf("PresentationType", PresentationType.Yoyo, true)]
            public float YoyoDuration = 5f;
            
            // Zoom and Fade
            [ShowIf("PresentationType", PresentationType.ZoomAndFade, true)]
            public float ZoomStartScale = 1f;
            [ShowIf("PresentationType", PresentationType.ZoomAndFade, true)]
            public float ZoomEndScale = 3f;
            [ShowIf("PresentationType", PresentationType.ZoomAndFade, true)]
            public Ease ScaleEase = Ease.InQuart;
            [ShowIf("PresentationType", PresentationType.ZoomAndFade, true)]
            public Ease FadeEase = Ease.InCubic;
            [ShowIf("PresentationType", PresentationType.ZoomAndFade, true)]
            public float ZoomDuration = 10f;
            [ShowIf("PresentationType", PresentationType.ZoomAndFade, true)]
            [Range(0, 1)]
            public float FadeTiming = 0.8f;
            [ShowIf("PresentationType", PresentationType.ZoomAndFade, true)]
            public int NumTunnellingImages = 3;
            
            private static string OnInspectSpritePath(string value, GUIContent label)
            {
                return BattlefieldBackground.OnInspectImagePath<Sprite>(value, label);
            }

            private static string OnInspectTexturePath(string value, GUIContent label)
            {
                return BattlefieldBackground.OnInspectImagePath<Texture2D>(value, label);
            }
        }

        public enum PresentationType
        {
            /// <summary>
            /// Legacy takes its own path in ChangeBackgroundInternalLegacy. The other three values
            /// choose the generated-layer builder.
            /// </summary>
            Legacy,
            Static,
            Yoyo,
            ZoomAndFade,
        }

        #endregion
    }
}
