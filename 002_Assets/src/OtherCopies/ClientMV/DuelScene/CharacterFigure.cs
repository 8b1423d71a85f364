/*
 * Loads a card's billboard sprite into a character figure's main image and its glow image, then
 * runs the figure's tweened effects: shake, looping idle scale, selection glow fades, damage blink
 * and destroy/mask effects. Initialize gives each image its own material copy, and shader property
 * calls later in the file only change that copy. The ImageScale setter keeps the glow at 1.2 times
 * the image scale. OnDestroy destroys both material copies and kills the idle tween.
 */
using ClientMV.AssetBundle;
using ClientMV.CommonTools;
using static ClientMV.Data.DB;
using ClientMV.GraphicsConfigModule;
using ClientMV.Presentation;
using DG.Tweening;
using Melvezo;
using IxmeZa;
using UnityEngine;
using UnityEngine.UI;

namespace ClientMV.DuelScene
{
    public partial class CharacterFigure : MonoBehaviour
    {
        #region Properties

        public Material DefaultImageMaterial { get; private set; }
        public Material DefaultGlowMaterial { get; private set; }

        /// <summary>
        /// Cleared by TurnOffSelectedGlow, which returns early when it is already false so a second
        /// call starts no new fade.
        /// </summary>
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

        #endregion

        #region MonoBehaviour

        [UnityHandler]
        private void Awake()
        {
            GameSystem.RegisterObject(this);
        }

        [UnityHandler]
        private void OnDestroy()
        {
            GameSystem.UnregisterObject(this);

            Destroy(DefaultImageMaterial);
            Destroy(DefaultGlowMaterial);

            if (idleTween != null)
                idleTween.Kill();
        }

        #endregion

        public void Initialize(string cardName, Vector3 imageScale, Vector2 rectPosition)
        {
            Image.SetActive(false);
            Glow.SetActive(false);

            var cardBillboard = AssetBundleManager.LoadCardAsset<Sprite>(cardName, "billboard");
            Image.sprite = cardBillboard;
            Glow.sprite = cardBillboard;
            Image.type = Image.Type.Simple;

            Image.fillAmount = 0.0f;

            // Instantiate copies the material, so SetFloat and keyword changes on Image.material
            // affect only this figure; DontSave keeps the copy out of saved scenes.
            DefaultImageMaterial = Instantiate(Image.material);
            DefaultImageMaterial.hideFlags = HideFlags.DontSave;
            Image.material = DefaultImageMaterial;

            DefaultGlowMaterial = Instantiate(Glow.material);
            DefaultGlowMaterial.hideFlags = HideFlags.DontSave;
            Glow.material = DefaultGlowMaterial;
            // The glow starts fully transparent; TurnOnSelectedGlow fades it in from alpha 0.
            Glow.color = new Color(1.0f, 1.0f, 1.0f, 0.0f);

            // Base scale for the idle animation, which resets to it and scales relative to it.
            initialScale = Transform.localScale;

            // Runs before ImageScale is applied below, so the measured image height uses the scale
            // present at this point.
            InitializeBillboards();

            ImageScale = imageScale;
            RefreshGlowImageScale();

            Transform.GetComponent<RectTransform>().anchoredPosition = rectPosition;
        }

        private void InitializeBillboards()
        {
            var charSize = Slot.GetSize();

            Vector3[] corners = new Vector3[4];
            Image.rectTransform.GetWorldCorners(corners);
            // GetWorldCorners fills bottom-left then top-left first, so this is the image's
            // world-space height.
            float height = (corners[1] - corners[0]).magnitude;

            // Turns the billboard to face the same way as the camera, using the camera's up axis.
            Billboard.transform.LookAt(Billboard.transform.position + gameCamera.transform.forward, gameCamera.transform.up);
            Billboard.transform.Translate(new Vector3(0.0f, height * 0.5f));
            // World-space offset from the slot size: for a size of (10, 5) this moves +1 on x and
            // -2 on z.
            Billboard.transform.Translate(new Vector3(charSize.x / 10.0f, 0.0f, -charSize.y * 4.0f / 10.0f), Space.World);
        }

        public void RefreshGlowImageScale()
        {
            // Z is forced to 1: an ImageScale of (2, 2, 2) gives a glow scale of (2.4, 2.4, 1).
            Glow.rectTransform.localScale = (ImageScale * 1.2f).OverrideZ(1.0f);
        }

        public Tween RequestShake(float duration, float shakeStrength, int shakeVibrato)
        {
            // Returns null while a shake is already playing or when duration is not positive, so
            // callers must handle a null tween.
            if (onShakePlaying == false && duration > 0f)
            {
                onShakePlaying = true;

                var characterShake = DOTween.Sequence();
            
                characterShake.Append(Image.transform.DOShakePosition(duration, shakeStrength: shakeStrength, vibrato: shakeVibrato, fadeOut: true));
                characterShake.AppendCallbackFix(() => onShakePlaying = false);

                return characterShake;
            }
            else
                return null;
        }

        public Tween CreateMaterialPropertyTween(float start, float end, float duration, string propertyName)
        {
            // Writes the start value at once, so the material holds it even before the tween's
            // first update.
            Image.material.SetFloat(propertyName, start);

            return start.ToFloat(end, duration, t => Image.material.SetFloat(propertyName, t));
        }

