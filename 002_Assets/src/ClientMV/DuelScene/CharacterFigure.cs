/*
 * Builds a card character's figure: loads its billboard sprite, gives the image and glow their own
 * material copies, and places the billboard above the card slot facing the game camera. Initialize
 * must run before the other calls, because it creates the material copies, stores the base scale
 * and sets the glow scale. After that, other code asks for DOTween tweens for shaking,
 * shader-property fades, damage blinks, the idle scale loop and the selection glow. The idle loop
 * also starts and stops when the character-scaling graphics option changes.
 */
using System;
using ClientMV.AssetBundle;
using ClientMV.CommonTools;
using static ClientMV.Data.DB;
using ClientMV.Presentation;
using Melvezo;
using DG.Tweening;
using DG.Tweening.Core;
using IxmeZa;
using UnityEngine;
using UnityEngine.UI;

namespace ClientMV.DuelScene
{
    public class CharacterFigure : MonoBehaviour
    {
        [SceneObject("./Figure")]
        [HideInInspector]
        public Transform Transform;

        [SceneObject("./Figure/Image")]
        [HideInInspector]
        public Image Image;

        [SceneObject("./Figure/Glow")]
        [HideInInspector]
        public Image Glow;

        [SceneObject("./Billboard")]
        [HideInInspector]
        public Transform Billboard;
        
        [SceneObject("./")]
        [HideInInspector]
        public Character Character;
        
        [SceneObject("Root/GameCamera")]
        Camera gameCamera;

        /// <summary>
        /// Base scale of Transform, stored in Initialize; the idle loop scales from it and resets
        /// to it on each start.
        /// </summary>
        Vector3 initialScale;

        public Material DefaultImageMaterial { get; private set; }
        public Material DefaultGlowMaterial { get; private set; }

        public bool SelectedGlowActive { get; private set; }

        public Vector3 ImageScale
        {
            get
            {
                return Image.rectTransform.localScale;
            }
            set
            {
                Image.rectTransform.localScale = value;
                RefreshGlowImageScale();
            }
        }

        [UnityHandler]
        void Awake()
        {
            GameSystem.RegisterObject(this);
        }

        /// <summary>
        /// The materials were created with Instantiate in Initialize, so this figure owns them and
        /// must destroy them here.
        /// </summary>
        [UnityHandler]
        void OnDestroy()
        {
            GameSystem.UnregisterObject(this);
            Destroy(DefaultImageMaterial);
            Destroy(DefaultGlowMaterial);

            if (idleTween != null)
            {
                idleTween.Kill();
            }
        }

        /// <summary>
        /// Image and Glow stay hidden after this; later calls such as TurnOnSelectedGlow turn them
        /// on.
        /// </summary>
        public void Initialize(string cardName, Vector3 imageScale, Vector2 rectPosition)
        {
            Image.SetActive(false);
            Glow.SetActive(false);

            var sprite = AssetBundleManager.LoadCardAsset<Sprite>(cardName, "billboard");
            Image.sprite = sprite;
            Glow.sprite = sprite;
            Image.type = Image.Type.Simple;
            Image.fillAmount = 0;

            // The copies keep per-figure SetFloat and keyword changes off the material the images
            // started with.
            DefaultImageMaterial = Instantiate(Image.material);
            DefaultImageMaterial.hideFlags = HideFlags.DontSave;
            Image.material = DefaultImageMaterial;
            DefaultGlowMaterial = Instantiate(Glow.material);
            DefaultGlowMaterial.hideFlags = HideFlags.DontSave;
            Glow.material = DefaultGlowMaterial;

            Glow.color = new Color(1f, 1f, 1f, 0f);

            initialScale = Transform.localScale;

            // Runs before ImageScale is set, so the billboard offset uses the image's height at
            // its earlier scale.
            InitializeBillboards();

            ImageScale = imageScale;
            RefreshGlowImageScale();

            RectTransform rt = Transform.GetComponent<RectTransform>();
            rt.anchoredPosition = rectPosition;
        }

