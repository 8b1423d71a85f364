/*
 * Drives one character panel in a cutscene: it builds the panel from a named image or a card
 * record, picks a colour, battlefield or image backdrop, and plays its enter, exit, resize, hit
 * and image-swap animations with DOTween. Every public animation takes its duration from the
 * cutscene presentation data, divides it by CutsceneController.TimeScale, locks the cutscene under
 * a method-specific key and frees the same key when its tween completes. The figure's looping idle
 * pulse lives in ActiveTweenPool under figureImage.GetHashCode(), so any method that swaps or
 * rescales the figure must pause, kill or re-register that entry. One Initialize overload must run
 * before any other member, because it sets the template, offscreen position, background and
 * FacePivot that the rest reads.
 */
using System;
using System.Collections.Generic;
using ClientMV.AssetBundle;
using ClientMV.CommonTools;
using ClientMV.Data;
using ClientMV.DuelScene;
using ClientMV.Localization;
using ClientMV.Sound;
using ClientMV.UI.Modal;
using DG.Tweening;
using Melvezo;
using IxmeZa;
using SELRINOR.Network;
using UnityEngine;
using UnityEngine.UI;


namespace ClientMV.Cutscene
{
    public class CharacterBox : MonoBehaviour
    {
        public string Name { get; private set; }
        
        public RectTransform FigureTransform { get { return figureImage.rectTransform; } }
        public RectTransform FacePivot { get; private set; }
        /// <summary>
        /// Returns x and z as zero and y as half the box's rect width, so a box 400 wide gives (0,
        /// 200, 0).
        /// </summary>
        public Vector3 LocalCenterPosition
        {
            get
            {
                var rect = gameObject.GetComponent<RectTransform>();
                return new Vector3(0f, rect.rect.width * 0.5f, 0f);
            }
        }
        /// <summary>
        /// Cast to CharacterBoxPlacement by CurrentPlacement, which decides which corner the
        /// backdrop anchors to.
        /// </summary>
        public int CharacterBoxIndex { get; set; }
        public CardDataImageResolution CharacterImageResolution { get; set; }
        
        [SceneObject("./Name")]
        Text nameText;
        [SceneObject("./Mask/Back")]
        Image backgroundImage;
        [SceneObject("./Mask/Figure")]
        Image figureImage;
        [SceneObject("./InfoButton")]
        Button aboutCharacterButton;
        
        /// <summary>
        /// Replaced by each ChangeTo*Background call; ChangeBG* and ResizeBGTo act on whichever
        /// backdrop is current.
        /// </summary>
        public CharacterBoxBackground Background;
        
        /// <summary>
        /// Current layout; Initialize and PlayTransformationAs replace it, and the offscreen
        /// position is always recomputed from it right after.
        /// </summary>
        CharacterBoxTemplateData template;
        Vector3 offscreenPosition;
        /// <summary>
        /// The backdrop is drawn at 120% of its texture size, so a 512x512 texture becomes
        /// 614.4x614.4.
        /// </summary>
        const float BG_SCALE_UP_FACTOR = 1.20f;
        
        void Awake()
        {
            GameSystem.RegisterObject(this);
        }


        void OnDestroy()
        {
            // Unregistration is skipped once GameSystem no longer reports itself initialized.
            if (GameSystem.IsInitialized)
                GameSystem.UnregisterObject(this);
        }
        
