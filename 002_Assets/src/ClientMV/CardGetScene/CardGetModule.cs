/*
 * Plays a card-acquisition cutscene when a PlayCardGet message arrives. OnRegistered finds or
 * creates two presentation roots, and CheckCardDataType turns on the one that matches the card
 * type and stores it in cardGetRoot. The Initialize methods then look up the card anchor,
 * timeline, character images, input block and transition under that root. ShowPresentationOnce
 * sets up the character art, renders the card in a chore, wires the timeline callbacks and plays
 * the timeline. Timeline events arrive as handled messages (ShowDetailCard, ControlMaterial,
 * FxPro) that show the card or tween material and bloom values. Closing resets the timeline, hides
 * the root, dispatches end messages and runs the stored onComplete callback.
 */
using ClientMV.Data;
namespace ClientMV.CardGetScene
{
    using System;
    using System.Collections;
    using DG.Tweening;
    using DG.Tweening.Core;
    using IxmeZa;
    using ClientMV.AssetBundle;
    using static ClientMV.Data.DB;
    using static ClientMV.DuelScene.GyroscopeDetailCard;
    using ClientMV.Presentation;
    using ClientMV.Sound;
    using ClientMV.UI;
    using EvtaRel.Data;
    using Melvezo;
    using UnityEngine;
    using UnityEngine.UI;
    using AssistUp = ClientMV.UI.MVUIMessage.AssistUp;

    public class CardGetModule : Module
    {
        public bool IsInitialized
        {
            get;
            set;
        }

        /// <summary>
        /// The detail card instance. It is destroyed and recreated under DetailCardAnchor on every
        /// presentation, and stays hidden until the ShowDetailCard handler turns it on.
        /// </summary>
        private GameObject card;
        /// <summary>
        /// Whichever of characterRoot or actionRoot serves the current card. It is null until
        /// CheckCardDataType runs, and every lookup and tween target is searched under it.
        /// </summary>
        private GameObject cardGetRoot;

        private PlayableDirectorHelper mainTimeline;
        private Image characterImage;
        private Image characterMask1;
        private Image characterMask2;
        private Image characterMask3;
        private GameObject inputBlock;
        /// <summary>
        /// Per-card values filled by SetCharacter. SetSprite then applies them to the character
        /// image and all three mask images.
        /// </summary>
        private Sprite characterSprite;
        private Vector2 characterOffset;
        private Vector2 characterScale;

        /// <summary>
        /// Cache for GetFxPro, matched by object name, so repeated FxPro events for the same camera
        /// skip the scene search.
        /// </summary>
        private GameObject fxProCamera;
        private FxPro fxProInstance;
        private Action onComplete;

        /// <summary>
        /// Set when GyroModule already existed at presentation start, so that OnUnregistering
        /// leaves that module registered.
        /// </summary>
        private bool registeredBeforeRegiser;
        
        private GameObject actionRoot;
        private GameObject characterRoot;
        
        private Image transition;

        /// <summary>
        /// Chooses the card prefab and decides whether the Open and Close UI messages are
        /// dispatched.
        /// </summary>
        private bool isLeader;

        /// <summary>
        /// Temporary render texture that holds the rendered event card. It is released before a new
        /// one is taken, so at most one is held at a time.
        /// </summary>
        private RenderTexture eventCardTexture;

        public override void OnRegistered()
        {
            // Roots already in the scene are reused by name. Otherwise the prefab is instantiated
            // under "Root" (or at the scene's top level when Root is absent) and kept inactive
            // until CheckCardDataType activates it.
            var obj = GameObject.Find("Root");
            var root = obj != null ? obj.transform : null;
            var character = GameObject.Find("CardGetRoot_New");
            var action = GameObject.Find("CardGetRoot_New_Action");
            
            if (character != null)
            {
                characterRoot = character;    
            }
            else
            {
                var characterPrefab = BundleResources.Load<GameObject>("Prefabs/Cutscene/CardGet/CardGetRoot_New");
                characterRoot = UnityEngine.Object.Instantiate(characterPrefab,root);
                characterRoot.name = "CardGet_Character";
                characterRoot.SetActive(false);
            }

            if (action != null)
            {
                actionRoot = action;
            }
            else
            {
                var actionPrefab = BundleResources.Load<GameObject>("Prefabs/Cutscene/CardGet/CardGetRoot_New_Action");
                actionRoot = UnityEngine.Object.Instantiate(actionPrefab,root);
                actionRoot.name = "CardGet_Action";
                actionRoot.SetActive(false);
            }
            // Cleared so that no root is used until CheckCardDataType picks one for a specific
            // card.
            cardGetRoot = null;
        }