        /// <summary>
        /// The billboard turns to face the camera's forward direction. It moves up half the image's
        /// world height in its own space, then moves in world space. Example: a slot size of (10,
        /// 20) moves it +1 on x and -8 on z.
        /// </summary>
        void InitializeBillboards()
        {
            var cardSlotSize = Slot.GetSize();
            var m_Corners = new Vector3[4];
            Image.rectTransform.GetWorldCorners(m_Corners);
            float height = (m_Corners[1] - m_Corners[0]).magnitude;

            Billboard.transform.LookAt(Billboard.transform.position + gameCamera.transform.forward, gameCamera.transform.up);
            Billboard.transform.Translate(new Vector3(0, height * 0.5f));
            Billboard.transform.Translate(new Vector3(cardSlotSize.x / 10, 0, -cardSlotSize.y * 4f / 10), Space.World);
        }

        public void RefreshGlowImageScale()
        {
            // An image scale of (1,1,1) gives the glow (1.2,1.2,1): 20% larger on x and y, with z
            // kept at 1.
            Glow.rectTransform.localScale = (ImageScale * 1.2f).OverrideZ(1f);
        }

        /// <summary>
        /// Returns null while a shake is running or when duration is not positive, so callers must
        /// check the result. The flag clears only when the sequence reaches its final callback.
        /// </summary>
        public Tween RequestShake(float duration, float shakeStrength, int shakeVibrato)
        {
            if (!onShakePlaying && duration > 0f)
            {
                onShakePlaying = true;
                var tween = DOTween.Sequence();
                tween.Append(Image.transform.DOShakePosition(duration, shakeStrength, shakeVibrato));
                tween.AppendCallbackFix(() => onShakePlaying = false);
                return tween;
            }

            return null;
        }

        public Tween CreateMaterialPropertyTween(float start, float end, float duration, string propertyName)
        {
            // The start value is written at once, so the material shows it before the tween's
            // first update.
            Image.material.SetFloat(propertyName, start);
            return DOTweenEx.ToFloat(start, end, duration, (t) => Image.material.SetFloat(propertyName, t));
        }

        public void StartIdleAnimation()
        {
            Vector3 scale = initialScale * PresentationDataRepository.Data.Character.CharacterIdleScale;
            Ease ease = PresentationDataRepository.Data.Character.CharacterIdleEase;
            float duration = PresentationDataRepository.Data.Character.CharacterIdleDuration;

            // 0 ~ (scale) ~ 0 의 2배 주기로 반복하며, 각 캐릭터마다 최대 1번주기 위상차이를 갖는다.
            float phaseOffset = (duration * 2) - UnityEngine.Time.timeSinceLevelLoad % (duration * 2) + (duration * 2 / 30 * UnityEngine.Random.Range(0, 30));

            
            Transform.localScale = initialScale;
            idleTween = Transform.DOScale(scale, duration).SetEase(ease).SetLoops(-1, LoopType.Yoyo).SetDelay(phaseOffset);
        }

        public void StopIdleAnimation()
        {
            if (idleTween != null)
            {
                idleTween.Kill();
            }
        }

        [Handler]
        void OnQualityChanged(GraphicsConfigModule.GraphicsConfigChangedBroadcast msg)
        {
            if(msg.ConfigType == GraphicsConfigModule.ConfigType.CharacterScaling)
            {
                // True starts the idle loop; false kills it and leaves the scale wherever the
                // tween stopped.
                bool useIdle = msg.ConfigValue.GetValueBool();
                if(!useIdle)
                {
                    StopIdleAnimation();
                }
                else
                {
                    StartIdleAnimation();
                }
            }
        }

