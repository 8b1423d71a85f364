/*
 * Shows one character in a cutscene panel: a figure sprite, a localized name, and a background
 * that is a solid color, a given image or the current duel battlefield's background. One of the
 * public Initialize overloads must run first. Both lead into a private Initialize that sizes the
 * box from a template, computes an off-screen resting point, applies per-character offset data,
 * starts a looping idle scale tween stored in ActiveTweenPool under the figure image's hash code,
 * and builds a face pivot. Each later animation locks CutsceneController under a named key,
 * divides its configured duration by the controller's time scale, and frees the lock in its
 * tween's completion callback. The pooled idle tween is shared state: animations look it up, pause
 * or kill it, then resume or replace it when they finish.
 */
using System;
using System.Collections.Generic;
using EvtaRel.Data;
using ZenviRen.AssetBundle;
using ZenviRen.CommonTools;
using ZenviRen.Data;
using ZenviRen.Data.DB;
using ZenviRen.DuelScene;
using ZenviRen.DuelScene.BattlefieldBackground;
using ZenviRen.Localization;
using ZenviRen.Sound;
using ZenviRen.UI.Modal;
using DG.Tweening;
using Melvezo;
using IxmeZa;
using SELRINOR.Network;
using UnityEngine;
using UnityEngine.UI;

namespace ZenviRen.Cutscene
{
    public partial class CharacterBox : MonoBehaviour
    {
        /// <summary>
        /// Holds the full name given at initialization, including any text after a backslash;
        /// offset and face data are looked up by it, and the value "Me" marks the player.
        /// </summary>
        public string Name { get; private set; }
        public RectTransform FigureTransform => figureImage.rectTransform;
        public RectTransform FacePivot { get; private set; }
        /// <summary>
        /// Half the box's width along local up, e.g. a box 400 wide gives (0, 200, 0); the height
        /// is not used.
        /// </summary>
        public Vector3 LocalCenterPosition => Vector3.up * gameObject.GetComponent<RectTransform>().rect.width * 0.5f;
        /// <summary>
        /// Read by CurrentPlacement as a CharacterBoxPlacement value, which chooses the corner the
        /// background anchors to.
        /// </summary>
        public int CharacterBoxIndex { get; set; }
        public CardDataImageResolution CharacterImageResolution { get; set; }

        private void Awake()
        {
            // Pairs with OnDestroy, which unregisters only while GameSystem is still initialized.
            GameSystem.RegisterObject(this);
        }

        private void OnDestroy()
        {
            if (GameSystem.IsInitialized)
            {
                GameSystem.UnregisterObject(this);
            }
        }

        /// <summary>
        /// Builds the box from a raw name and image path, with no card behind it, so the
        /// about-character button is hidden. A sprite that fails to load is replaced by the "Dummy"
        /// sprite.
        /// </summary>
        public void Initialize(string name, string imagePath, CharacterBoxTemplateData template)
        {
            aboutCharacterButton.SetActive(false);

            Name = name;

            // Only the text before the first backslash is used as the alias key, e.g. "Guard\2"
            // gives "Guard"; with no backslash the whole name is used.
            var endIndex = name.IndexOf("\\");
            endIndex = endIndex != -1 ? endIndex : name.Length;

            var image = BundleResources.Load<Sprite>(imagePath);
            if (image == null)
            {
                image = BundleResources.Load<Sprite>("Dummy");
            }
            Initialize(image, name.Substring(0, endIndex), template);
        }

        /// <summary> 카드와 알리아스 키를 통해 초기화 </summary>
        public void Initialize(CardData cardData, CharacterBoxTemplateData template)
        {
            // Wires the button to open the about-character modal for this card's name.
            aboutCharacterButton.onClick.AddListener(OnClickAboutCharacterButton);
            aboutCharacterButton.SetActive(true);

            Name = cardData.name;

            // The resolution reported by the loader is kept so other code can tell which image
            // resolution was loaded.
            var image = AssetBundleManager.LoadCardAsset<Sprite>(cardData.name, "character", out var resolution);
            CharacterImageResolution = resolution;

            Initialize(image, cardData.currentAliasKey, template);
        }