        public void StartIdleAnimation()
        {
            var idleScale = initialScale * PresentationDataRepository.Data.Character.CharacterIdleScale;
            var idleEase = PresentationDataRepository.Data.Character.CharacterIdleEase;
            var idleDuration = PresentationDataRepository.Data.Character.CharacterIdleDuration;

            // Delay is the time left until the next 2×duration cycle boundary since level load,
            // plus a random 0 to 29 thirtieths of a cycle: duration 1 and 3.5 s since load give
            // 0.5, plus 0.4 when the random pick is 6.
            var idleTime = idleDuration * 2f - Time.timeSinceLevelLoad % (idleDuration * 2f) + idleDuration * 2f / 30f * Random.Range(0, 30);

            // Resets the scale so a restart begins from the base scale and not from a mid-loop
            // scale.
            Transform.localScale = initialScale;
            idleTween = Transform.DOScale(idleScale, idleDuration).SetEase(idleEase).SetLoops(-1, LoopType.Yoyo).
                        SetDelay(idleTime);
        }

        public void StopIdleAnimation()
        {
            if (idleTween != null)
                idleTween.Kill();
        }

        [Handler]
        private void OnQualityChanged(GraphicsConfigChangedBroadcast msg)
        {
            if (msg.ConfigType == ConfigType.CharacterScaling)
            {
                // The character-scaling graphics option turns the idle loop off or on.
                if (msg.ConfigValue.GetValueBool() == false)
                    StopIdleAnimation();
                else
                    StartIdleAnimation();
            }
        }

        public void TurnOnSelectedGlow()
        {
            // Kill does not run OnComplete, so a fade-out still in flight cannot deactivate the
            // glow after it is turned on again.
            ClearGlowTween();

            Glow.SetActive(true);
            Glow.color = Glow.color.OverrideAlpha(0.0f);

            glowTween = Glow.DOFade(1.0f, 0.15f);
            SelectedGlowActive = true;

            Holder.Add(glowTween);
        }

        public void TurnOffSelectedGlow()
        {
            if (SelectedGlowActive == false)
                return;

            ClearGlowTween();

            glowTween = Glow.DOFade(0.0f, 0.15f);
            // The glow is deactivated only after the fade-out finishes.
            glowTween.OnComplete(() => Glow.SetActive(false));
            SelectedGlowActive = false;

            Holder.Add(glowTween);
        }

        private void ClearGlowTween()
        {
            if (glowTween != null)
                glowTween.Kill();
        }

        public Tween CreateDamagedColorBlink(float duration)
        {
            var damageBlink = DOTween.Sequence();
            // Each colour or overlay phase lasts a third of duration: 0.9 gives 0.3 s phases.
            var loopDuration = duration / 3f;

            damageBlink.Join(Image.DOColor(Color.white, loopDuration));
            damageBlink.AppendCallbackFix(() => SetActiveOverlayColor(true));
            // CreateOverlayColorTween writes its start value to the material as soon as it is
            // built.
            damageBlink.Join(CreateOverlayColorTween(0f, 1f, loopDuration));

            damageBlink.Append(Image.DOColor(Color.red, loopDuration));
            damageBlink.Join(CreateOverlayColorTween(1f, 0f, loopDuration));
            damageBlink.AppendCallbackFix(() => SetActiveOverlayColor(false));

            return damageBlink;
        }

        private void SetActiveOverlayColor(bool active)
        {
            if (active)
            {
                Image.material.SetFloat("_UseOverlayColor", 1.0f);
                Image.material.EnableKeyword("USE_OVERLAY_COLOR");
            }
            else
            {
                Image.material.SetFloat("_UseOverlayColor", 0.0f);
                Image.material.DisableKeyword("USE_OVERLAY_COLOR");
                // Restores the white tint, because the blink's colour tween ends on red.
                Image.color = Color.white;
            }
        }

        private Tween CreateOverlayColorTween(float start, float end, float duration)
        {
            return CreateMaterialPropertyTween(start, end, duration, "_OverlayRatio");
        }

        public void ApplyMask()
        {
            // The sprite comes from the character's card name, not from the name passed to
            // Initialize.
            var cardBillboard = AssetBundleManager.LoadCardAsset<Sprite>(Character.Card.Name, "billboard");
            var maskFx = DirectorTool.PlayOnce("Prefabs/FX/Fx_Duel_FigureMask_N", Billboard);
            // Later UI siblings draw on top, so the mask effect renders just above this figure.
            maskFx.transform.SetSiblingIndex(Transform.GetSiblingIndex() + 1);
            maskFx.transform.FindChildByName<Image>("ImageMask").sprite = cardBillboard;

            // Copies the billboard's Glow child under this figure, fades it in over one second and
            // draws it first, behind the other children.
            var originGlow = Object.Instantiate(Billboard.FindChildByName("Glow"), Transform);
            var originGlowImage = originGlow.GetComponent<Image>();
            originGlowImage.color = originGlowImage.color.OverrideAlpha(0.0f);
            originGlowImage.DOFade(1.0f, 1.0f);
            originGlow.SetAsFirstSibling();

            originGlow.SetActive(true);

            // Ownership passes to the character: the mask effect is despawned and the glow copy
            // destroyed there.
            Character.AddDespawnObject(maskFx.gameObject);
            Character.AddDestroyObject(originGlow.gameObject);
        }

        public void PlayDestroy()
        {
            EffectTool.PlayOnce("Prefabs/FX/Fx_Billboard_Break_Morph_V2", Transform);
        }
    }
}
