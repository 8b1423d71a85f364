/*
 * Shows one card's character profile as a popup: the illustration scaled to cover the parent
 * canvas, localized alias, real name, summary, base and powers text, a movie logo, a synergy icon,
 * related-card lists and an optional speech bubble. Initialize must run first; it loads the card
 * data, rebuilds the card view, fills every panel and then calls Open. The open sequence may first
 * fly a copy of the matching cutscene figure onto the card's character before fading the canvas
 * group in. Three tab toggles share tabIndex and switch between info, relations and illustration
 * views by tweening the heights of the info groups and the relations scroll rect. Closing shrinks
 * and fades the popup, dismissing a still-clickable speech bubble first.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using ClientMV.AssetBundle;
using EvtaRel.Data;
using ClientMV.Localization;
using Melvezo;
using DG.Tweening;
using IxmeZa;
using Sirenix.Utilities;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Random = UnityEngine.Random;
using UnityObject = UnityEngine.Object;
using static MVUIInputModule;
using ClientMV.Sound;
using SELRINOR.Network;
using ClientMV.UI;
using ClientMV.UI.StateSelector;
using ClientMV.Protocol;

namespace ClientMV.Cutscene
{
    using static ClientMV.Data.DB;
    public class AboutCharacter : global::ClientMV.UI.BasePopup
    {
        [SceneObject("./")]
        private CanvasGroup canvasGroup;

        [SceneObject("./CharacterInfoList/AliasText")]
        private Text aliasNameText;
        [SceneObject("./CharacterInfoList/RealNameGroup/TitleBg/RealNameText")]
        private Text realNameText;
        [SceneObject("./CharacterInfoList/BriefIntroductionText")]
        private Text summaryText;
        [SceneObject("./CharacterInfoList//BaseOfOperationGroup/BaseOfOperationText")]
        private Text siteText;
        [SceneObject("./CharacterInfoList/PowersGroup/PowersText")]
        private Text powersText;

        [SceneObject("./TouchToClose")]
        private Button closeArea;

        [SceneObject("./CharacterInfoList/RealNameGroup")]
        private GameObject realNameGroup;
        [SceneObject("./CharacterInfoList/BaseOfOperationGroup")]
        private GameObject baseOfOperationGroup;
        [SceneObject("./CharacterInfoList/PowersGroup")]
        private GameObject powersGroup;

        /// <summary>
        /// Only the magnitude of x is used as given. Its sign follows the face offset: an offset.x
        /// of 30 gives a local x of -170, and -30 gives +170. Because Mathf.Sign(0) is 1, an
        /// offset.x of exactly 0 is treated as positive. The y value is used unchanged.
        /// </summary>
        [SerializeField]
        private Vector2 speechBubbleLocalPosition = new Vector2(-170f, 60f);

        [SceneObject("./SpeechBubble")]
        private SpeechBubble speechBubble;

        /// <summary>
        /// Used for the fly-in move, scale and rotate tweens. It is also the interval the open
        /// sequence waits before fading in, so both stay in step.
        /// </summary>
        [SerializeField]
        private float popupDuration = 0.35f;
        [SerializeField]
        private Ease popupEase = Ease.InExpo;

        /// <summary>
        /// Sets the length of the canvas fade-in and of the fade-out of the flying figure copy.
        /// </summary>
        [SerializeField]
        private float appearDuration = 0.2f;
        /// <summary>
        /// Sets the length of both the character shrink and the canvas fade in the close sequence.
        /// </summary>
        [SerializeField]
        private float disappearDuration = 0.3f;
        /// <summary>
        /// Multiplies the character's current local scale on close: 0.9 shrinks it by 10 percent.
        /// </summary>
        [SerializeField]
        private float disappearScaleTweenValue = 0.9f;
        /// <summary>
        /// Sets the fade-in time of the flying copy. Half of it is the cutscene figure's fade-out,
        /// with a quarter of it as the delay.
        /// </summary>
        [SerializeField]
        private float fadeDuration = 0.1f;

        /// <summary>
        /// Loaded from the bundle in Initialize; cardView is the instance placed under
        /// CharacterGroup.
        /// </summary>
        private CardView cardViewPrefab;
        private CardView cardView;

        [SceneObject("./")]
        private StateSelector_V3 stateSelector;
        [SceneObject("./ViewIllustButtonGroup")]
        private GameObject viewIllustButtonGroup;
        /// <summary>
        /// Uses the same path as viewIllustButtonGroup. This is its tween state component, set to
        /// "Show" when the illustration tab opens.
        /// </summary>
        [SceneObject("./ViewIllustButtonGroup")]
        private TweenSelector_V3 viewIllustButtonGroupState;
        [SceneObject("./Button_DownloadHQ")]
        private Button downloadHqButton;
        [SceneObject("./Text_ArtBy")]
        private Text artByText;
        [SceneObject("./BubbleGroup")]
        private GameObject bubbleGroup;

        [Injection]
        private AssetBundleModule assetBundleModule;

        /// <summary>
        /// The "Character" child of the card view. It is the target the fly-in copy moves to and
        /// the transform scaled down on close.
        /// </summary>
        private Transform characterTransform;

        private bool hideSpeechBubble = false;

        /// <summary>
        /// The cover factor applied to the card size in Initialize. It is reused to scale the face
        /// offset when placing the speech bubble.
        /// </summary>
        private float scale;

        private CardData cardData;
        [SceneObject("./TabUIGroup/TabUI/TabMenu_Skyblue40_#0")]
        private Toggle characterTabButton0;
        [SceneObject("./TabUIGroup/TabUI/TabMenu_Skyblue40_#1")]
        private Toggle characterTabButton1;
        [SceneObject("./TabUIGroup/TabUI/TabMenu_Skyblue40_#2")]
        private Toggle viewImageTabButton2;
        [SceneObject("./RelativeCardsScrollRect")]
        private ScrollRect relativeScrollRect;
        [SceneObject("./RelationGroupSample")]
        private RelativeGroupSample relativeGroupSample;
        [SceneObject("./Button_Share")]
        private Button shareButton;

        /// <summary>
        /// The three turnOff objects go in the first of the two object arrays given to the share
        /// and save capture helpers, together with the HQ download, share and download buttons.
        /// </summary>
        [SceneObject("./Button_X")]
        private GameObject turnOffObj1;
        [SceneObject("./CopyrightGroup")]
        private GameObject turnOffObj2;
        [SceneObject("./TabUIGroup")]
        private GameObject turnOffObj3;
        /// <summary>
        /// The only object in the second array passed to both capture helpers.
        /// </summary>
        [SceneObject("./CaptureGroup")]
        private GameObject turnOnObj1;

        [SceneObject("./Button_Download")]
        private Button downloadButton;
        [SceneObject("./CaptureGroup/Text_Alias")]
        private Text captureAliasText;
        [SceneObject("./CaptureGroup/Text_ArtBy")]
        private Text captureArtByText;

        [SceneObject("./Logo")]
        private StateSelector_V3 logoSelector;

        [SceneObject("./SynergyIcon")]
        private StateSelector_V3 synergyIconSelector;

        /// <summary>
        /// Target height for the relations scroll rect on tab 1. It is recomputed by
        /// CalcScrollHeight on every switch to tab 0 or tab 1.
        /// </summary>
        private float relativeScrollHeight;
        /// <summary>
        /// Measured once by CalcInfoHeight and restored by tab 0. Both heights stay 0 until that
        /// deferred measurement has run.
        /// </summary>
        private float baseOfOperationGroupHeight;
        private float powersGroupHeight;

        /// <summary>
        /// Starts at 0, so turning on tab 0 while it is already current does nothing. The value
        /// also decides whether height tweens are near-instant (coming from tab 2).
        /// </summary>
        private int tabIndex;

        /// <summary>
        /// Precondition: cardName must resolve in CardDataRepository. isRelativeCardPopup skips
        /// building the relations lists, and onCloseAction_ is called from OnClose only when it is
        /// given.
        /// </summary>
        public void Initialize(string cardName, bool hideSpeechBubble, bool isRelativeCardPopup, UnityAction onCloseAction_ = null)
        {

            OnClose += delegate ()
            {
                if (onCloseAction_ != null)
                {
                    onCloseAction_();
                }
            };

            this.hideSpeechBubble = hideSpeechBubble;

            // The bubble's graphics stop catching raycasts here. The open sequence later sets
            // TextRaycastTarget when the bubble is actually shown.
            foreach (var graphic in speechBubble.GetComponentsInChildren<Graphic>())
            {
                graphic.raycastTarget = false;
            }

            // Clears any earlier card view. Destroy is deferred to the end of the frame, so
            // childCount stays constant while this index loop runs.
            Transform cardContainer = transform.FindChildByName("CharacterGroup");
            for (int i = 0; i < cardContainer.childCount; i++)
                UnityObject.Destroy(cardContainer.GetChild(i).gameObject);

            var parentCanvas = base.gameObject.GetComponentInParent<Canvas>();

            var illustCanvasSize = parentCanvas.GetSize();

            cardData = CardDataRepository.GetCardData(cardName);

            cardViewPrefab = BundleResources.Load<CardView>("Prefabs/UI/Card/CARD_Illust");
            cardView = UnityObject.Instantiate(cardViewPrefab, cardContainer);
            cardView.Set(cardData, 1, 0);

            characterTransform = cardView.transform.Find("Character");

            var cardRectTransform = cardView.GetComponent<RectTransform>();
            // Takes the larger of the height and width ratios so the card covers the canvas.
            // Example: a 1920x1080 canvas and a 1000x1500 card give 0.72 and 1.92; scale becomes
            // 1.92 and the card becomes 1920x2880.
            scale = illustCanvasSize.y / cardRectTransform.sizeDelta.y;
            var aspectWidth = illustCanvasSize.x / cardRectTransform.sizeDelta.x;
            scale = aspectWidth > scale ? aspectWidth : scale;
            cardRectTransform.sizeDelta = scale * cardRectTransform.sizeDelta;

            // SetCharacterInfoList must run before the CalcInfoHeight chore, because the measured
            // heights depend on which groups it activates and what text they hold.
            SetMovieLogo(cardData);
            InitializeTab();
            SetArtistInfo();
            SetCharacterInfoList();
            SetIllustInfo();
            SetSynergyIcon(cardData);

            // The relations tab starts hidden. SetRelativeCharacter turns it back on only when at
            // least one relation group was built.
            characterTabButton1.SetActive(false);

            if (!isRelativeCardPopup)
            {
                SetRelativeCharacter();
            }

            // Heights are read after a fixed update so layout has sized the groups. Open does not
            // wait for this.
            Chore.Create(CalcInfoHeight).Execute();
            Open();
        }

        /// <summary>
        /// Each listener acts only when its toggle turns on and tabIndex differs from its own
        /// index, so re-selecting the current tab is ignored.
        /// </summary>
        private void InitializeTab()
        {
            characterTabButton0.onValueChanged.AddListener((value) =>
            {
                if (value && tabIndex != 0)
                {
                    stateSelector.Set("AboutCharacterMode");
                    CalcScrollHeight();
                    // Kills the previous height sequence stored under the scroll rect's hash code
                    // before a new one is added under the same key. This keeps two tab switches
                    // from tweening the same sizeDelta values at once.
                    ActiveTweenPool.Instance.Kill(relativeScrollRect.GetHashCode());

                    //  버튼 활성/비활성
                    viewIllustButtonGroup.SetActive(false);
                    bubbleGroup.SetActive(true);
                    downloadHqButton.SetActive(assetBundleModule.IsAdditionalDownloadAvailable());

                    // Coming from the illustration tab, the height change takes 0.001 s instead of
                    // 0.2 s.
                    float duration = 0.2f;
                    if (tabIndex == 2)
                        duration = 0.001f;

                    var sequence_ = DOTween.Sequence();
                    // With auto-activate on, groups expanding to a positive height are activated
                    // when the tween starts, and the scroll rect collapsing to 0 is deactivated
                    // when it completes.
                    sequence_.Join(GetHeightTween(baseOfOperationGroup, baseOfOperationGroupHeight, duration, Ease.OutQuad, true));
                    sequence_.Join(GetHeightTween(powersGroup, powersGroupHeight, duration, Ease.OutQuad, true));
                    sequence_.Join(GetHeightTween(relativeScrollRect.gameObject, 0f, duration, Ease.OutQuad, true));
                    sequence_.Play();

                    ActiveTweenPool.Instance.Add(relativeScrollRect.GetHashCode(), sequence_);

                    tabIndex = 0;
                }
            });

            characterTabButton1.onValueChanged.AddListener((value) =>
            {
                if (value && tabIndex != 1)
                {
                    stateSelector.Set("AboutCharacterMode");
                    CalcScrollHeight();
                    ActiveTweenPool.Instance.Kill(relativeScrollRect.GetHashCode());

                    //  버튼 활성/비활성
                    viewIllustButtonGroup.SetActive(false);
                    // The relations view hides the bubble group and the HQ download button, unlike
                    // tab 0, which re-checks download availability.
                    bubbleGroup.SetActive(false);
                    downloadHqButton.SetActive(false);

                    float duration = 0.2f;
                    if (tabIndex == 2)
                        duration = 0.001f;

                    var sequence_ = DOTween.Sequence();
                    // The mirror of tab 0: it collapses both info groups and expands the scroll
                    // rect to relativeScrollHeight.
                    sequence_.Join(GetHeightTween(baseOfOperationGroup, 0, duration, Ease.OutQuad, true));
                    sequence_.Join(GetHeightTween(powersGroup, 0, duration, Ease.OutQuad, true));
                    sequence_.Join(GetHeightTween(relativeScrollRect.gameObject, relativeScrollHeight, duration, Ease.OutQuad, true));
                    sequence_.Play();

                    ActiveTweenPool.Instance.Add(relativeScrollRect.GetHashCode(), sequence_);
                    tabIndex = 1;
                }
            });

            viewImageTabButton2.onValueChanged.AddListener((value) =>
            {
                if (value && tabIndex != 2)
                {
                    // The illustration tab only switches the selector mode. It neither kills nor
                    // starts a height tween, so the heights stay as the previous tab left them.
                    stateSelector.Set("CopyrightMode");
                    downloadHqButton.SetActive(assetBundleModule.IsAdditionalDownloadAvailable());

                    viewIllustButtonGroup.SetActive(true);

                    viewIllustButtonGroupState.Set("Show");

                    // With no artist set, both the on-screen credit and the capture credit are
                    // cleared rather than showing a bare "Art by".
                    if (cardData.artist.IsNullOrEmpty())
                    {
                        artByText.text = string.Empty;
                        captureArtByText.text = string.Empty;
                    }
                    else
                    {
                        artByText.text = $"Art by {cardData.artist}";
                        captureArtByText.text = $"Art by {cardData.artist}";
                    }
                    tabIndex = 2;
                }
            });
        }

        /// <summary>
        /// Clicking the HQ button disables it and runs DownloadAdditional as a chore. The first
        /// callback hides the button. The second checks first that the button still exists, then
        /// resets its visibility from availability and re-enables it.
        /// </summary>
        private void SetArtistInfo()
        {
            downloadHqButton.SetActive(assetBundleModule.IsAdditionalDownloadAvailable());
            downloadHqButton.onClick.AddListener(() =>
            {
                downloadHqButton.interactable = false;

                Chore.Execute(assetBundleModule.DownloadAdditional(() =>
                {
                    downloadHqButton.SetActive(false);
                },
                () =>
                {
                    if (downloadHqButton == null)
                    {
                        return;
                    }

                    downloadHqButton.SetActive(assetBundleModule.IsAdditionalDownloadAvailable());
                    downloadHqButton.interactable = true;
                }));
            });
        }

        private void SetCharacterInfoList()
        {
            var cardName = cardData.name;

            // The comics font is applied to all five info texts only when the target language is
            // not Korean.
            var commonFont = FontManager.FindFont(LocalizationDataRepository.TargetLanguage, FontPurpose.Comics);
            if (LocalizationDataRepository.TargetLanguage != Language.Korean)
            {
                aliasNameText.font = commonFont;
                realNameText.font = commonFont;
                summaryText.font = commonFont;
                siteText.font = commonFont;
                powersText.font = commonFont;
            }

            aliasNameText.SetActive(true);
            aliasNameText.SetTextTranslator(cardData.currentAliasKey);
            // The capture overlay always shows the original alias. The on-screen alias may be
            // replaced just below.
            captureAliasText.text = cardData.originalAlias;
            // For a player character, the alias shows the server user name when one is set. The
            // default-font check runs on the text before the name is assigned.
            if (LeaderDataRepository.IsPlayerCharacterName(cardName) == true)
            {
                var serverDataModule = Melvezo.GameSystem.FindModule<ServerDataModule>();
                if (serverDataModule.UserName.IsNullOrEmpty() == false)
                {
                    FontManager.CheckDefaultFont(aliasNameText).text = serverDataModule.UserName;
                }
            }

            // Each optional field is shown only when its localization key exists, so a card with
            // no site or powers text has those groups hidden.
            if (LocalizationDataRepository.Contains(cardData.realNameKey))
            {
                realNameGroup.SetActive(true);
                realNameText.SetTextTranslator(cardData.realNameKey);
            }
            else
            {
                realNameGroup.SetActive(false);
            }

            if (LocalizationDataRepository.Contains(cardData.summaryKey))
            {
                summaryText.SetActive(true);
                summaryText.SetTextTranslator(cardData.summaryKey);
            }
            else
            {
                summaryText.SetActive(false);
            }

            if (LocalizationDataRepository.Contains(cardData.siteKey))
            {
                baseOfOperationGroup.SetActive(true);
                siteText.SetTextTranslator(cardData.siteKey);
            }
            else
            {
                baseOfOperationGroup.SetActive(false);
            }

            if (LocalizationDataRepository.Contains(cardData.powersKey))
            {
                // The powers group and its text are toggled together.
                powersGroup.SetActive(true);
                powersText.SetActive(true);
                powersText.SetTextTranslator(cardData.powersKey);
            }
            else
            {
                powersGroup.SetActive(false);
                powersText.SetActive(false);
            }
        }

        /// <summary>
        /// Reruns SetIllustInfo so the share and save buttons appear once the HQ assets are ready.
        /// </summary>
        [Handler]
        private void OnDownloadHqComplete(AssetBundleModule.DownloadAdditionalComplete msg)
        {
            SetIllustInfo();
        }

        private void SetIllustInfo()
        {
            downloadHqButton.SetActive(assetBundleModule.IsAdditionalDownloadAvailable());

            // Share and save are offered only when IsHQReady. The capture delegates are set up
            // either way and build their object arrays at the time of capture.
            shareButton.SetActive(assetBundleModule.IsHQReady);
            var shareButtonHelper = shareButton.GetOrAddComponent<ZenviRen.UI.ShareButtonHelper>();
            shareButtonHelper.ImageFileForSharing = delegate (Action<string> onComplete)
            {
                shareButtonHelper.CaptureFileForSharing(new GameObject[] { turnOffObj1, turnOffObj2, turnOffObj3, downloadHqButton.gameObject, shareButton.gameObject, downloadButton.gameObject }, new GameObject[] { turnOnObj1 }, onComplete);
            };

            downloadButton.SetActive(assetBundleModule.IsHQReady);
            var saveImageButtonHelper = downloadButton.GetOrAddComponent<SaveImageButtonHelper>();
            // The file name is the translated alias plus ".jpg".
            saveImageButtonHelper.GetFilenameForSaving = () => $"{LocalizationDataRepository.TranslateText(cardData.currentAliasKey)}.jpg";
            saveImageButtonHelper.ImageFileForSaving = delegate (Action<Texture2D> onComplete)
            {
                saveImageButtonHelper.CaptureFileForSaving(new GameObject[] { turnOffObj1, turnOffObj2, turnOffObj3, downloadHqButton.gameObject, shareButton.gameObject, downloadButton.gameObject }, new GameObject[] { turnOnObj1 }, onComplete);
            };
        }

        /// <summary>
        /// Returns without building anything when there is no server user. Otherwise it builds up
        /// to four groups in this order: allies, foes, actions, characters. Each group is built
        /// only if its list is non-empty.
        /// </summary>
        private void SetRelativeCharacter()
        {
            ServerDataModule serverDataModule = Melvezo.GameSystem.FindModule<ServerDataModule>();
            if (serverDataModule.User == null)
                return;

            //  update relative information
            RelationData relationData = CardDataRepository.GetRelationData(cardData.name);
            List<CollectionsScrollData> sampleList = new List<CollectionsScrollData>();
            CardModule cardModule = Melvezo.GameSystem.FindModule<CardModule>();

            // Names of all seen cards, taken by RawValue and held as a set so each relation check
            // is a lookup.
            HashSet<string> findedCardSet = cardModule.GetAllSeenCards().Select(x => x.cardName.RawValue).ToHashSet();
            if (relationData.Allies.Any())
            {
                var list = relationData.Allies;
                var colData = new CollectionsScrollData();
                colData.DisplayNameKey = "Text/AboutCharacter/RelationAllies";
                colData.CardDataList = list.Select(x => CardDataRepository.GetCardData(x)).ToList();
                // FindCardNameList holds the relation names found among seen cards.
                // HaveCardNameList holds those for which CardModule.GetCard returns non-null.
                colData.FindCardNameList = list.FindAll(x => findedCardSet.Contains(x));
                colData.HaveCardNameList = list.FindAll(x => cardModule.GetCard(x) != null);
                sampleList.Add(colData);
            }

            if (relationData.Foes.Any())
            {
                var list = relationData.Foes;
                var colData = new CollectionsScrollData();
                colData.DisplayNameKey = "Text/AboutCharacter/RelationFoes";
                colData.CardDataList = list.Select(x => CardDataRepository.GetCardData(x)).ToList();
                colData.FindCardNameList = list.FindAll(x => findedCardSet.Contains(x));
                colData.HaveCardNameList = list.FindAll(x => cardModule.GetCard(x) != null);
                sampleList.Add(colData);
            }

            if (relationData.Actions.Any())
            {
                var list = relationData.Actions;
                var colData = new CollectionsScrollData();
                colData.DisplayNameKey = "Text/AboutCharacter/RelationActions";
                colData.CardDataList = list.Select(x => CardDataRepository.GetCardData(x)).ToList();
                colData.FindCardNameList = list.FindAll(x => findedCardSet.Contains(x));
                colData.HaveCardNameList = list.FindAll(x => cardModule.GetCard(x) != null);
                sampleList.Add(colData);
            }

            if (relationData.Characters.Any())
            {
                var list = relationData.Characters;
                var colData = new CollectionsScrollData();
                colData.DisplayNameKey = "Text/AboutCharacter/RelationCharacters";
                colData.CardDataList = list.Select(x => CardDataRepository.GetCardData(x)).ToList();
                colData.FindCardNameList = list.FindAll(x => findedCardSet.Contains(x));
                colData.HaveCardNameList = list.FindAll(x => cardModule.GetCard(x) != null);
                sampleList.Add(colData);
            }

            // The relations tab is revealed only when at least one group was added.
            if (sampleList.Any())
            {
                SetRelativeCharacter(sampleList);
                characterTabButton1.SetActive(true);
            }
        }

        /// <summary>
        /// Looks in "Cutscene Layer/Dialogue" for the first CharacterBox whose Name equals
        /// cardName. It returns false when the layer or box is missing, and the open sequence then
        /// skips the popupDuration wait.
        /// </summary>
        private bool Popup(string cardName)
        {
            CharacterBox zoomInCharacterBox = null;

            var chapterLayer = GameObjectEx.Find("Cutscene Layer/Dialogue");
            if (chapterLayer != null)
            {
                var characterBoxList = chapterLayer.GetComponentsInChildren<CharacterBox>();
                foreach (var characterBox in characterBoxList)
                {
                    if (characterBox.Name == cardName)
                    {
                        zoomInCharacterBox = characterBox;
                        break;
                    }
                }
            }

            if (zoomInCharacterBox == null)
                return false;

            var charBoxTm = zoomInCharacterBox.FigureTransform;
            var charBoxFigure = charBoxTm.GetComponent<Image>();
            // The original figure fades out and its tweens are toggled paused. The delayed call
            // below fades it back in and toggles them again.
            charBoxFigure.DOFade(0, fadeDuration / 2f).SetEase(Ease.InOutBack).SetDelay(fadeDuration / 4f);
            charBoxTm.DOTogglePause();

            //Object.instantiate를 통해 cardView 원본이 바뀌지 않도록
            var tweenObj = UnityObject.Instantiate(characterTransform.gameObject);

            var twImg = tweenObj.GetOrAddComponent<Image>();
            {
                RemapImage tweenImageRemapper = tweenObj.GetComponent<RemapImage>();

                // Uses Low unless the card view is a CardViewLayout. The remapper scale is
                // multiplied by the ratio of the two resolution scales: for example, 2 against a
                // box scale of 1 doubles it.
                var cardViewLayout = ClientMV.AssetBundle.CardDataImageResolution.Low;
                var currentLayout = (object)cardView as CardViewLayout;
                if (currentLayout != null)
                {
                    cardViewLayout = currentLayout.CharacterImageResolution;
                }

                tweenImageRemapper.Scale = tweenImageRemapper.Scale * cardViewLayout.ResolutionScale() / zoomInCharacterBox.CharacterImageResolution.ResolutionScale();

                twImg.raycastTarget = false;
                twImg.sprite = charBoxFigure.sprite;
                twImg.material = charBoxFigure.material;
                tweenObj.transform.SetParent(characterTransform.parent, true);

                twImg.transform.GetCopyOf(characterTransform.GetComponent<Transform>());
                twImg.rectTransform.GetCopyOf(characterTransform.GetComponent<RectTransform>());

                // Both axes multiply the two lossy scales by the canvas reference pixels per unit.
                // For example, 0.5 * 0.02 * 100 gives 1. The smaller axis is applied uniformly.
                float scaleX = charBoxFigure.transform.lossyScale.x
                               * characterTransform.lossyScale.x
                               * twImg.canvas.referencePixelsPerUnit;
                float scaleY = charBoxFigure.transform.lossyScale.y
                               * characterTransform.lossyScale.y
                               * twImg.canvas.referencePixelsPerUnit;
                twImg.transform.localScale = Vector3.one * Mathf.Min(scaleX, scaleY);
                // Reparenting to the canvas keeps the world transform. The copy is then snapped
                // onto the cutscene figure's position and rotation.
                twImg.transform.SetParent(twImg.canvas.transform, true);


                twImg.transform.position = charBoxFigure.transform.position;
                twImg.transform.rotation = charBoxFigure.transform.rotation;


                var offSet = tweenImageRemapper.Offset;


                // The remap offset is applied in screen space: the position goes to screen
                // coordinates, the offset is subtracted, and the result goes back to world
                // coordinates.
                Vector3 position_ = twImg.transform.position;
                Vector3 canvasScreenPoint = twImg.canvas.worldCamera.WorldToScreenPoint(position_);
                twImg.transform.position = twImg.canvas.worldCamera.ScreenToWorldPoint(canvasScreenPoint - (Vector3)offSet);
                // The copy starts fully transparent, fades in, and moves, scales and rotates onto
                // the card character over popupDuration.
                twImg.color = new Color(twImg.color.r, twImg.color.g, twImg.color.b, 0);
                twImg.DOFade(1, fadeDuration).SetEase(Ease.InOutBack);
                tweenObj.transform.DOMove(characterTransform.position, popupDuration).SetEase(popupEase);
                tweenObj.transform.DOScale(Vector3.one, popupDuration).SetEase(popupEase);
                tweenObj.transform.DORotateQuaternion(characterTransform.rotation, popupDuration).SetEase(popupEase);
                // After the fly-in, the copy fades out and destroys itself, and the original
                // cutscene figure is faded back and unpaused.
                DOVirtualEx.DelayedCallFix(popupDuration, () =>
                {
                    twImg.DOFade(0, appearDuration).SetDelay(fadeDuration / 2).SetEase(Ease.Linear).OnComplete(() =>
                    {
                        tweenObj.DestroySelf();
                    });
                    charBoxFigure.DOFade(1, appearDuration + fadeDuration);
                    charBoxTm.DOTogglePause();
                });

                return true;
            }
        }

        /// <summary>
        /// Sets alpha to 0 before anything else, so the popup stays hidden during the fly-in. The
        /// close-area listener is added only on completion, so taps during the opening cannot close
        /// the popup.
        /// </summary>
        public override Tween GetOpenSequence()
        {
            canvasGroup.alpha = 0;

            Sequence sequece = DOTween.Sequence();

            var hasZoomTween = Popup(cardData.name);
            if (hasZoomTween)
            {
                sequece.AppendIntervalFix(popupDuration);
            }

            sequece.Append(
                DOTween
                .To(() => canvasGroup.alpha, a => canvasGroup.alpha = a, 1, appearDuration)
            );

            sequece.OnComplete(() =>
            {
                closeArea.onClick.AddListener(Close);

                // The bubble appears only when not hidden by Initialize and when the card has a
                // finish word key.
                if (hideSpeechBubble == false && cardData.finishWordKey.IsNullOrEmpty() == false)
                {
                    PointF pf = CardDataRepository.FindCardIllustViewData(cardData.name).CharacterOffset;
                    Vector2 characterOffset = pf.ToVector2();
                    PointF pf2 = CardDataRepository.FindCardViewFaceData(cardData.name).FacePosition;
                    Vector2 characterFaceOffset = pf2.ToVector2();
                    // The illustration offset plus the face position, scaled like the card. For
                    // example, (100,50)+(20,200) at scale 1.5 gives (180,375), which
                    // TransformPoint turns into the bubble's world appear point.
                    var offset = (characterOffset + characterFaceOffset) * scale;
                    var bubbleAppearPos = base.transform.TransformPoint(offset);
                    var translatedWord = LocalizationDataRepository.TranslateText(cardData.finishWordKey);

                    speechBubble.SetActive(true);
                    speechBubble.transform.localPosition = new Vector3(Mathf.Sign(offset.x) * speechBubbleLocalPosition.x, speechBubbleLocalPosition.y);
                    speechBubble.Initialize(SpeechBubbleType.Auto, cardData.name, translatedWord, bubbleAppearPos);
                    speechBubble.TextRaycastTarget = true;

                    var uguiAssistant = speechBubble.GetOrAddComponent<UGUIAssistant>();
                    // This event name matches the Handler attribute on OnHandle below.
                    uguiAssistant.SetEventName("SpeechBubbleClicked");

                    speechBubble.PlayAppearanceWithoutLockCutsceneController(true);
                }
            });
            return sequece;
        }

        /// <summary>
        /// Returns null when the GameObject is gone. It removes the close listeners first so
        /// repeated taps cannot start a second close.
        /// </summary>
        public override Tween GetCloseSequence()
        {
            if (base.gameObject == null)
            {
                return null;
            }

            SoundModule.PlayUISound(UISound.Cancel, gameObject);
            closeArea.onClick.RemoveAllListeners();
            var characterScale = characterTransform.localScale * disappearScaleTweenValue;

            Sequence sequence = DOTween.Sequence();
            sequence.Join(characterTransform.DOScale(characterScale, disappearDuration).SetEase(Ease.OutBack));
            sequence.Join(canvasGroup.DOFade(0, disappearDuration));
            // If the bubble is still clickable, the popup's own sequence is paused and the
            // bubble's disappearance tween is returned instead. The paused sequence starts from
            // that tween's callback.
            if (speechBubble.gameObject.activeInHierarchy && speechBubble.TextRaycastTarget)
            {
                sequence.Pause();
                speechBubble.TextRaycastTarget = false;
                speechBubble.SkipTextAnimation();
                return speechBubble.PlayDisappearance(false, () => sequence.Play());
            }
            return sequence;
        }

        /// <summary>
        /// Dismisses and deactivates the bubble on click. Clearing TextRaycastTarget stops repeat
        /// handling and makes the close sequence skip its bubble branch.
        /// </summary>
        [Handler("SpeechBubbleClicked")]
        private void OnHandle(MVUIClick msg)
        {
            if (speechBubble.gameObject.activeInHierarchy && speechBubble.TextRaycastTarget)
            {
                speechBubble.TextRaycastTarget = false;
                speechBubble.SkipTextAnimation();
                speechBubble.PlayDisappearance(false, () => speechBubble.SetActive(false));
            }
        }

        /// <summary>
        /// index is incremented before use, so only the last group gets false as its second SetData
        /// argument. For example, with 3 groups the arguments are true, true, false.
        /// </summary>
        private void SetRelativeCharacter(List<CollectionsScrollData> dataList)
        {
            int index = 0;
            int count = dataList.Count;
            dataList.ForEach(x =>
            {
                index++;
                var groupObj = UnityObject.Instantiate(this.relativeGroupSample, relativeScrollRect.content);
                groupObj.SetActive(true);
                groupObj.SetData(x, index != count);
            });

        }

        /// <summary>
        /// Tweens only sizeDelta.y and keeps x through OverrideY. With auto-activate, a positive
        /// target activates the object at start, and a target of 0 or below deactivates it on
        /// completion.
        /// </summary>
        private DG.Tweening.Tween GetHeightTween(GameObject target, float value, float duration, Ease ease, bool useAutoActivate = false)
        {
            RectTransform rectTransform = target.GetComponent<RectTransform>();
            var tween = DOTween.To(() => rectTransform.sizeDelta.y, t => rectTransform.sizeDelta = rectTransform.sizeDelta.OverrideY(t), value, duration).SetEase(ease);
            if (useAutoActivate)
            {
                if (value > 0)
                {
                    tween.OnStart(() => target.SetActive(true));
                }
                else
                {
                    tween.OnComplete(() => target.SetActive(false));
                }
            }
            return tween;
        }

        private IEnumerator CalcInfoHeight()
        {
            yield return WaitFor.FixedUpdate();

            baseOfOperationGroupHeight = baseOfOperationGroup.GetComponent<RectTransform>().sizeDelta.y;
            powersGroupHeight = powersGroup.GetComponent<RectTransform>().sizeDelta.y;
        }

        /// <summary>
        /// Visible height for the relations list: the canvas height minus 170 and the summary
        /// height, capped at the content height. For example, 1080 - 170 - 200 = 710, against
        /// content of 1200 gives 710, and against content of 400 gives 400.
        /// </summary>
        private void CalcScrollHeight()
        {
            //	스크롤뷰 slide 시, 보이는 height 위치 계산
            float canvasRectHeight = transform.root.GetComponentInChildren<Canvas>().GetComponent<RectTransform>().rect.height;
            float contentRectHeight = relativeScrollRect.content.GetComponent<RectTransform>().rect.height;
            float summaryTextHeight = summaryText.GetComponent<RectTransform>().rect.height;
            int paddingValue = 170;
            relativeScrollHeight = Mathf.Min(canvasRectHeight - paddingValue - summaryTextHeight, contentRectHeight);
        }

        /// <summary>
        /// Tries the state "ShowLogo_" plus the card's MovieLogo and falls back to "HideAllLogos"
        /// when the selector rejects that name.
        /// </summary>
        private void SetMovieLogo(CardData data)
        {
            var requestSuccess = logoSelector.Set($"ShowLogo_{data.MovieLogo}");
            if (requestSuccess == false)
            {
                logoSelector.Set("HideAllLogos");
            }
        }

        /// <summary>
        /// Resets to "_Empty" first, so event cards and characters without a synergy team show no
        /// icon.
        /// </summary>
        private void SetSynergyIcon(CardData data)
        {
            synergyIconSelector.Set("_Empty");
            if (data.cardType == EvtaRel.Data.CardType.EventCard)
                return;

            var synergyTeam = SynergyDataRepository.GetSynergyTeamByCharacter(data.name);
            if (synergyTeam == null)
                return;

            synergyIconSelector.Set(synergyTeam.Name);
        }
    }
}