        /// <summary>
        /// Shared setup for both overloads. Name must already be set, because the offset data here
        /// and the face data below are looked up by it.
        /// </summary>
        private void Initialize(Sprite sprite, string aliasNameKey, CharacterBoxTemplateData template)
        {
            var data = CardDataRepository.FindCharacterBoxOffsetData(Name);
            this.template = template;
            // template has to be assigned first, because the off-screen computation reads it.
            InitializeOffscreenPosition();

            var rectTransform = gameObject.GetComponent<RectTransform>();
            rectTransform.sizeDelta = template.Size;
            // The box starts at its off-screen point; PlayAppearance later slides it into
            // template.LocalPosition.
            rectTransform.localPosition = offscreenPosition;

            // Because of short-circuiting, the battlefield background is only tried for the
            // Default type. For any other type, or when no battlefield sprite is found, the
            // character's offset-data color is used.
            if (template.BackgroundType != CharacterBoxBackgroundType.Default || TrySetBGAsBattlefieldBackground() == false)
            {
                ChangeToColorBackground(data.BackgroundColor);
            }

            nameText.font = FontManager.FindFont(
                LocalizationDataRepository.TargetLanguage,
                FontPurpose.Comics
            );

            // For the player, the server user name is shown when one is set; otherwise the alias
            // key is translated like any other character's.
            if (Name == "Me")
            {
                var server = GameSystem.FindModule<ServerDataModule>();
                if (!server.UserName.IsNullOrEmpty())
                {
                    nameText.CheckDefaultFont().text = server.UserName;
                }
                else
                {
                    nameText.SetTextTranslator(aliasNameKey);
                }
            }
            else
            {
                nameText.SetTextTranslator(aliasNameKey);
            }

            figureImage.sprite = sprite;
            // The figure is first brought to a fixed height, then scaled by the per-character
            // factor for the template's size class.
            figureImage.ResizeImageWithHeight(MagicNumbers.OLD_CARDIMAGE_HEIGHT);

            // Large and small templates read separate figure positions and scales from the same
            // offset data.
            SerializableVector2 figurePosition = template.IsLargeType
                ? data.FigurePositionLarge
                : data.FigurePositionSmall;
            figureImage.rectTransform.localScale = template.IsLargeType
                ? data.CharacterLargeScale.ToVector3()
                : data.CharacterSmallScale.ToVector3();
            figureImage.rectTransform.anchoredPosition = figurePosition;

            // The idle tween is built from the scale just applied, so it pulses around that scale.
            var idleTween = CreateIdleTween(
                figureImage.rectTransform,
                figureImage.rectTransform.localScale);

            // The key is the figure image's hash code; ChangeImage, ChangeCharacter and
            // PlayTransformationAs find the tween again by the same key.
            ActiveTweenPool.Instance.Add(figureImage.GetHashCode(), idleTween);

            var targetCardName = Name;
            // For the player, face data is looked up under the avatar name that
            // FindPlayerAvatarName writes back through ref, while Name itself stays "Me".
            if (targetCardName == "Me")
            {
                AssetBundleManager.FindPlayerAvatarName(ref targetCardName);
            }
            // The pivot is a child of the figure, so it follows the figure's position, scale and
            // idle pulse; GetSpeechBubbleOffset reads its world position.
            FacePivot = new GameObject("Face Pivot").AddComponent<RectTransform>();
            FacePivot.SetParent(figureImage.transform);
            FacePivot.localPosition = (
                CardDataRepository.FindCardViewFaceData(targetCardName).FacePosition.ToVector2()
                * MagicNumbers.OLDTOCARD_RATIO
            ).ToVector3();
            FacePivot.localRotation = Quaternion.identity;
            FacePivot.localScale = Vector3.one;
        }

