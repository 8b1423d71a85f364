/*
 * Drives the card-get cutscene prefab from a timeline. Awake registers the component, builds a
 * detail card under "DetailCardAnchor" and deactivates the object. Setup then loads the character
 * art, registers timeline actions and mutes either the Standard or the Legendary track group.
 * StartPresentation reactivates the object, resets the timeline, runs SetCardChore and plays.
 * While it plays, named graph messages show the detail card and tween FxPro bloom fields or
 * material floats. OffCardGet fades to black and then ends everything. Outcome messages to
 * CardGetPresentationHelper depend on the isSetup and IsPlaying flags, which SafeEnd reads on both
 * normal end and destruction.
 */
using System;
using System.Collections;
using ClientMV.AssetBundle;
using ClientMV.UI;
using DG.Tweening;
using Melvezo;
using IxmeZa;
using UnityEngine;
using UnityEngine.UI;

namespace ClientMV.CardGetScene
{
    public class CardGetPresentation : MonoBehaviour
    {
        [SceneObject("./Timeline")]
        private ClientMV.Presentation.PlayableDirectorHelper mainTimeline;

        [SceneObject("./Timeline/3rd/Card_creat_new/CharacterImage")]
        private Image characterImage;
        [SceneObject("./Timeline/3rd/Card_creat_new/Fx_CharacterBack")]
        private Image characterMask1;
        [SceneObject("./Timeline/3rd/Card_creat_new/Fx_CharacterBack02")]
        private Image characterMask2;
        [SceneObject("./Timeline/3rd/Card_creat_new/Fx_CharacterBack03")]
        private Image characterMask3;
        [SceneObject("./Overlay/InputBlock")]
        private GameObject inputBlock;
        [SceneObject("./Overlay/Transition")]
        private Image transition;

        /// <summary>
        /// True only between Setup and StartPresentation. It lets SafeEnd(false) report an
        /// interruption for a presentation that was set up but never started.
        /// </summary>
        private bool isSetup = false;
        private GameObject card;
        private GameObject fxProCamera;
        private FxPro fxProInstance;

        private Sprite characterSprite;
        private Vector2 characterOffset;
        private Vector2 characterScale;
        private string cardName;
        /// <summary>
        /// Temporary texture created for event cards in SetCardChore; OnDestroy releases it.
        /// </summary>
        private RenderTexture eventCardTexture;

        public bool IsPlaying { get; private set; } = false;


        #region Unity Messages

        private void Awake()
        {
            GameSystem.RegisterObject(this);
            this.Init();
        }

        private void OnDestroy()
        {
            GameSystem.UnregisterObject(this);
            // Destruction always passes false. After EndPresentation has already called
            // SafeEnd(true), both flags are false, so nothing more is dispatched.
            this.SafeEnd(false);
            if (this.eventCardTexture != null)
                RenderTexture.ReleaseTemporary(this.eventCardTexture);
        }

        #endregion


        #region Public Field

        public void StartPresentation()
        {
            // Cleared here because from now on IsPlaying, not isSetup, decides which message
            // SafeEnd sends.
            this.isSetup = false;

            this.Reset();
            // SetCardChore waits one update before it renders, so the card's layout is built
            // first.
            Chore.Execute<string>(this.SetCardChore, this.cardName);

            this.mainTimeline.Play();
            this.IsPlaying = true;
        }

        /// <summary>
        /// 카드 대입 전 StartPresentation의 Reset에 의해 isPlaying 이 true가 되어서 생기는 오작동 방지용 SafeEnd에 필요한 체크
        /// ex) 카드도감 오픈 -> 팩도감 오픈 후 사용
        /// </summary>
        public void Setup(string cardName)
        {
            this.isSetup = true;
            this.cardName = cardName;
            this.SetCharacter(cardName);

            // Both actions are registered under fixed keys of the timeline's ActionPool and ignore
            // their duration argument.
            this.mainTimeline.ActionPool["DisableInputBlock"] = new Action<float>((duration) => 
            {
                if (this.inputBlock != null)
                    this.inputBlock.SetActive(false);
            });

            this.mainTimeline.ActionPool["PauseTimeline"] = new Action<float>((duration) =>
            {
                if (this.mainTimeline.IsPlaying)
                    this.mainTimeline.Pause();
            });

            // 타임라인 설정
            bool isLegendary = (ClientMV.Data.DB.CardDataRepository.GetCardData(cardName).rarity == EvtaRel.CardRarity.Legendary);
            // Exactly one group plays. For a Legendary card the Standard group is muted and the
            // Legendary group is not; for any other rarity it is the reverse.
            this.mainTimeline.SetTrackGroupMute("Standard", isLegendary);
            this.mainTimeline.SetTrackGroupMute("Legendary", !isLegendary);
        }