        // 카드 획득 연출의 루트(캐릭터/액션)를 준비합니다. 장면이 바뀌어 루트가 사라졌을 때만 다시 만듭니다.
        public void Initialize()
        {
            if (characterRoot == null || actionRoot == null)
            {
                OnRegistered();
            }
            IsInitialized = true;
        }

        public override void OnUnregistering()
        {
            // GyroModule is unregistered only when this module registered it in
            // ShowPresentationOnce.
            if (!registeredBeforeRegiser)
            {
                GameSystem.UnregisterModule<GyroModule>();
            }
        }

        [Handler]
        private void OnHandle(PlayCardGet msg)
        {
            ShowPresentationOnce(msg.CardName,msg.IsLeader);
        }
        public class PlayCardGet : MessageBase
        {
            public string CardName;
            public bool IsLeader;
        }

        private void ShowPresentationOnce(string cardName,bool isLeader)
        {
             // Must run first, because both Initialize methods search under cardGetRoot, which
             // this call assigns.
             CheckCardDataType(cardName);
            this.isLeader = isLeader;
            if (this.isLeader)
            {
                InitializeLeaderPresentation();
            }
            else
            {
                InitializePresentation();
            }
            
            // GyroModule is registered for the presentation only if it is missing; otherwise the
            // flag records that it was already there.
            var gyroModule = GameSystem.FindModule<GyroModule>();
            if (gyroModule == null)
            {
                GameSystem.RegisterModule(new GyroModule());
            }
            else
            {
                registeredBeforeRegiser = true;
            }

            // Needs characterImage and the mask images that the Initialize call above just looked
            // up.
            SetCharacter(cardName);

            //카드를 렌더후 켜야함
            Chore.Execute(SetCardChore, cardName);

            // The timeline calls these named actions from its own tracks. DisableInputBlock lets
            // input through before the end, and PauseTimeline holds playback at that point if it
            // is still running.
            mainTimeline.Reset();
            mainTimeline.ActionPool["DisableInputBlock"] = new Action<float>((duration) =>
            {
                if (inputBlock != null)
                {
                    inputBlock.SetActive(false);
                }
            });
            mainTimeline.ActionPool["PauseTimeline"] = new Action<float>((duration) =>
            {
                if (mainTimeline.IsPlaying)
                {
                    mainTimeline.Pause();
                }
            });

            // Normal end of the timeline. It closes without the fade that the AssistUp handler
            // uses.
            mainTimeline.SetOnComplete(() =>
            {
                inputBlock.SetActive(false);
                OffCardGet();
                if (this.onComplete != null)
                {
                    this.onComplete();
                }

                SoundModule.ReturnToMenuPlaylist();
            });

            mainTimeline.Play();
        }
        
        private void CheckCardDataType(string cardName)
        {
            // Event cards use actionRoot and every other card type uses characterRoot. The other
            // root is deactivated so that only one is visible.
            var category = CardDataRepository.GetCardData(cardName).cardType;
            GameObject obj;
            
            if (category == CardType.EventCard)
            {
                cardGetRoot = actionRoot;
                obj = characterRoot;
            }
            else
            {
                cardGetRoot = characterRoot;
                obj = actionRoot;
            }
            
            cardGetRoot.SetActive(true);
            obj.SetActive(false);
        }
        