        /// <summary>
        /// The target is a uniform scale equal to the configured idle scale times startScale.x. For
        /// example, an idle scale of 1.05 and a start x of 0.8 give 0.84 on every axis.
        /// </summary>
        private Tweener CreateIdleTween(RectTransform figure, Vector3 startScale)
        {
            var scaleHeight = CutsceneDataRepository.PresentationData.CharacterBoxIdleScale;
            var duration = CutsceneDataRepository.PresentationData.CharacterBoxIdleDuration;
            scaleHeight = scaleHeight * startScale.x;

            var idleTween = figure.DOScale(scaleHeight, duration);
            idleTween.SetEase(Ease.InOutQuad);
            // A loop count of -1 repeats forever, and Yoyo swings back and forth between the start
            // scale and the target.
            idleTween.SetLoops(-1, LoopType.Yoyo);
            // Jumps to a random point in the first cycle and keeps playing, so several boxes do
            // not pulse in step.
            idleTween.Goto(UnityEngine.Random.Range(0f, duration), true);

            return idleTween;
        }

        /// <summary>
        /// Pushes template.LocalPosition along VanishingDirection in steps of a quarter of the
        /// box's extent until the box's inner edge passes half the canvas extent. For example, with
        /// direction (1,0), a canvas 1920 wide (half 960), a box 400 wide (step 100) and a center x
        /// of 600, the inner edge is at 400. The loop stops at 600, the first step with 400 + total
        /// ≥ 960. Because it is a do-while, at least one step is always added.
        /// </summary>
        private void InitializeOffscreenPosition()
        {
            var gameScreenSize = gameObject.GetComponentInParent<Canvas>().GetSize();
            var groupWidthHalf = 0.5f * Math.Abs(
                Vector3.Dot(template.VanishingDirection, gameScreenSize));
            var groupWidthAmount = Math.Abs(
                Vector3.Dot(template.VanishingDirection, template.Size));
            var step = groupWidthAmount / 4f;

            // Distance from the canvas center to the box's inner edge along the vanishing axis:
            // the center's projected distance minus half the box's extent.
            var offset = Math.Abs(Vector2.Dot(
                template.VanishingDirection,
                template.LocalPosition + template.RectCenter)) - (0.5f * groupWidthAmount);

            var totalOffset = 0f;
            do
            {
                totalOffset += step;
            } while (offset + totalOffset < groupWidthHalf);

            offscreenPosition = template.LocalPosition + (totalOffset * template.VanishingDirection);
        }

        /// <summary>
        /// A null sprite is ignored and the current background sprite stays.
        /// </summary>
        public void ChangeBGSpriteTo(Sprite sprite)
        {
            if (sprite == null)
            {
                return;
            }

            Background.Image.ChangeSpriteTo(sprite);
        }

        public void ChangeBGColorTo(Color color)
        {
            // Background is set during Initialize, so these helpers need Initialize to have run.
            Background.Image.ChangeColorTo(color);
        }

        /// <summary>
        /// Wraps the same backgroundImage with a new background object; unlike the image and
        /// battlefield variants, it does not realign or resize it.
        /// </summary>
        public void ChangeToColorBackground(Color color)
        {
            Background = new CharacterBoxColorBackground(backgroundImage, color);
        }

        /// <summary>
        /// Does nothing when no battlefield sprite is available, so the old background stays.
        /// </summary>
        public void ChangeToBattlefieldBackground()
        {
            var backgroundSprite = GetBattlefieldBackgroundSprite();
            if (backgroundSprite != null)
            {
                Background = new CharacterBoxBattlefieldBackground(backgroundImage, backgroundSprite);
                ChangeBGColorTo(Color.white);
                OverlapBGCornerAndPlacement();
            }
        }

        public void ChangeToImageBackground(Sprite sprite)
        {
            Background = new CharacterBoxImageBackground(backgroundImage, sprite);
            ChangeBGColorTo(Color.white);
            OverlapBGCornerAndPlacement();
        }