        /// <summary>
        /// Used for non-card characters: the info button stays hidden and no click listener is
        /// added.
        /// </summary>
        public void Initialize(string name, string imagePath, CharacterBoxTemplateData template_)
        {
            aboutCharacterButton.SetActive(false);

            Name = name;

            // A backslash ends the part used as the text key, so "Hero\Alt" gives the key "Hero"
            // and a name without one is used whole; Name keeps the full string, so offset and face
            // lookups use it with the suffix.
            var ignoreCostumeStartPassword = name.IndexOf("\\");
            var ignoreCostumePassword = ignoreCostumeStartPassword == -1 ? name.Length : ignoreCostumeStartPassword;

            var sprite = BundleResources.Load<Sprite>(imagePath);
            // A missing image falls back to the "Dummy" sprite so the figure is never left empty.
            if (sprite == null)
                sprite = BundleResources.Load<Sprite>("Dummy");
            Initialize(sprite, name.Substring(0, ignoreCostumePassword), template_);
        }

        
        /// <summary>
        /// Card-backed boxes get the info button, which opens the about-character modal for Name;
        /// each call adds another listener.
        /// </summary>
        public void Initialize(EvtaRel.Data.CardData cardData, CharacterBoxTemplateData template_)
        {
            aboutCharacterButton.onClick.AddListener(OnClickAboutCharacterButton);
            aboutCharacterButton.SetActive(true);

            Name = cardData.name;
            CardDataImageResolution resolution;
            var sprite = AssetBundleManager.LoadCardAsset<Sprite>(cardData.name, "character",
                out resolution);
            CharacterImageResolution = resolution;
            
            Initialize(sprite, cardData.currentAliasKey, template_);
        }


        /// <summary>
        /// Shared tail of both public overloads; Name must already be set because the offset, face
        /// and "Me" checks read it.
        /// </summary>
        void Initialize(Sprite sprite, string aliasNameKey, CharacterBoxTemplateData template_)
        {
            var bgOffset = DB.CardDataRepository.FindCharacterBoxOffsetData(Name);

            template = template_;
            // Must follow the template assignment, since the offscreen distance is computed from
            // the new template.
            InitializeOffscreenPosition();

            var transform = gameObject.GetComponent<RectTransform>();
            transform.sizeDelta = template.Size;
            transform.localPosition = offscreenPosition;

            // A battlefield template falls back to the colour backdrop when no battlefield sprite
            // can be loaded; any other type goes straight to colour.
            if (template.BackgroundType != CharacterBoxBackgroundType.BattlefieldBackground
                || TrySetBGAsBattlefieldBackground() == false)
                ChangeToColorBackground(bgOffset.BackgroundColor);

            nameText.font = FontManager.FindFont(DB.LocalizationDataRepository.TargetLanguage, FontPurpose.Comics);
            
            // The local player's box shows the server user name when one is known, otherwise the
            // translated alias key.
            if (Name == "Me")
            {
                var serverDataModule = GameSystem.FindModule<ServerDataModule>();
                if(string.IsNullOrEmpty(serverDataModule.UserName) == false)
                    nameText.CheckDefaultFont().text = serverDataModule.UserName;
                else
                    nameText.SetTextTranslator(aliasNameKey);
            }
            else
            {
                nameText.SetTextTranslator(aliasNameKey);
            }
            
            figureImage.sprite = sprite;
            figureImage.ResizeImageWithHeight(MagicNumbers.OLD_CARDIMAGE_HEIGHT);

            // Large and small templates have separate figure offsets and scales in the
            // per-character offset data.
            var figurePosition = template_.IsLargeType ? bgOffset.FigurePositionLarge : bgOffset.FigurePositionSmall;
            figureImage.rectTransform.localScale =
                template_.IsLargeType ? bgOffset.CharacterLargeScale.ToVector3() : bgOffset.CharacterSmallScale.ToVector3();
            figureImage.rectTransform.anchoredPosition = figurePosition;
            
            var tweener = CreateIdleTween(figureImage.rectTransform, figureImage.rectTransform.localScale);
            // Registered under the figure image's hash code; ChangeImage, ChangeCharacter and
            // PlayTransformationAs find the tween by that same key.
            ActiveTweenPool.Instance.Add(figureImage.GetHashCode(), tweener);

            var cardName = Name;

            // The player's own box looks up face data under the avatar name, which
            // FindPlayerAvatarName writes into cardName.
            if (cardName == "Me")
                AssetBundleManager.FindPlayerAvatarName(ref cardName);
            
            // FacePivot is a child of the figure, so it follows the figure's position, scale and
            // idle pulse; GetSpeechBubbleOffset reads its world position.
            var go = new GameObject("Face Pivot");
            FacePivot = go.AddComponent<RectTransform>();
            FacePivot.SetParent(figureImage.transform);
            FacePivot.localPosition = DB.CardDataRepository.FindCardViewFaceData(cardName).FacePosition.ToVector2() * MagicNumbers.OLDTOCARD_RATIO;
            FacePivot.localRotation = Quaternion.identity;
            FacePivot.localScale = Vector3.one;
        }