        private void InitializePresentation()
        {
            // Builds a regular detail card and caches the scene references that the later steps
            // and handlers use.
            var detailCardAnchor = cardGetRoot.FindChildByName<Transform>("DetailCardAnchor");
            var cardPrefab = BundleResources.Load<GameObject>("Prefabs/UI/Card/CARD_Detail");

            // Deactivated first because Destroy takes effect only at the end of the frame, which
            // would otherwise leave the old card visible alongside the new one.
            if (this.card != null)
            {
                this.card.SetActive(false);
                UnityEngine.Object.Destroy(this.card);
            }

            this.card = UnityEngine.Object.Instantiate(cardPrefab, detailCardAnchor.transform);
            this.card.transform.localPosition = Vector3.zero;
            this.card.SetLayer("No PostEffect Layer");

            // Placed first among the anchor's children, so in UI draw order it renders beneath its
            // siblings.
            this.card.transform.SetAsFirstSibling();

            this.mainTimeline = cardGetRoot.FindChildByName<PlayableDirectorHelper>("Timeline");
            
            this.characterImage = cardGetRoot.FindChildByName<Image>("CharacterImage");
            this.characterMask1 = cardGetRoot.FindChildByName<Image>("Fx_CharacterBack");
            this.characterMask2 = cardGetRoot.FindChildByName<Image>("Fx_CharacterBack02");
            this.characterMask3 = cardGetRoot.FindChildByName<Image>("Fx_CharacterBack03");
            this.inputBlock = cardGetRoot.FindChildByName("InputBlock");
            // Blocks input for the presentation. The DisableInputBlock action or completion turns
            // it off again.
            this.inputBlock.SetActive(true);

            this.transition = cardGetRoot.FindChildByName("Transition").GetComponent<Image>();
            // Hidden here and shown only by the fade in the AssistUp handler.
            this.transition.gameObject.SetActive(false);
        }
        
        /// <summary>
        /// Same setup as InitializePresentation, but it uses the leader prefab and turns on the
        /// card's glow.
        /// </summary>
        private void InitializeLeaderPresentation()
        {
            var detailCardAnchor = cardGetRoot.FindChildByName<Transform>("DetailCardAnchor");
            var cardPrefab = BundleResources.Load<GameObject>("Prefabs/UI/Card/CARD_Leader_Detail");

            if (this.card != null)
            {
                this.card.SetActive(false);
                UnityEngine.Object.Destroy(this.card);
            }

            this.card = UnityEngine.Object.Instantiate(cardPrefab, detailCardAnchor.transform);
            this.card.transform.localPosition = Vector3.zero;
            this.card.SetLayer("No PostEffect Layer");

            this.card.transform.SetAsFirstSibling();
            
            var cardView = card.GetComponent<CardView>();
            cardView.VisibleGlow = true;

            this.mainTimeline = cardGetRoot.FindChildByName<PlayableDirectorHelper>("Timeline");
            
            this.characterImage = cardGetRoot.FindChildByName<Image>("CharacterImage");
            this.characterMask1 = cardGetRoot.FindChildByName<Image>("Fx_CharacterBack");
            this.characterMask2 = cardGetRoot.FindChildByName<Image>("Fx_CharacterBack02");
            this.characterMask3 = cardGetRoot.FindChildByName<Image>("Fx_CharacterBack03");
            this.inputBlock = cardGetRoot.FindChildByName("InputBlock");
            this.inputBlock.SetActive(true);

            this.transition = cardGetRoot.FindChildByName("Transition").GetComponent<Image>();
            this.transition.gameObject.SetActive(false);
            
            // These effect objects are removed from the root itself rather than hidden, so they
            // are absent on any later presentation that reuses this root.
            var fxGlow = cardGetRoot.FindChildByName("Fx_CardEdge_Glow");
            UnityEngine.Object.DestroyImmediate(fxGlow);
            
            var fxMask = cardGetRoot.FindChildByName("Fx_Card_GlowMask02");
            UnityEngine.Object.DestroyImmediate(fxMask);
        }
        
        /// <summary>
        /// The callback runs once per close on either path. It is kept for later presentations
        /// until it is replaced.
        /// </summary>
        public void SetOnComplete(Action onComplete)
        {
            this.onComplete = onComplete;
        }