        /// <summary>
        /// Cross-fades the figure to a sprite loaded from a path. A copy of the figure fades in
        /// while the original fades out. On completion the original takes the sprite and the copy's
        /// native size, the copy is destroyed, the paused idle tween resumes and the lock is freed.
        /// If the path does not load, the "Dummy" card asset is used.
        /// </summary>
        public void ChangeImage(string imagePath)
        {
            var duration = CutsceneDataRepository.PresentationData.CharacterBoxChangeImageDuration;
            // A faster cutscene shortens the fade, e.g. 0.6 s at TimeScale 2 becomes 0.3 s.
            duration /= CutsceneController.TimeScale;
            CutsceneController.Lock("CharacterBox.ChangeImage");

            // This relies on the idle tween registered by Initialize under the figure's hash code.
            var idleTween = ActiveTweenPool.Instance.FindTween(figureImage.GetHashCode());
            idleTween.Pause();

            var sprite = BundleResources.Load<Sprite>(imagePath);
            if (sprite == null)
            {
                sprite = AssetBundleManager.LoadCardAsset<Sprite>("Dummy", "character");
            }

            CharacterImageResolution = CardDataImageInfo.CurrentImageResolution;
            // The copy shares the figure's parent and components, so it overlays the figure at the
            // same spot and scale.
            var newImage = Instantiate(figureImage, figureImage.transform.parent);
            newImage.sprite = sprite;
            newImage.SetNativeSize();
            newImage.color = new Color(1, 1, 1, 0);
            newImage.DOFade(1, duration).SetEase(Ease.Linear);

            var tween = figureImage.DOFade(0, duration);
            tween.SetEase(Ease.Linear);
            tween.OnComplete(() =>
            {
                figureImage.sprite = sprite;
                figureImage.color = Color.white;
                // The size is taken from the copy, because SetNativeSize computed it there.
                figureImage.rectTransform.sizeDelta = newImage.rectTransform.sizeDelta;

                Destroy(newImage.gameObject);
                idleTween.Play();
                CutsceneController.Free("CharacterBox.ChangeImage");
            });
        }

        /// <summary> 캐릭터 박스의 캐릭터를 변경한다. </summary>
        public void ChangeCharacter(CardData cardData)
        {
            // Swaps the shown character with a cross-fade. Name, face pivot and offset data switch
            // at once. The name text types out the translated alias, and a color background tweens
            // to the new character's color. The figure copy carries the new sprite, height and
            // position. On completion the figure takes the new position, size, scale and sprite,
            // and a fresh idle tween is built for the new scale.
            var duration = CutsceneDataRepository.PresentationData.CharacterBoxChangeImageDuration;
            duration /= CutsceneController.TimeScale;
            CutsceneController.Lock("CharacterBox.ChangeCharacter");

            this.Name = cardData.name;
            var data = CardDataRepository.FindCharacterBoxOffsetData(cardData.name);

            // Only color backgrounds follow the new character; image and battlefield backgrounds
            // stay as they are.
            if (Background.BackgroundType() == CharacterBoxBackgroundType.Color)
            {
                Background.Image.ImageComponent.DOColor(data.BackgroundColor, duration).SetEase(Ease.Linear);
            }

            // The text is translated up front, because DOText animates literal text rather than a
            // translator key.
            var aliasKey = LocalizationDataRepository.TranslateText(cardData.currentAliasKey);
            nameText.DOText(aliasKey, duration).SetEase(Ease.Linear);

            FacePivot.localPosition = (
                CardDataRepository.FindCardViewFaceData(this.Name).FacePosition.ToVector2()
                * MagicNumbers.OLDTOCARD_RATIO
            ).ToVector3();

            var idleTween = ActiveTweenPool.Instance.FindTween(figureImage.GetHashCode());
            // The tween is killed rather than paused, because the figure's base scale is about to
            // change and a replacement is created in the completion callback.
            idleTween.Kill();

            SerializableVector2 figurePosition = template.IsLargeType
                ? data.FigurePositionLarge
                : data.FigurePositionSmall;
            Vector3 figureScale = template.IsLargeType
                ? data.CharacterLargeScale.ToVector3()
                : data.CharacterSmallScale.ToVector3();

            var sprite =
                AssetBundleManager.LoadCardAsset<Sprite>(
                    cardData.name, "character", out var resolution);
            CharacterImageResolution = resolution;

            var newImage = Instantiate(figureImage, figureImage.transform.parent);
            newImage.sprite = sprite;
            // The copy gets the new sprite at the fixed height and at the new position, but keeps
            // the old scale until the swap.
            newImage.ResizeImageWithHeight(MagicNumbers.OLD_CARDIMAGE_HEIGHT);
            newImage.rectTransform.anchoredPosition = figurePosition;

            newImage.color = new Color(1, 1, 1, 0);
            newImage.DOFade(1, duration).SetEase(Ease.Linear);

            var tween = figureImage.DOFade(0, duration);
            tween.SetEase(Ease.Linear);
            tween.OnComplete(() =>
            {
                figureImage.rectTransform.anchoredPosition = figurePosition;
                figureImage.rectTransform.sizeDelta = newImage.rectTransform.sizeDelta;
                figureImage.rectTransform.localScale = figureScale;
                figureImage.sprite = sprite;
                figureImage.color = Color.white;
                Destroy(newImage.gameObject);

                var newIdleTween = CreateIdleTween(figureImage.rectTransform, figureScale);
                ActiveTweenPool.Instance.Add(figureImage.GetHashCode(), newIdleTween);
                CutsceneController.Free("CharacterBox.ChangeCharacter");
            });

            // Loki Character Box VFX Play
            if (cardData.name == "LokiLaufeyson")
            {
                // Plays two extra one-shot effects for this one card: one on the box itself and
                // one on the figure's parent. Each is reset to the parent's center with identity
                // rotation and unit scale.
                EffectTool.PlayOnce("Prefabs/FX/Fx_Duel_LokiGlow_01", transform, true, effect =>
                {
                    var effectTransform = effect.GetComponent<RectTransform>();
                    effectTransform.anchoredPosition = Vector3.zero;
                    effectTransform.localRotation = Quaternion.identity;
                    effectTransform.localScale = Vector3.one;
                });
                EffectTool.PlayOnce("Prefabs/FX/Fx_Duel_LokiGlow_FigureFront", figureImage.transform.parent, true, effect =>
                {
                    var effectTransform = effect.GetComponent<RectTransform>();
                    effectTransform.anchoredPosition = Vector3.zero;
                    effectTransform.localRotation = Quaternion.identity;
                    effectTransform.localScale = Vector3.one;
                });
            }
        }