        /// <summary>
        /// Builds an endless yoyo pulse between startScale and a target scale taken from
        /// startScale.x alone, so an idle factor of 1.05 on a start x of 0.8 pulses to a uniform
        /// 0.84.
        /// </summary>
        Tweener CreateIdleTween(RectTransform figure, Vector3 startScale)
        {
            var scale = DB.CutsceneDataRepository.PresentationData.CharacterBoxIdleScale;
            var dur = DB.CutsceneDataRepository.PresentationData.CharacterBoxIdleDuration;
            scale *= startScale.x;
            var tweener = figure.DOScale(scale, dur)
                .SetEase(Ease.InOutQuad)
                .SetLoops(-1, LoopType.Yoyo);
            // Jumping to a random point in the first cycle keeps boxes created together out of
            // phase.
            tweener.Goto(UnityEngine.Random.Range(0f, dur), true);
            return tweener;
        }
        
        /// <summary>
        /// Steps the box outward along VanishingDirection in quarter-box increments until it clears
        /// the canvas half-size. Example with direction (1,0), canvas width 1920, box width 400 and
        /// centre x 500: target 960, step 100, edge distance 500-200=300; the loop adds 100 until
        /// 300+offset reaches 960, stopping at 700.
        /// </summary>
        void InitializeOffscreenPosition()
        {
            var parentCanvas = gameObject.GetComponentInParent<Canvas>();
            var canvasToOffscreenDist = 0.5f * Math.Abs(Vector3.Dot(template.VanishingDirection, parentCanvas.GetSize()));
            var boxProjectionToVanishingDirection = Math.Abs(Vector3.Dot(template.VanishingDirection, template.Size));
            var edgeOffset = boxProjectionToVanishingDirection / 4f;
            var distanceToEdge = Math.Abs(Vector2.Dot(template.VanishingDirection,
                                     template.LocalPosition + template.RectCenter))
                                 - 0.5f * boxProjectionToVanishingDirection;
            var offset = 0f;
            // A do-while, so the box always moves at least one step even when it already lies past
            // the target distance.
            do
            {
                offset += edgeOffset;
            } while (distanceToEdge + offset < canvasToOffscreenDist);

            offscreenPosition = template.LocalPosition + offset * template.VanishingDirection;
        }
        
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
            Background.Image.ChangeColorTo(color);
        }