        #endregion


        #region Methods
        private void Init()
        {
            Transform cardAnchor = gameObject.FindChildByName<Transform>("DetailCardAnchor");
            GameObject cardPrefab = BundleResources.Load<GameObject>("Prefabs/UI/Card/CARD_Detail");
            if (this.card != null)
            {
                this.card.SetActive(false);
                GameObject.Destroy(this.card);
            }
            // The detail card is parented to the anchor and moved to the first sibling, so it
            // draws behind its siblings. Its layer is set recursively to "No PostEffect Layer".
            this.card = GameObject.Instantiate<GameObject>(cardPrefab, cardAnchor.transform);
            card.transform.localPosition = Vector3.zero;
            card.SetLayer("No PostEffect Layer", true);
            card.transform.SetAsFirstSibling();

            // 이하의 behavior 는 Reset에서 움직이지 않는다 - 카드도감의 AddressableAsset에 대한 로딩속도 때문..
            inputBlock.SetActive(true);
            transition.gameObject.SetActive(false);
            // The object stays inactive until StartPresentation calls Reset.
            gameObject.SetActive(false);
        }

        private void Reset()
        {
            this.gameObject.SetActive(true);
            this.mainTimeline.Reset();
        }

        private void EndPresentation()
        {
            new ClientMV.DuelScene.GyroscopeDetailCard.Close().Dispatch();
            // SafeEnd(true) runs before Destroy. Destruction then triggers OnDestroy and
            // SafeEnd(false), which finds IsPlaying already false.
            this.gameObject.SetActive(false);
            this.SafeEnd(true);
            GameObject.Destroy(this.gameObject);
        }

        // 시퀀스가 어쩔수없이 중단 되었을 때 필요
        private void SafeEnd(bool success)
        {
            // 셋업이 되어있고 완전히 종결되지 않은 상황에서 실패했을 경우 invalid 먼저 보낸다. 
            if (this.isSetup && success == false)
            {
                this.isSetup = false;
                new CardGetPresentationHelper.PresentationInterrupted().Dispatch();
            }

            // 셋업과는 독립적으로 is playing이 true라면 isplaying을 끄고 
            // success가 true면 종결메시지를 보내고, false면 microsequence에서 중단되었다는 것이므로 interrupted를 보낸다.
            if (this.IsPlaying == true)
            {
                this.IsPlaying = false;
                if (success)
                {
                    new CardGetPresentationHelper.PresentationCompleted().Dispatch();
                }
                else
                {
                    new CardGetPresentationHelper.PresentationInterrupted().Dispatch();
                }

            }
        }
        #endregion


        #region Message Handler

        [Handler("OffCardGet")]
        private void OffCardGet(UI.MVUIMessage.AssistUp msg)
        {
            // The transition image fades from transparent black to opaque black over 0.5 seconds,
            // and only then does EndPresentation run.
            ClientMV.Sound.SoundModule.ReturnToMenuPlaylist(true);
            transition.gameObject.SetActive(true);
            transition.color = new Color(0, 0, 0, 0);
            transition.DOColor(new Color(0, 0, 0, 1), 0.5f).OnComplete(() => 
            {
                EndPresentation();
            });
        }