        public void ResizeBGTo(Vector2 size)
        {
            Background.Image.ResizeTo(size);
        }

        /// <summary>
        /// Enum.IsDefined matches the int against declared values only, so any undeclared number,
        /// such as a negative index, falls back to LeftTop.
        /// </summary>
        public CharacterBoxPlacement CurrentPlacement()
        {
            if (Enum.IsDefined(typeof(CharacterBoxPlacement), CharacterBoxIndex))
            {
                return (CharacterBoxPlacement)CharacterBoxIndex;
            }
            else
            {
                // NOTE: 기본 값
                return CharacterBoxPlacement.LeftTop;
            }
        }

        /// <summary>
        /// Morphs the box into another template's size and vertical position, and recomputes the
        /// off-screen point so a later PlayDisappearance leaves from the new layout. If the size
        /// class stays the same, the idle tween is paused and resumed. If it changes, the figure's
        /// scale is tweened, the old idle tween is killed and a new one is built at the new scale.
        /// </summary>
        public void PlayTransformationAs(CharacterBoxTemplateData template)
        {
            var duration = CutsceneDataRepository.PresentationData.CharacterBoxTransformDuration;
            var ease = CutsceneDataRepository.PresentationData.CharacterBoxTransformEase;
            duration /= CutsceneController.TimeScale;
            CutsceneController.Lock("CharacterBox.PlayTransformationAs");

            // This must be read before this.template is overwritten on the next line, or the
            // comparison would always be true.
            var sameSizeTemplate = template.IsLargeType == this.template.IsLargeType;

            this.template = template;
            InitializeOffscreenPosition();

            var data = CardDataRepository.FindCharacterBoxOffsetData(Name);

            var rectTransform = gameObject.GetComponent<RectTransform>();
            var idleTween = ActiveTweenPool.Instance.FindTween(figureImage.GetHashCode());
            if (sameSizeTemplate)
            {
                idleTween.Pause();
            }
            else
            {
                idleTween.Kill();
            }

            // The about-character button is disabled during the animation and re-enabled in the
            // completion callback.
            aboutCharacterButton.enabled = false;

            var sequence = DOTween.Sequence();
            sequence.Join(rectTransform.DOSizeDelta(template.Size, duration));
            // Only the Y position moves, and the configured ease applies only to this move; the
            // other joined tweens keep their default ease.
            sequence.Join(rectTransform.DOLocalMoveY(template.LocalPosition.y, duration)
                .SetEase(ease));

            SerializableVector2 figurePosition = template.IsLargeType
                ? data.FigurePositionLarge
                : data.FigurePositionSmall;

            var figureScale = template.IsLargeType
                ? data.CharacterLargeScale.ToVector3()
                : data.CharacterSmallScale.ToVector3();

            // In the same-size case the scale is left alone, so the paused idle tween can resume
            // from where it stopped.
            if (!sameSizeTemplate)
            {
                sequence.Join(figureImage.rectTransform.DOScale(figureScale, duration));
            }
            sequence.Join(figureImage.rectTransform.DOAnchorPos(figurePosition, duration));

            sequence.OnComplete(() =>
            {
                if (sameSizeTemplate)
                {
                    idleTween.Play();
                }
                else
                {
                    var newIdleTween = CreateIdleTween(figureImage.rectTransform, figureScale);
                    ActiveTweenPool.Instance.Add(figureImage.GetHashCode(), newIdleTween);
                }

                aboutCharacterButton.enabled = true;
                CutsceneController.Free("CharacterBox.PlayTransformationAs");
            });
        }