        /// <summary>
        /// Replaces the backdrop object; the colour backdrop gets no corner alignment or resize.
        /// </summary>
        public void ChangeToColorBackground(Color color)
        {
            Background = new CharacterBoxColorBackground(backgroundImage, color);
        }
        /// <summary>
        /// When no battlefield sprite is available the current backdrop is left as it was.
        /// </summary>
        public void ChangeToBattlefieldBackground()
        {
            var bgSprite = GetBattlefieldBackgroundSprite();
            if (bgSprite != null)
            {
                Background = new CharacterBoxBattlefieldBackground(backgroundImage, bgSprite);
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
        /// Cross-fades the figure to a new image: a clone fades in over the original while the
        /// original fades out, then the original takes the new sprite and size and the clone is
        /// destroyed.
        /// </summary>
        public void ChangeImage(string imagePath)
        {
            var duration = DB.CutsceneDataRepository.PresentationData.CharacterBoxChangeImageDuration;
            // A higher TimeScale shortens the animation, so 0.6 s at TimeScale 2 runs 0.3 s.
            duration /= CutsceneController.TimeScale;

            CutsceneController.Lock("CharacterBox.ChangeImage");
            var idleTween = ActiveTweenPool.Instance.FindTween(figureImage.GetHashCode());
            // The idle pulse is only paused, because the figure's scale does not change here; it
            // resumes in the completion callback.
            idleTween.Pause();

            var toSprite = BundleResources.Load<Sprite>(imagePath);
            if (toSprite == null)
                toSprite = AssetBundleManager.LoadCardAsset<Sprite>("Dummy", "character");
            // Records the global current resolution, not one returned by the load.
            CharacterImageResolution = CardDataImageInfo.CurrentImageResolution;

            var toImage = Instantiate(figureImage, figureImage.transform.parent);
            toImage.sprite = toSprite;
            toImage.SetNativeSize();
            toImage.color = new Color(1, 1, 1, 0);
            toImage.DOFade(1, duration).SetEase(Ease.Linear);

            var tweener = figureImage.DOFade(0, duration).SetEase(Ease.Linear);
            tweener.OnComplete(() =>
            {
                figureImage.sprite = toSprite;
                figureImage.color = Color.white;
                figureImage.rectTransform.sizeDelta = toImage.rectTransform.sizeDelta;
                Destroy(toImage.gameObject);
                idleTween.Play();
                CutsceneController.Free("CharacterBox.ChangeImage");
            });
        }

        /// <summary>
        /// Swaps the box to another card over one duration: backdrop colour, typed name, face pivot
        /// and a cross-faded figure at the new character's offset and scale.
        /// </summary>
        public void ChangeCharacter(EvtaRel.Data.CardData cardData)
        {
            var duration = DB.CutsceneDataRepository.PresentationData.CharacterBoxChangeImageDuration;
            duration /= CutsceneController.TimeScale;

            CutsceneController.Lock("CharacterBox.ChangeCharacter");
            Name = cardData.name;

            var bgOffset = DB.CardDataRepository.FindCharacterBoxOffsetData(cardData.name);
            // Only a colour backdrop takes the new character's colour; battlefield and image
            // backdrops keep their sprite.
            if (Background.BackgroundType() == CharacterBoxBackgroundType.Color)
            {
                Background.Image.ImageComponent.DOColor(bgOffset.BackgroundColor, duration).SetEase(Ease.Linear);
            }
            
            var translatedTextByLanguage = DB.LocalizationDataRepository.TranslateText(cardData.currentAliasKey);
            nameText.DOText(translatedTextByLanguage, duration, true).SetEase(Ease.Linear);
            
            FacePivot.localPosition = DB.CardDataRepository.FindCardViewFaceData(Name).FacePosition.ToVector2() *
                                      MagicNumbers.OLDTOCARD_RATIO;
            
            var tweenKey = figureImage.GetHashCode();
            var idleTween = ActiveTweenPool.Instance.FindTween(tweenKey);
            // Killed rather than paused, since the new character has its own scale; a new pulse is
            // registered under the same key once the fade finishes.
            idleTween.Kill(false);
            
            var figurePosition = template.IsLargeType ? bgOffset.FigurePositionLarge : bgOffset.FigurePositionSmall;
            var figureScale = template.IsLargeType ? bgOffset.CharacterLargeScale.ToVector3() : bgOffset.CharacterSmallScale.ToVector3();
            CardDataImageResolution resolution;
            var sprite = AssetBundleManager.LoadCardAsset<Sprite>(cardData.name, "character",
                out resolution);
            CharacterImageResolution = resolution;
            var newImage = Instantiate(figureImage, figureImage.transform.parent);
            newImage.sprite = sprite;
            newImage.ResizeImageWithHeight(MagicNumbers.OLD_CARDIMAGE_HEIGHT);
            newImage.rectTransform.anchoredPosition = figurePosition;
            newImage.color = new Color(1, 1, 1, 0);
            newImage.DOFade(1, duration).SetEase(Ease.Linear);

            // The original image gets the new position, size, scale and sprite only when its
            // fade-out completes, after which the clone is removed.
            var fader = figureImage.DOFade(0, duration).SetEase(Ease.Linear);
            fader.OnComplete(() =>
            {
                figureImage.rectTransform.anchoredPosition = figurePosition;
                figureImage.rectTransform.sizeDelta = newImage.rectTransform.sizeDelta;
                figureImage.rectTransform.localScale = figureScale;
                figureImage.sprite = sprite;
                figureImage.color = Color.white;
                Destroy(newImage.gameObject);

                var tweener = CreateIdleTween(figureImage.rectTransform, figureScale);
                ActiveTweenPool.Instance.Add(tweenKey, tweener);
                CutsceneController.Free("CharacterBox.ChangeCharacter");
            });
            
            // One specific card name also gets two one-shot glow effects, one on the whole box and
            // one inside the figure's mask, each reset to zero position, no rotation and unit
            // scale.
            if(cardData.name == "LokiLaufeyson")
            {
                EffectTool.PlayOnce("Prefabs/FX/Fx_Duel_LokiGlow_01", transform, true, effect =>
                {
                    var rectTransform = effect.GetComponent<RectTransform>();
                    rectTransform.anchoredPosition = Vector3.zero;
                    rectTransform.localRotation = Quaternion.identity;
                    rectTransform.localScale = Vector3.one;
                });

                EffectTool.PlayOnce("Prefabs/FX/Fx_Duel_LokiGlow_FigureFront", figureImage.transform.parent, true, effect =>
                {
                    var rectTransform = effect.GetComponent<RectTransform>();
                    rectTransform.anchoredPosition = Vector3.zero;
                    rectTransform.localRotation = Quaternion.identity;
                    rectTransform.localScale = Vector3.one;
                });
            }
        }
        
        public void ResizeBGTo(Vector2 size)
        {
            Background.Image.ResizeTo(size);
        }

        /// <summary>
        /// Index values outside the enum fall back to LeftTop.
        /// </summary>
        public CharacterBoxPlacement CurrentPlacement()
        {
            if (Enum.IsDefined(typeof(CharacterBoxPlacement), CharacterBoxIndex))
                return (CharacterBoxPlacement) CharacterBoxIndex;
            else
                return CharacterBoxPlacement.LeftTop;
        }



        /// <summary>
        /// Animates the box into another template's size and vertical position; the horizontal
        /// position is left unchanged and the ease applies only to the vertical move.
        /// </summary>
        public void PlayTransformationAs(CharacterBoxTemplateData template_)
        {
            var duration = DB.CutsceneDataRepository.PresentationData.CharacterBoxTransformDuration;
            var ease = DB.CutsceneDataRepository.PresentationData.CharacterBoxTransformEase;
            duration /= CutsceneController.TimeScale;


            CutsceneController.Lock("CharacterBox.PlayTransformationAs");
            // Figure scale only differs between the large and small classes, so a same-class
            // change keeps the idle pulse paused, while a class change kills it and rescales.
            var sameSizeTemplate = template_.IsLargeType == template.IsLargeType;
            
            // The template and offscreen position switch at once, so a later PlayDisappearance
            // leaves from the new layout.
            template = template_;
            InitializeOffscreenPosition();

            var bgOffset = DB.CardDataRepository.FindCharacterBoxOffsetData(Name);

            var transform = gameObject.GetComponent<RectTransform>();
            var idleTween = ActiveTweenPool.Instance.FindTween(figureImage.GetHashCode());
            if (sameSizeTemplate)
                idleTween.Pause();
            else
                idleTween.Kill(false);


            // The info button is disabled for the length of the animation so it cannot be clicked
            // while the box moves.
            aboutCharacterButton.enabled = false;
            var tweener = DOTween.Sequence()
                .Join(transform.DOSizeDelta(template_.Size, duration))
                .Join(transform.DOLocalMoveY(template_.LocalPosition.y, duration).SetEase(ease));

            var figurePosition = template_.IsLargeType ? bgOffset.FigurePositionLarge : bgOffset.FigurePositionSmall;
            var figureScale = template_.IsLargeType ? bgOffset.CharacterLargeScale.ToVector3() : bgOffset.CharacterSmallScale.ToVector3();
            if (!sameSizeTemplate)
                tweener.Join(figureImage.rectTransform.DOScale(figureScale, duration));

            tweener.Join(figureImage.rectTransform.DOAnchorPos(figurePosition, duration));
            tweener.OnComplete(() =>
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
        /// Slides the box from its offscreen position to the template position; the sound starts
        /// immediately rather than when the slide ends.
        /// </summary>
        public void PlayAppearance()
        {
            var duration = DB.CutsceneDataRepository.PresentationData.CharacterBoxAppearDuration;
            var ease = DB.CutsceneDataRepository.PresentationData.CharacterBoxAppearEase;
            duration /= CutsceneController.TimeScale;
            

            CutsceneController.Lock("CharacterBox.PlayAppearance");
            aboutCharacterButton.enabled = false;
            transform.localPosition = offscreenPosition;
            var tweener = transform.DOLocalMove(template.LocalPosition, duration);
            tweener.SetEase(ease);
            tweener.OnComplete(() =>
            {
                aboutCharacterButton.enabled = true;
                CutsceneController.Free("CharacterBox.PlayAppearance");
            });
            
            SoundModule.PlaySoundGroup("UI_Comicbook_turn");
        }


        /// <summary>
        /// Same slide between caller-given points; the callback runs before the button is
        /// re-enabled and the lock is freed.
        /// </summary>
        public void PlayAppearance(Vector3 from, Vector3 to, Action callback)
        {
            var duration = DB.CutsceneDataRepository.PresentationData.CharacterBoxAppearDuration;
            var ease = DB.CutsceneDataRepository.PresentationData.CharacterBoxAppearEase;
            duration /= CutsceneController.TimeScale;
            

            CutsceneController.Lock("CharacterBox.PlayAppearance");
            aboutCharacterButton.enabled = false;
            transform.localPosition = from;
            var tweener = transform.DOLocalMove(to, duration);
            tweener.SetEase(ease);
            tweener.OnComplete(() =>
            {
                callback?.Invoke();

                aboutCharacterButton.enabled = true;
                CutsceneController.Free("CharacterBox.PlayAppearance");
            });
            
            SoundModule.PlaySoundGroup("UI_Comicbook_turn");
        }

        /// <summary>
        /// Slides to the offscreen position with a fixed InQuart ease, then frees the lock and
        /// destroys the box, which unregisters it in OnDestroy.
        /// </summary>
        public void PlayDisappearance()
        {
            var duration = DB.CutsceneDataRepository.PresentationData.CharacterBoxDisappearDuration;
            var ease = DB.CutsceneDataRepository.PresentationData.CharacterBoxDisappearEase;
            duration /= CutsceneController.TimeScale;
            

            CutsceneController.Lock("CharacterBox.PlayDisappearance");
            aboutCharacterButton.enabled = false;
            transform.localPosition = template.LocalPosition;
            var tweener = transform.DOLocalMove(offscreenPosition, duration);
            tweener.SetEase(Ease.InQuart);
            tweener.OnComplete(() =>
            {
                CutsceneController.Free("CharacterBox.PlayDisappearance");
                Destroy(gameObject);
            });
        }


        /// <summary>
        /// Shakes the figure with vibrato 10 while tinting it red, yellow and back to white, each
        /// step taking a third of the duration; the lock is freed when the tint sequence ends.
        /// </summary>
        public void PlayDamaged()
        {
            var duration = DB.CutsceneDataRepository.PresentationData.CharacterBoxHitDuration;
            var strength = DB.CutsceneDataRepository.PresentationData.CharacterBoxHitStrength;
            duration /= CutsceneController.TimeScale;
            

            CutsceneController.Lock("CharacterBox.PlayDamaged");
            var shake = figureImage.rectTransform.DOShakePosition(duration, new Vector3(strength, strength, 0), 10);
            var colorfulFlick = DOTween.Sequence()
                .Append(figureImage.DOColor(Color.red, duration / 3))
                .Append(figureImage.DOColor(Color.yellow, duration / 3))
                .Append(figureImage.DOColor(Color.white, duration / 3));

            colorfulFlick.OnComplete(() =>
            {
                CutsceneController.Free("CharacterBox.PlayDamaged");
            });
        }

        public void OnClickAboutCharacterButton()
        {
            new ModalModule.OpenAboutCharacter
            {
                CardName = Name
                , IsRelativeCardPopup = true
            }.Dispatch();
        }

        public enum EffectParent
        {
            Mask,
            Figure
        }
        
        /// <summary>
        /// Mask parents the effect to the figure's parent, so it stays still; Figure parents it to
        /// the figure, so it follows the idle pulse. Any other value plays nothing.
        /// </summary>
        public void PlayEffectInsideBox(string effectPath, EffectParent parent, Vector2 position, bool muteSound)
        {
            Transform parentTransform = null;
            switch (parent)
            {
                case EffectParent.Mask:
                    parentTransform = figureImage.transform.parent;
                    break;
                case EffectParent.Figure:
                    parentTransform = figureImage.transform;
                    break;
                default:
                    break;
            }

            if (parentTransform == null)
                return;
            
            var effect = EffectTool.PlayOnce(effectPath, parentTransform, true, null, null, muteSound);
            var rect = effect.GetComponent<RectTransform>();
            rect.anchoredPosition = position;
            // Moved to last sibling so it draws above the figure and earlier effects.
            effect.transform.SetAsLastSibling();
        }

        public Vector3 GetSpeechBubbleOffset()
        {
            // Falls back to the first camera when no camera is tagged main.
            var cam = Camera.main;
            if (cam == null)
                cam = Camera.allCameras[0];

            var viewPortPos = cam.WorldToViewportPoint(FacePivot.position);
            // Recentres viewport coordinates so (0,0) is screen centre and negative x means the
            // left half.
            viewPortPos -= new Vector3(0.5f, 0.5f);
            var offset = DB.PresentationDataRepository.Data.Common.SpeechBubbleOffset;
            // The offset's x is flipped for faces on the right half (Mathf.Sign of 0 is 1, so
            // centre counts as right) and its y is flipped for large boxes; a face at viewport x
            // 0.7 in a large box scales the offset by (-1,-1).
            var isUpperSide = -new Vector2(Mathf.Sign(viewPortPos.x), template.IsLargeType ? 1 : -1);
            // The face position is converted into the box's local space before the signed offset
            // is added; the Vector2 sign pair zeroes the offset's z.
            return transform.InverseTransformPoint(FacePivot.position) + Vector3.Scale(isUpperSide, offset);
        }


        public void ControlGrayScale(bool isOn)
        {
            // GetComponentsInChildren without includeInactive reaches only active children, so
            // inactive effects keep their grayscale setting.
            var effects = gameObject.GetComponentsInChildren<UIEffect>();
            foreach (var effect in effects)
            {
                effect.UseGrayscale = isOn;
            }
        }


        /// <summary>
        /// Rebuilds the card's overlay effects under FxRoot from scratch, one instance per entry of
        /// the card's Fx data whose flag in fxUseList is true.
        /// </summary>
        public void SetCardFx(string cardName, List<bool> fxUseList)
        {
            var root = gameObject.FindChildByName("FxRoot");
            // Cleared first so repeated calls do not stack overlays, and a card without Fx data is
            // left with none.
            root.transform.ClearChildren();
            var cardData = DB.CardDataRepository.FindCardDetailViewData(cardName);

            if (cardData.Fx != null)
            {
                var template = BundleResources.Load<GameObject>("Prefabs/Cutscene/CharacterBox_FX");

                // The flag list must have one entry per effect; on a mismatch an error is logged
                // and nothing is rebuilt, so the box stays without overlays.
                if (fxUseList.Count != cardData.FxCount)
                {
                    Debug.LogError($"{cardName}의 fx 데이터 숫자가 맞지 않습니다");
                    return;
                }

                for (int i = 0; i < cardData.Fx.Length; i++)
                {
                    if (!fxUseList[i])
                        continue;

                    var fxData = cardData.Fx[i];

                    var fxObject = Instantiate(template, root.transform);
                    var fxImage = fxObject.GetComponent<Image>();

                    // The effect path splits into two parts passed in the same order as the card
                    // name and asset kind in the other LoadCardAsset calls.
                    var paths = fxData.Path.Split(Separator.DIRECTORY_SEPARATORS);
                    fxImage.sprite = AssetBundleManager.LoadCardAsset<Sprite>(paths[0], paths[1]);
                    fxImage.ResizeImageWithHeight(MagicNumbers.OLD_CARDIMAGE_HEIGHT);

                    var effect = fxObject.GetComponent<UIEffect>();
                    effect.BlendMode = fxData.BlendMode;
                    // Set in world space so each overlay sits on the figure even though it is
                    // parented under FxRoot.
                    fxObject.transform.position = figureImage.transform.position;
                }
            }
        }

        /// <summary>
        /// Same steps as ChangeToBattlefieldBackground, but reports success so Initialize can fall
        /// back to a colour backdrop.
        /// </summary>
        bool TrySetBGAsBattlefieldBackground()
        {
            var bgSprite = GetBattlefieldBackgroundSprite();
            if (bgSprite != null)
            {
                Background = new CharacterBoxBattlefieldBackground(backgroundImage, bgSprite);
                ChangeBGColorTo(Color.white);
                OverlapBGCornerAndPlacement();
                return true;
            }

            return false;
        }

        /// <summary>
        /// Returns null when there is no duel scene module, no current battlefield data, or the
        /// data's default path does not load.
        /// </summary>
        Sprite GetBattlefieldBackgroundSprite()
        {
            var duelSceneMain = GameSystem.FindModule<DuelSceneMainModule>();
            if (duelSceneMain != null)
            {
                var bgTextureData = duelSceneMain.Background.CurrentBackgroundData;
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
        
        Sprite LoadDefaultBGSpriteFrom(BattlefieldBackground.TextureData bgTextureData)
        {
            var textureName = bgTextureData.defaultCharacterBoxBackgroundPath;
            var textureSprite = BundleResources.Load<Sprite>(textureName);
            return textureSprite;
        }

        void AlignBGAnchorAsPlacement()
        {
            var placement = CurrentPlacement();
            Background.Image.AlignAnchorAs(placement);
        }

        /// <summary>
        /// Anchors the backdrop to the box's placement corner before resizing it to 1.2 times its
        /// texture, then resets its tint to white.
        /// </summary>
        void OverlapBGCornerAndPlacement()
        {
            var textureSize = Background.Image.TextureSize();
            var scaledTextureSize = textureSize * BG_SCALE_UP_FACTOR;
            AlignBGAnchorAsPlacement();
            ResizeBGTo(scaledTextureSize);
            ChangeBGColorTo(Color.white);
        }
    }
}