        [Handler("OffCardGet")]
        private void OffCardGet(ClientMV.UI.MVUIMessage.AssistUp msg)
        {
            // Fades the transition image from transparent to opaque black over 0.5 seconds, then
            // closes under the black screen and runs the callback.
            SoundModule.ReturnToMenuPlaylist();
            transition.gameObject.SetActive(true);
            transition.color = new Color(0, 0, 0, 0);
            transition.DOColor(new Color(0, 0, 0, 1), 0.5f).OnComplete(() =>
            {
                OffCardGet();
                if (this.onComplete != null)
                {
                    this.onComplete();
                }
            });
        }
        
        private void OffCardGet( )
        {
            // Shared close step for both exit paths.
            mainTimeline.Reset();
            if(cardGetRoot != null)
            {
                cardGetRoot.SetActive(false);
            }
            // PresentationEnd is always sent. Close is sent only for non-leader cards, which
            // matches the Open that HaveToBind dispatches only for them.
            new PresentationEnd().Dispatch();
            if (!isLeader)
            {
                new Close().Dispatch();
            }
        }

        [Handler("ShowDetailCard")]
        private void HaveToBind(OnGraphStartMessage msg)
        {
            // Timeline event that swaps the character art for the detail card rendered earlier.
            card.SetActive(true);
            characterImage.SetActive(false);
            if (!isLeader)
            {
                new Open((card)).Dispatch();
            }
        }

        private void SetCharacter(string name)
        {
            // Offset and scale come from the card's Detail view data. Event cards get a fixed
            // 738x1024 size, while other cards are resized to the card image height.
            var characterViewData = CardDataRepository.FindCardViewData(name, CardViewType.Detail);
            characterOffset = new Vector2(
                characterViewData.CharacterOffsetX,
                characterViewData.CharacterOffsetY);
            characterScale = new Vector2(
                characterViewData.CharacterScaleX,
                characterViewData.CharacterScaleY);

            characterSprite = AssetBundleManager.LoadCardAsset<Sprite>(name, "character");

            Vector2? overrideWidthHeight = null;
            var card = CardDataRepository.GetCardData(name);
            if (card.cardType == CardType.EventCard)
            {
                overrideWidthHeight = new Vector2(738, 1024);
            }

            SetSprite(characterImage, null, overrideWidthHeight);
            // One copy of the first mask's material is assigned to all three masks, so they share
            // a single instance instead of the asset material. The character image keeps its own
            // material.
            var mat = new Material(characterMask1.material);


            SetSprite(characterMask1, mat, overrideWidthHeight);
            SetSprite(characterMask2, mat, overrideWidthHeight);
            SetSprite(characterMask3, mat, overrideWidthHeight);
        }

        private void SetSprite(Image image, Material material, Vector2? overrideWidthHeight = null)
        {
            image.sprite = characterSprite;

            // In the override branch, anchorMax is set equal to anchorMin so that sizeDelta
            // becomes the exact width and height. SetAllDirty then forces the graphic to rebuild
            // with the new size.
            if (overrideWidthHeight == null)
            {
                ImageEx.ResizeImageWithHeight(image, MagicNumbers.CARDIMAGE_HEIGHT);
            }
            else
            {
                image.rectTransform.anchorMax = image.rectTransform.anchorMin;
                image.rectTransform.sizeDelta = overrideWidthHeight.Value;
                image.SetAllDirty();
            }

            image.rectTransform.localPosition = characterOffset;
            image.rectTransform.localScale = characterScale;

            if (material != null)
            {
                image.material = material;
            }
        }

        [Handler("ControlMaterial")]
        private void ControlMaterial(OnGraphStartMessage msg)
        {
            // The timeline event must name a material property; without one, the event is logged
            // and ignored.
            var property = msg.Dictionary["Property"];
            if (property.IsNullOrEmpty())
            {
                Debug.LogError("Property값을 찾을 수 없습니다.");
                return;
            }

            ChangeMaterialValue(msg.Dictionary, msg.Duration, property);
        }