        /// <summary>
        /// Snaps the box to its off-screen point and slides it into the template position. The
        /// page-turn sound plays right away, not on arrival.
        /// </summary>
        public void PlayAppearance()
        {
            var duration = CutsceneDataRepository.PresentationData.CharacterBoxAppearDuration;
            var ease = CutsceneDataRepository.PresentationData.CharacterBoxAppearEase;
            duration /= CutsceneController.TimeScale;
            CutsceneController.Lock("CharacterBox.PlayAppearance");

            aboutCharacterButton.enabled = false;

            this.transform.localPosition = offscreenPosition;
            var tween = transform.DOLocalMove(template.LocalPosition, duration);
            tween.SetEase(ease);
            tween.OnComplete(() =>
            {
                aboutCharacterButton.enabled = true;
                CutsceneController.Free("CharacterBox.PlayAppearance");
            });
            SoundModule.PlaySoundGroup("UI_Comicbook_turn");
        }

        /// <summary>
        /// Same slide with explicit endpoints; the callback runs before the button is re-enabled
        /// and the lock is freed. It uses the same lock key as the other overload.
        /// </summary>
        public void PlayAppearance(Vector3 from, Vector3 to, Action callback)
        {
            var duration = CutsceneDataRepository.PresentationData.CharacterBoxAppearDuration;
            var ease = CutsceneDataRepository.PresentationData.CharacterBoxAppearEase;
            duration /= CutsceneController.TimeScale;
            CutsceneController.Lock("CharacterBox.PlayAppearance");

            aboutCharacterButton.enabled = false;

            this.transform.localPosition = from;
            var tween = transform.DOLocalMove(to, duration);
            tween.SetEase(ease);
            tween.OnComplete(() =>
            {
                callback?.Invoke();
                aboutCharacterButton.enabled = true;
                CutsceneController.Free("CharacterBox.PlayAppearance");
            });
            SoundModule.PlaySoundGroup("UI_Comicbook_turn");
        }

        /// <summary>
        /// Snaps to the template position, slides out to the off-screen point with an InQuart ease,
        /// then destroys the whole box. The lock is freed before Destroy, and OnDestroy then
        /// unregisters from GameSystem.
        /// </summary>
        public void PlayDisappearance()
        {
            var duration = CutsceneDataRepository.PresentationData.CharacterBoxDisappearDuration;
            var ease = CutsceneDataRepository.PresentationData.CharacterBoxDisappearEase;
            duration /= CutsceneController.TimeScale;
            CutsceneController.Lock("CharacterBox.PlayDisappearance");

            aboutCharacterButton.enabled = false;

            this.transform.localPosition = template.LocalPosition;
            var tween = transform.DOLocalMove(offscreenPosition, duration);
            tween.SetEase(Ease.InQuart);
            tween.OnComplete(() =>
            {
                CutsceneController.Free("CharacterBox.PlayDisappearance");
                Destroy(gameObject);
            });
        }