        [Handler("ShowDetailCard")]
        private void HaveToBind(OnGraphStartMessage msg)
        {
            this.card.SetActive(true);
            // The character image is hidden once the detail card is shown. The card itself is
            // passed on in the Open message that EndPresentation later closes.
            characterImage.SetActive(false);
            new ClientMV.DuelScene.GyroscopeDetailCard.Open(this.card).Dispatch();

            ClientMV.Presentation.VibrationModule.VibrateDevice(MoreMountains.NiceVibrations.HapticTypes.HeavyImpact, ClientMV.Presentation.VibrationModule.VibrationConfig.Etc);
        }

        [Handler("FxPro")]
        private void ChangeFxProProperty(OnGraphStartMessage msg)
        {
            // Reads four entries from the message dictionary: "Name" for the object, "Start" and
            // "End" as float bounds, and "Property" for the bloom field.
            var dictionary = msg.Dictionary;
            var duration = msg.Duration;

            var objectName = dictionary["Name"];
            var start = dictionary.Get<float>("Start");
            var end = dictionary.Get<float>("End");
            var propertyName = dictionary["Property"];

            //변수명 띄어쓰기 제거 - ex) Bloom Amount -> BloomAmount
            propertyName = propertyName.Replace(" ", string.Empty);

            // If the object or its FxPro component is missing, an error has already been logged
            // and no tween is made.
            var fxPro = this.GetFxPro(objectName);
            if (fxPro == null)
                return;
            var type = fxPro.BloomParams.GetType();
            // The bloom field is found by reflection on the runtime type of BloomParams, so the
            // property name must match a public field name exactly once spaces are removed.
            var field = type.GetField(propertyName);


            // Unlike ChangeMaterialValue, this tween is not added to the Presentation Holder.
            this.MakeToTween(start, end, duration, (value) =>
            {
                field.SetValue(fxPro.BloomParams, value);
            });

        }

        [Handler("ControlMaterial")]
        private void ControlMaterial(OnGraphStartMessage msg)
        {
            var propertyName = msg.Dictionary["Property"];
            // An empty or null property is logged and skipped before any object lookup is done.
            if (propertyName.IsNullOrEmpty())
            {
                Debug.LogError("Property값을 찾을 수 없습니다.");
                return;
            }

            ChangeMaterialValue(msg.Dictionary, msg.Duration, propertyName);
        }

        #endregion


        #region Private Field

        private void SetCharacter(string cardName)
        {
            // Offset and scale come from the Detail view data and are stored before SetSprite is
            // called, because SetSprite applies them to every image.
            var cardViewData = ClientMV.Data.DB.CardDataRepository.FindCardViewData(cardName, EvtaRel.Data.CardViewType.Detail);
            this.characterOffset = new Vector2(cardViewData.CharacterOffsetX, cardViewData.CharacterOffsetY);
            this.characterScale = new Vector2(cardViewData.CharacterScaleX, cardViewData.CharacterScaleY);
            this.characterSprite = AssetBundleManager.LoadCardAsset<Sprite>(cardName, "character");

            // 카드 뷰타입정보로 widthHeight 오버라이드 - 임시코드..
            Vector2? widthHeight = default;
            var cardData = ClientMV.Data.DB.CardDataRepository.GetCardData(cardName);
            if (cardData.cardType == EvtaRel.Data.CardType.EventCard)
            {
                // Event cards override the image size with these fixed dimensions. Other cards are
                // resized by height in SetSprite.
                widthHeight = new Vector2(738f, 1024f);
            }
            this.SetSprite(this.characterImage, default, widthHeight);

            // New stencill material for the characterMasks
            var characterMaterial = new Material(this.characterMask1.material);
            this.SetSprite(this.characterMask1, characterMaterial, widthHeight);
            this.SetSprite(this.characterMask2, characterMaterial, widthHeight);
            this.SetSprite(this.characterMask3, characterMaterial, widthHeight);
        }

        private void SetSprite(Image image, Material material, Vector2? overrideWidthHeight = default)
        {
            image.sprite = this.characterSprite;
            if (overrideWidthHeight == null)
            {
                image.ResizeImageWithHeight(ClientMV.Data.MagicNumbers.CARDIMAGE_HEIGHT);
            }
            else
            {
                // Setting both anchors to the same point makes sizeDelta the rect's absolute size.
                // SetAllDirty makes the graphic rebuild with the new size.
                image.rectTransform.anchorMax = image.rectTransform.anchorMin;
                image.rectTransform.sizeDelta = overrideWidthHeight.Value;
                image.SetAllDirty();
            }
            image.rectTransform.localPosition = characterOffset;
            image.rectTransform.localScale = this.characterScale;

            if (material != null)
            {
                image.material = material;
            }
        }