        private void ChangeMaterialValue(SerializableDictionary dictionary, float duration, string propertyName)
        {
            // Tweens the property on the named graphic under cardGetRoot from Start to End over
            // the event duration. The tween is added to Holder.
            var name = dictionary["Name"];
            var start = dictionary.Get<float>("Start");
            var end = dictionary.Get<float>("End");

            var image = cardGetRoot.FindChildByName<MaskableGraphic>(name);
            if (image == null)
            {
                Debug.LogError(name + " 을 찾을 수 없습니다.");
                return;
            }

            var tween = MakeToTween(start, end, duration, (value) =>
            {
                image.materialForRendering.SetFloat(propertyName, value);
            });
            tween.OnComplete(() =>
            {
                // If the graphic is already hidden when the tween ends, the property is set back
                // to Start so that the next showing begins from its initial value.
                if (!image.IsActive())
                {
                    image.materialForRendering.SetFloat(propertyName, start);
                }
            });

            Holder.Add(tween);
        }

        /// <summary>
        /// The card is activated so that CardView can be filled at level 1, and one update is
        /// awaited so the layout settles. The card is then hidden again until ShowDetailCard.
        /// </summary>
        private IEnumerator SetCardChore(string cardName)
        {
            card.SetActive(true);
            var cardView = card.GetComponent<CardView>();
            var data = CardDataRepository.GetCardData(cardName);
            cardView.Set(data, level: 1);
            
            yield return WaitFor.Update();
            switch (data.cardType)
            {
                case CardType.MeleeCharacterCard:
                case CardType.RangeCharacterCard:
                    break;
                case CardType.EventCard:
                    // The previous event card texture is returned to the temporary pool before a
                    // new one is requested.
                    if (eventCardTexture != null)
                    {
                        RenderTexture.ReleaseTemporary(eventCardTexture);
                        eventCardTexture = null;
                    }
                    var target = RenderTexture.GetTemporary(
                        520,
                        720,
                        0,
                        RenderTextureFormat.ARGB32);

                    // Event cards are drawn into a 520x720 texture on a clear background. That
                    // texture replaces the character sprite as the main texture of the character
                    // image's material.
                    GraphicRenderTextureHelper.RenderGraphicNow(target, card.transform as RectTransform, Color.clear);
                    characterImage.sprite = null;
                    characterImage.material.mainTexture = target;
                    eventCardTexture = target;
                    break;
            }
            card.SetActive(false);
        }

        [Handler("FxPro")]
        private void ChangeFxProProperty(OnGraphStartMessage msg)
        {
            var dictionary = msg.Dictionary;
            var duration = msg.Duration;

            var objectName = dictionary["Name"];
            var start = dictionary.Get<float>("Start");
            var end = dictionary.Get<float>("End");
            var propertyName = dictionary["Property"];

            // Spaces are removed so the name can be matched by reflection to a public field of
            // BloomParams. GetField returns null when no field has that name.
            propertyName = propertyName.Replace(" ", string.Empty);

            var fxPro = GetFxPro(objectName);

            var type = fxPro.BloomParams.GetType();
            var field = type.GetField(propertyName);

            MakeToTween(start, end, duration, (value) =>
            {
                field.SetValue(fxPro.BloomParams, value);
            });
        }

        /// <summary>
        /// Tweens a captured local from start to end with DOTween.To and passes every step to
        /// action. For example, with start 0, end 1 and duration 0.5, the action receives values
        /// rising from 0 to 1 over half a second.
        /// </summary>
        private Tween MakeToTween(float start, float end, float duration, Action<float> action)
        {
            var value = start;
            var tween = DOTween.To(() => value, (t) =>
            {
                value = t;
                action(value);
            }, end, duration);

            return tween;
        }

        private FxPro GetFxPro(string objectName)
        {
            // The lookup repeats when the name changes or the cached object was destroyed (a
            // destroyed Unity object compares equal to null). On failure it logs and returns null.
            if (this.fxProCamera == null || fxProCamera.name != objectName)
            {
                this.fxProCamera = GameObject.Find(objectName);

                if (fxProCamera == null)
                {
                    Debug.LogError(objectName + " 을 찾을 수 없습니다.");
                    return null;
                }

                this.fxProInstance = fxProCamera.GetComponent<FxPro>();

                if (fxProInstance == null)
                {
                    Debug.LogError(objectName + "에 FxPro가 없습니다.");
                    return null;
                }
            }

            return fxProInstance;
        }
        
        /// <summary>
        /// Dispatched when the presentation closes, on either exit path.
        /// </summary>
        public class PresentationEnd : MessageBase {}
    }
}