        /// <summary>
        /// Shakes the figure while tinting it red, then yellow, then back to white, each tint
        /// taking a third of the duration, e.g. 0.2 s each for 0.6 s. Only the color sequence frees
        /// the lock, and it ends at the same time as the shake.
        /// </summary>
        public void PlayDamaged()
        {
            var duration = CutsceneDataRepository.PresentationData.CharacterBoxHitDuration;
            var strength = CutsceneDataRepository.PresentationData.CharacterBoxHitStrength;
            duration /= CutsceneController.TimeScale;
            CutsceneController.Lock("CharacterBox.PlayDamaged");

            // DOShakePosition arguments: vibrato 10, randomness 90, no snapping, and the shake
            // fades out toward the end.
            figureImage.rectTransform.DOShakePosition(
                duration, new Vector3(strength, strength), 10, 90, false, true);

            var sequence = DOTween.Sequence();
            sequence.Append(figureImage.DOColor(Color.red, duration / 3));
            sequence.Append(figureImage.DOColor(Color.yellow, duration / 3));
            sequence.Append(figureImage.DOColor(Color.white, duration / 3));
            sequence.OnComplete(() =>
            {
                CutsceneController.Free("CharacterBox.PlayDamaged");
            });
        }

        public void OnClickAboutCharacterButton()
        {
            // Auto-proceed is turned off so the cutscene does not move on while the modal is open.
            CutsceneController.OffAutoProceed();

            new ModalModule.OpenAboutCharacter
            {
                CardName = Name,
                IsRelativeCardPopup = true,
            }.Dispatch();
        }

        /// <summary>
        /// Chooses where PlayEffectInsideBox attaches an effect. Mask means the figure's parent,
        /// beside the figure. Figure means the figure itself, so the effect follows its scale and
        /// idle pulse.
        /// </summary>
        public enum EffectParent
        {
            Mask,
            Figure,
        }

        /// <summary>
        /// A parent that is still null, from a value not handled by the switch, makes the call
        /// return without playing anything. The two PlayOnce calls differ only in the third
        /// argument, false for looping effects and true otherwise.
        /// </summary>
        public void PlayEffectInsideBox(string effectPath, EffectParent parent, Vector2 position, bool muteSound, bool isLoop)
        {
            Transform _parent = null;
            switch (parent)
            {
                case EffectParent.Mask:
                    _parent = figureImage.transform.parent;
                    break;
                case EffectParent.Figure:
                    _parent = figureImage.transform;
                    break;
            }

            if (_parent == null)
            {
                return;
            }

            var effect = isLoop
                ? EffectTool.PlayOnce(effectPath, _parent, false, null, null, muteSound)
                : EffectTool.PlayOnce(effectPath, _parent, true, null, null, muteSound);

            var effectTransform = effect.GetComponent<RectTransform>();
            effectTransform.anchoredPosition = position;

            // Moving the effect to the last sibling draws it over everything else under the same
            // parent.
            effect.transform.SetAsLastSibling();
        }

        /// <summary>
        /// Returns a speech bubble point in the box's local space, next to the face and offset away
        /// from it. The horizontal sign comes from which half of the viewport the face is on, and
        /// the vertical sign is +1 for large templates and -1 for small ones. For example, a face
        /// on the right half of a large box gives sign (1, 1), so the offset is applied as (-x,
        /// -y). If there is no main camera, the first camera in the scene is used.
        /// </summary>
        public Vector3 GetSpeechBubbleOffset()
        {
            var mainCamera = CameraEx.main;
            if (mainCamera == null)
            {
                mainCamera = Camera.allCameras[0];
            }

            var vector = mainCamera.WorldToViewportPoint(this.FacePivot.position) - new Vector3(0.5f, 0.5f);
            var offset = PresentationDataRepository.Data.Common.SpeechBubbleOffset;
            var sign = new Vector2(Mathf.Sign(vector.x), template.IsLargeType ? 1f : -1f);
            return transform.InverseTransformPoint(this.FacePivot.position) + Vector3.Scale(-sign, offset);
        }

        /// <summary>
        /// Affects every UIEffect under the box, including those on card effect objects added by
        /// SetCardFx.
        /// </summary>
        public void ControlGrayScale(bool isOn)
        {
            var uiEffects = gameObject.GetComponentsInChildren<UIEffect>();
            foreach (var uiEffect in uiEffects)
            {
                uiEffect.UseGrayscale = isOn;
            }
        }