        /// <summary>
        /// 액션카드용 카드 설정
        /// </summary>
        private IEnumerator SetCardChore(string cardName)
        {
            // The card is activated only while it is filled and rendered, and it is turned off
            // again at the end. ShowDetailCard turns it back on later.
            this.card.SetActive(true);

            var cardView = card.GetComponent<CardView>();
            var cardData = ClientMV.Data.DB.CardDataRepository.GetCardData(cardName);
            cardView.Set(cardData);

            yield return WaitFor.Update();

            // 에셋번들에 있는 마스크 이미지를 UI에 그려서 씬에 그대로 Set
            switch (cardData.cardType)
            {
                case EvtaRel.Data.CardType.MeleeCharacterCard:
                case EvtaRel.Data.CardType.RangeCharacterCard:
                    break;
                case EvtaRel.Data.CardType.EventCard:
                    // For event cards, the card UI is drawn onto a 520x720 temporary texture with
                    // a clear background. That texture becomes the character image's material main
                    // texture, and the sprite is cleared so only the texture shows.
                    var temp = RenderTexture.GetTemporary(520, 720);
                    GraphicRenderTextureHelper.RenderGraphicNow(temp, this.card.transform as RectTransform, Color.clear);

                    this.characterImage.sprite = null;
                    this.characterImage.material.mainTexture = temp;
                    this.eventCardTexture = temp;
                    break;
                case EvtaRel.Data.CardType.LeaderCard:
                    break;
            }

            this.card.SetActive(false);
        }


        private Tween MakeToTween(float start, float end, float duration, Action<float> action)
        {
            // The local value serves as DOTween's getter and setter state. Each step stores the
            // new value and passes it to the action.
            var value = start;

            var tweener = DOTween.To(() => value, (t) =>
            {
                value = t;
                action.Invoke(value);
            }, end, duration);

            return tweener;
        }

        private FxPro GetFxPro(string objectName)
        {
            // The lookup is cached by object name and repeated only when the name changes or
            // nothing is cached. If the object is found but has no FxPro, a later call with the
            // same name skips the lookup and returns the cached null instance.
            if (this.fxProCamera == null || this.fxProCamera.name != objectName)
            {
                this.fxProCamera = GameObject.Find(objectName);
                if (this.fxProCamera == null)
                {
                    Debug.LogError($"{objectName} 을 찾을 수 없습니다.");
                    return null;
                }

                this.fxProInstance = this.fxProCamera.GetComponent<FxPro>();
                if (this.fxProInstance == null)
                {
                    Debug.LogError($"{objectName}에 FxPro가 없습니다.");
                    return null;
                }

            }
            return fxProInstance;
        }

        private void ChangeMaterialValue(SerializableDictionary dictionary, float duration, string propertyName)
        {
            var objectName = dictionary["Name"];
            var start = dictionary.Get<float>("Start");
            var end = dictionary.Get<float>("End");

            // The graphic is searched among this object's children by name, and the float is set
            // on materialForRendering.
            var maskableGraphic = gameObject.FindChildByName<MaskableGraphic>(objectName);

            if (maskableGraphic == null)
            {
                Debug.LogError($"{objectName} 을 찾을 수 없습니다.");
                return;
            }

            var tween = MakeToTween(start, end, duration, (value) =>
            {
                maskableGraphic.materialForRendering.SetFloat(propertyName, value);
            });

            // When the tween ends, a graphic that is inactive at that moment has the property
            // reset to its start value.
            tween.OnComplete(() =>
            {
                if (maskableGraphic.IsActive() == false)
                    maskableGraphic.materialForRendering.SetFloat(propertyName, start);
            });

            // The tween is added to Presentation.Holder, unlike the FxPro tweens.
            ClientMV.Presentation.Holder.Add(tween);
        }

        #endregion
    }
}