        public void TurnOnSelectedGlow()
        {
            // Killing a running fade-out stops its OnComplete from hiding Glow right after it is
            // turned back on.
            ClearGlowTween();

            Glow.SetActive(true);
            Glow.color = Glow.color.OverrideAlpha(0);

            glowTween = Glow.DOFade(1, 0.15f);
            SelectedGlowActive = true;

            Holder.Add(glowTween);
        }
        public void TurnOffSelectedGlow()
        {
            // The early return skips a fade-out when the glow is already off.
            if (!SelectedGlowActive)
                return;
            
            ClearGlowTween();

            glowTween = Glow.DOFade(0, 0.15f);
            glowTween.OnComplete(() => Glow.SetActive(false));
            SelectedGlowActive = false;

            Holder.Add(glowTween);
        }

        private void ClearGlowTween()
        {
            if (glowTween != null)
            {
                glowTween.Kill();
            }
        }

        Tween idleTween;
        Tween glowTween;

        bool onShakePlaying;

        /// <summary>
        /// The image tints toward white while the shader overlay ratio rises. It then tints toward
        /// red while the ratio falls. Each step takes a third of duration; for example, 0.9 gives
        /// 0.3.
        /// </summary>
        public Tween CreateDamagedColorBlink(float duration)
        {
            var tween = DOTween.Sequence();

            var dur = duration / 3f;
            tween.Join(Image.DOColor(Color.white, dur));
            tween.AppendCallbackFix(() => OverlayColorSetActive(true));
            tween.Join(CreateOverlayColorTween(0f, 1f, dur));
            tween.Append(Image.DOColor(Color.red, dur));
            tween.Join(CreateOverlayColorTween(1f, 0f, dur));
            tween.AppendCallbackFix(() => OverlayColorSetActive(false));

            return tween;
        }

        void OverlayColorSetActive(bool active)
        {
            // Both the float and the shader keyword change together. Turning off also resets
            // Image.color to white, which clears the red left by the blink.
            if (active)
            {
                Image.material.SetFloat("_UseOverlayColor", 1.0f);
                Image.material.EnableKeyword("USE_OVERLAY_COLOR");
            }
            else
            {
                Image.material.SetFloat("_UseOverlayColor", 0.0f);
                Image.material.DisableKeyword("USE_OVERLAY_COLOR");
                Image.color = Color.white;
            }
        }

        /// <summary>
        /// Drives the shader's _OverlayRatio through CreateMaterialPropertyTween, which writes the
        /// start value at once.
        /// </summary>
        Tween CreateOverlayColorTween(float start, float end, float duration)
        {
            return CreateMaterialPropertyTween(start, end, duration, "_OverlayRatio");
        }

        /// <summary>
        /// Loads the card's billboard sprite into the effect's ImageMask child. The effect is
        /// parented to Billboard, and its sibling index comes from one past the figure's own index.
        /// </summary>
        public void ApplyMask()
        {
            string name = Character.Card.Name;
            Sprite sprite = AssetBundleManager.LoadCardAsset<Sprite>(name, "billboard");
            var effect = DirectorTool.PlayOnce("Prefabs/FX/Fx_Duel_FigureMask_N", Billboard);
            effect.transform.SetSiblingIndex(Transform.GetSiblingIndex() + 1);
            var mask = effect.transform.FindChildByName<Image>("ImageMask");
            mask.sprite = sprite;

            Transform glow = Billboard.FindChildByName("Glow");
            // The Glow clone becomes Figure's first child, so UI draws it behind the figure image.
            // It fades in from alpha 0 over one second.
            var glowGlone = GameObject.Instantiate(glow, Transform);
            var glowImg = glowGlone.GetComponent<Image>();
            glowImg.color = glowImg.color.OverrideAlpha(0.0f);
            glowImg.DOFade(1f, 1f);
            glowGlone.SetAsFirstSibling();
            glowGlone.SetActive(true);


            // Character now owns both objects: the effect is despawned and the clone destroyed
            // with it.
            Character.AddDespawnObject(effect.gameObject);
            Character.AddDestroyObject(glowGlone.gameObject);
        }

        public void PlayDestroy()
        {
            // The break effect plays on the figure Transform, not on the billboard.
            EffectTool.PlayOnce("Prefabs/FX/Fx_Billboard_Break_Morph_V2", Transform, true);
        }
    }
}