        /// <summary>
        /// Rebuilds the card's overlay effects under the "FxRoot" child. The root is cleared first,
        /// so repeated calls replace the old effects, and a card with no Fx data leaves it empty.
        /// fxUseList must hold one flag per Fx entry; on a count mismatch an error is logged and
        /// nothing is added.
        /// </summary>
        public void SetCardFx(string cardName, List<bool> fxUseList)
        {
            GameObject fxRoot = gameObject.FindChildByName("FxRoot");
            fxRoot.transform.ClearChildren();

            var cardViewData = CardDataRepository.FindCardDetailViewData(cardName);

            if (cardViewData.Fx != null)
            {
                var fx = BundleResources.Load<GameObject>("Prefabs/Cutscene/CharacterBox_FX");

                if (fxUseList.Count != cardViewData.FxCount)
                {
                    Debug.LogError(string.Format("{0}의 fx 데이터 숫자가 맞지 않습니다", cardName));
                    return;
                }

                for (int i = 0; i < cardViewData.Fx.Length; i++)
                {
                    if (fxUseList[i])
                    {
                        var fxData = cardViewData.Fx[i];

                        var fxObject = Instantiate(fx, fxRoot.transform);
                        var fxImage = fxObject.GetComponent<Image>();
                        // The path is split into a card name and an asset kind for LoadCardAsset,
                        // the same pair as the (card name, "character") loads above.
                        var spriteData = fxData.Path.Split(Separator.DIRECTORY_SEPARATORS);

                        fxImage.sprite = AssetBundleManager.LoadCardAsset<Sprite>(spriteData[0], spriteData[1]);
                        fxImage.ResizeImageWithHeight(MagicNumbers.OLD_CARDIMAGE_HEIGHT);
                        fxObject.GetComponent<UIEffect>().BlendMode = fxData.BlendMode;
                        // The world position is copied from the figure, so each effect lines up
                        // with it.
                        fxObject.transform.position = figureImage.transform.position;
                    }
                }
            }
        }

        /// <summary>
        /// Returns whether the battlefield background was applied; Initialize falls back to a color
        /// background on false.
        /// </summary>
        private bool TrySetBGAsBattlefieldBackground()
        {
            var sprite = GetBattlefieldBackgroundSprite();
            if (sprite != null)
            {
                Background = new CharacterBoxBattlefieldBackground(backgroundImage, sprite);
                ChangeBGColorTo(Color.white);
                OverlapBGCornerAndPlacement();
                return true;
            }
            return false;
        }

        /// <summary>
        /// Returns null if there is no duel scene module, no current background data, or no default
        /// character-box sprite for it.
        /// </summary>
        private Sprite GetBattlefieldBackgroundSprite()
        {
            var battleScene = GameSystem.FindModule<DuelSceneMainModule>();
            if (battleScene != null)
            {
                var background = battleScene.Background;
                var bgTextureData = background.CurrentBackgroundData;
                if (bgTextureData != null)
                {
                    var bgSprite = LoadDefaultBGSpriteFrom(bgTextureData);
                    if (bgSprite != null)
                    {
                        return bgSprite;
                    }
                }
            }
            return null;
        }

        private Sprite LoadDefaultBGSpriteFrom(TextureData bgTextureData)
        {
            return BundleResources.Load<Sprite>(bgTextureData.defaultCharacterBoxBackgroundPath);
        }

        private void AlignBGAnchorAsPlacement()
        {
            var placement = CurrentPlacement();
            Background.Image.AlignAnchorAs(placement);
        }

        /// <summary>
        /// Enlarges the background texture by BG_SCALE_UP_FACTOR, anchors it to the corner given by
        /// the current placement, resizes it and clears any tint to white.
        /// </summary>
        private void OverlapBGCornerAndPlacement()
        {
            var size = Background.Image.TextureSize() * BG_SCALE_UP_FACTOR;
            AlignBGAnchorAsPlacement();
            ResizeBGTo(size);
            ChangeBGColorTo(Color.white);
        }
    }
}
