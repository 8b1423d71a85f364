/*
 * Runs the duel's enlarged-card popup, which shows one card with its summary text and up to three
 * action buttons: use, move and discard. A button press only records a Mode and closes. Other code
 * reads the choice afterwards through IsUseMode, IsMoveMode and IsDiscardMode, and Open resets it
 * to None. The popup registers with ModalModule on Open and unregisters when the close tween
 * finishes; a ClosePopupRequest is answered only at that point. When a ScenarioDuelModule exists,
 * it can restrict which card may be opened and is told which card is shown.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using ClientMV.DuelScene;
using ClientMV.Cutscene;
using ClientMV.Data;
using ClientMV.Presentation;
using ClientMV.Sound;
using ClientMV.UI.Modal;
using Melvezo;
using IxmeZa;
using Task = System.Threading.Tasks.Task;
using EvtaRel;
using EvtaRel.Data;

namespace ClientMV.UI
{
    using static ClientMV.Data.DB;
    public class DetailCardModule : Module, IPopup
    {
        /// <summary>
        /// 확대된 카드 옆에 붙을 스킬 내용을 보여줄 FlowText
        /// </summary>
        [SceneObject("Front UI Layer/BattlefieldDetailCardPopup/FlowText")]
        private FlowText flowText;

        [SceneObject("Front UI Layer/BattlefieldDetailCardPopup")]
        private DetailCardUIAnimation cardUIAnimation;

        [SceneObject("Front UI Layer/BattlefieldDetailCardPopup")]
        private ButtonGroupUIAnimation buttonUIAnimation;

        [SceneObject("Front UI Layer/BattlefieldDetailCardPopup/ContentsGroup")]
        private LayoutGroup layoutGroup;
        
        [SceneObject("Front UI Layer/BattlefieldDetailCardPopup")] private GameObject gameObject;

        [SceneObject("Front UI Layer/BattlefieldDetailCardPopup")]
        private Transform transform;

        /// <summary>
        /// None means no action was chosen. The other values are set by the matching button and
        /// stay until the next Open or ResetMode.
        /// </summary>
        private enum Mode
        {
            None,
            Use,
            Move,
            Discard,
        }

        /// <summary>
        /// Holds the pending close request. It stays non-null until the close tween completes, so a
        /// second request is answered at once instead of closing twice.
        /// </summary>
        private ClosePopupRequest closePopupRequest = null;
        private GameObject cardSpritePosition = null;
        private Button useButton = null;
        private Button moveButton = null;
        private Button markDiscardButton = null;
        private GameObject cardSprite = null;
        private EvtaRel.CardDesc currentCard = null;
        /// <summary>
        /// True from the start of CloseAnimation until its completion callback, and also cleared by
        /// OpenAnimation. The button handlers and close requests check it and do nothing while it
        /// is set.
        /// </summary>
        private bool isInputBlock = false;
        public bool IsMyPlayerMyMainTurn { get; set; }
        public bool MyPlayerNo { get; private set; }

        private ScenarioDuelModule scenarioDuelModule;
        /// <summary>
        /// Looked up lazily and cached once found. While the module is absent, the lookup repeats
        /// on each access.
        /// </summary>
        private ScenarioDuelModule ScenarioDuelModule =>
            scenarioDuelModule ?? (scenarioDuelModule = Melvezo.GameSystem.FindModule<ScenarioDuelModule>());

        private Mode mode;

        public GameObject GameObject => gameObject;

        public bool IsSytemPopup { get; set; }
        public bool UseBackButton => true;

        [Handler("DetailCard/CloseButton")]
        private void OnCloseBtnClicked(MVUIInputModule.MVUIClick msg)
        {
            if (isInputBlock)
                return;

            SoundModule.PlayUISound(UISound.Cancel);

            Close();
        }

        [Handler("DetailCard/Button1")]
        private void OnUseButtonClicked(MVUIInputModule.MVUIClick msg)
        {
            if (isInputBlock)
                return;
            
            SoundModule.PlayUISound(UISound.Click);
            
            mode = Mode.Use;
            Close();
        }

        [Handler("DetailCard/Button2")]
        private void OnMoveButtonClicked(MVUIInputModule.MVUIClick msg)
        {
            if (isInputBlock)
                return;
            
            SoundModule.PlayUISound(UISound.Click);
            
            mode = Mode.Move;
            
            // The move recommendation carries the current card id. Close leaves currentCard set,
            // so GetCardId still returns that id afterwards.
            var updateRecommendation = new UpdateMoveRecommendationMessage()
            {
                CardId = GetCardId()
            };
            updateRecommendation.Dispatch();

            Close();
        }

        [Handler("DetailCard/Button3")]
        private void OnDiscardButtonClicked(MVUIInputModule.MVUIClick msg)
        {
            if (isInputBlock)
                return;
            
            SoundModule.PlayUISound(UISound.Click);

            mode = Mode.Discard;
            Close();
        }

        [RequestHandler]
        void IPopup.OnHandler(ClosePopupRequest msg)
        {
            // A request for another popup, or one that arrives while input is blocked, while a
            // request is pending or while the popup is hidden, is answered at once without
            // closing.
            if (isInputBlock || msg.Popup != this || closePopupRequest != null || !gameObject.activeSelf)
            {
                msg.Reply();
                return;
            }
            else
            {
                SoundModule.PlayUISound(UISound.Cancel);    
            }
            // The request is held until CloseAnimation's completion replies, so the requester
            // waits for the hide tween.
            closePopupRequest = msg;
            Close();
        }

        public override void OnRegistered()
        {
            // Children are found by name under the popup transform, so these lookups depend on the
            // scene keeping those names.
            cardSpritePosition = transform.FindChildByName("CardGroup").gameObject;
            useButton = transform.FindChildByName("Button1").GetComponent<Button>();
            moveButton = transform.FindChildByName("Button2").GetComponent<Button>();
            markDiscardButton = transform.FindChildByName("Button3").GetComponent<Button>();
            
            // Button labels are bound to localization keys; the discard button uses the SwitchCard
            // text.
            useButton.GetComponentInChildren<Text>().SetTextTranslator("Text/DuelScene/DetailCardModule/UseCard");
            moveButton.GetComponentInChildren<Text>().SetTextTranslator("Text/DuelScene/DetailCardModule/MoveCard");
            markDiscardButton.GetComponentInChildren<Text>().SetTextTranslator("Text/DuelScene/DetailCardModule/SwitchCard");
        }

        /// <summary>
        /// Sets the mode one frame after the call and then closes, the same way a button press
        /// does.
        /// </summary>
        private IEnumerator ChangeMode(Mode mode)
        {
            yield return null;
            this.mode = mode;
            Close();
		}
		
		public void SetActive(bool value)
		{
			gameObject.SetActive(value);
		}
		
        public void Open(EvtaRel.CardDesc cardDesc, bool useBtn, bool moveBtn, bool isFromMyHand, bool discardBtn, Vector3 startPosition = default(Vector3))
        {
            // Opening while already visible is ignored. So is any card other than the one named in
            // the scenario's checkDetailPopupCardName, when that name is set.
            if (gameObject.activeSelf)
                return;
            
            if (ScenarioDuelModule != null &&
                !ScenarioDuelModule.Duel.checkDetailPopupCardName.IsNullOrEmpty() &&
                ScenarioDuelModule.Duel.checkDetailPopupCardName != cardDesc.Name)
                return;

            gameObject.SetActive(true);

            var pushPopup = new ModalModule.PushPopup();
            pushPopup.Popup = this;
            // Registers with ModalModule before the content is built. The matching PopPopup is
            // sent from CloseAnimation.
            pushPopup.Dispatch();

            ResetMode();
            
            currentCard = cardDesc;
            
            if (ScenarioDuelModule != null)
            {
                // Tells the scenario which card is shown and lets it process its next step.
                ScenarioDuelModule.Duel.currentDetailCard = cardDesc;
                ScenarioDuelModule.ProcessScenario();
            }
            
            // The pooled detail prefab is placed first among CardGroup's children, so in UI draw
            // order it renders beneath its siblings. CloseAnimation returns it to the pool.
            cardSprite = EffectPrefabPool.Spawn("Prefabs/UI/Card/CARD_Detail", cardSpritePosition.transform);
            cardSprite.transform.localPosition = Vector3.zero;
            cardSprite.transform.SetAsFirstSibling();

            var cardView = cardSprite.GetComponent<CardView>();
            // Only the depth-mesh layout variant has UseDepthMesh; other view types are used as
            // they are.
            var depthMeshCardView = cardView as CardViewDepthMeshDetailLayout;
            if (depthMeshCardView != null)
            {
                depthMeshCardView.UseDepthMesh = true;
            }

            var cardData = CardDataRepository.GetCardData(cardDesc);

            cardView.Set(cardData, cardDesc.Level);
            // Use and move need both their flag and the player's own main turn. Discard is shown
            // on the own main turn for cards from the own hand, and discardBtn only decides
            // whether it can be clicked.
            useButton.SetActive(useBtn && IsMyPlayerMyMainTurn);
            moveButton.SetActive(moveBtn && IsMyPlayerMyMainTurn);
            markDiscardButton.SetActive(IsMyPlayerMyMainTurn && isFromMyHand);

            markDiscardButton.interactable = discardBtn;

            cardUIAnimation.SetCard(cardView.transform);

            Chore.Execute(OpenAnimation(startPosition));
            new GyroscopeDetailCard.Open(cardSprite).Dispatch();
            
            // Text from a previous card is stopped first. Event cards get the use guide instead of
            // summary text.
            flowText.Stop();

            if (cardData.cardType != CardType.EventCard)
            {
                flowText.Init(LocalizationDataRepository.TranslateText(cardData.summaryKey));
                flowText.Play();
                new UseGuideModule.Hide().Dispatch();
            }
            else
            {
                new UseGuideModule.Show()
                {
                    CardDesc = cardDesc
                }.Dispatch();
            }
            
            // Resumes a cutscene that is waiting on a UI yield.
            GameSystem.FindModule<CutsceneController>().Continue(YieldType.UI);

            SoundModule.PlaySoundGroup("UI_Deck_Cardslot_RollOver");
        }

        public void SetParameters(int? hp, int? attack)
        {
            // cardSprite exists only between Open and the end of the close tween, so this must be
            // called while the popup is shown. Views that aren't CardViewDetailLayout are left
            // unchanged.
            CardViewDetailLayout cardView = cardSprite.GetComponent<CardViewDetailLayout>();
            if (cardView != null)
            {
                cardView.ChangeParameters(hp, attack);
            }
        }
		
		public void HideButtonsExceptClose()
		{
			useButton.SetActive(false);
			moveButton.SetActive(false);
			markDiscardButton.SetActive(false);
		}

        public void Close()
        {
            // Returns when already hidden. During the close tween the object is still active, so
            // IsOpen stays true until that tween completes.
            if (gameObject == null || !gameObject.activeSelf)
                return;

            new GyroscopeDetailCard.Close().Dispatch();
            new UseGuideModule.Hide().Dispatch();

            if (currentCard != null)
            {
                new SetNeutral()
                {
                    CardId = currentCard.CardId
                }.Dispatch();
            }

            // Deactivation, the return to the pool and the modal pop all happen in the tween's
            // completion, not here.
            Chore.Execute(CloseAnimation);
            
            if (ScenarioDuelModule != null && ScenarioDuelModule.Duel != null)
            {
                ScenarioDuelModule.Duel.currentDetailCard = null;
            }
        }

        /// <summary>
        /// Takes the same animated path as Close.
        /// </summary>
        public void QuickClose()
        {
            Close();
        }

        public bool IsOpen()
        {
            if (gameObject == null)
                return false;

            return gameObject.activeSelf;
        }

        public int GetCardId()
        {
            if (currentCard == null)
            {
                // -1 means no card has been shown yet.
                return -1;
            }

            return currentCard.CardId;
        }

        public string GetCardName()
        {
            return currentCard.Name;
        }

        public CardType GetCardType()
        {
            var c = CardDataRepository.GetCardData(currentCard);
            return c.cardType;
        }

        public bool IsUseMode()
        {
            return mode == Mode.Use;
        }

        public bool IsMoveMode()
        {
            return mode == Mode.Move;
        }

        public bool IsDiscardMode()
        {
            return mode == Mode.Discard;
        }

        public void ResetMode()
        {
            mode = Mode.None;
        }

        public Vector3 GetDiscardButtonPosition()
        {
            return markDiscardButton.transform.position;
        }

        private IEnumerator OpenAnimation(Vector3 startPosition)
        {
            // Tweens are stored in ActiveTweenPool under this module's hash code. A close tween
            // still running is killed before the open one starts, and CloseAnimation does the same
            // in reverse.
            ActiveTweenPool.Instance.Kill(GetHashCode());
            isInputBlock = false;
            layoutGroup.enabled = true;
            // The layout group is enabled with the content moved 2000 units to the right, so it
            // can arrange the children out of sight during one display wait.
            layoutGroup.transform.localPosition = new Vector3(2000.0f, 0.0f, 0.0f);

            yield return WaitFor.OnDisplaying();

            // Layout is then turned off so it stops repositioning children while the tweens move
            // them. The freshly arranged positions are stored as each animation's defaults.
            layoutGroup.enabled = false;
            layoutGroup.transform.localPosition = Vector3.zero;
            cardUIAnimation.UpdateDefaultPosition();
            buttonUIAnimation.UpdateDefaultPosition();

            // Append makes the buttons' show tween start only after the card's show tween
            // finishes.
            var seq = DOTween.Sequence();
            seq.Append(cardUIAnimation.Show(startPosition))
            .Append(buttonUIAnimation.Show());
            seq.Play();
            ActiveTweenPool.Instance.Add(GetHashCode(), seq);
        }

        private IEnumerator CloseAnimation()
        {
            ActiveTweenPool.Instance.Kill(GetHashCode());
            isInputBlock = true;

            yield return WaitFor.OnDisplaying();

            var seq = DOTween.Sequence();
            // Join makes both hide tweens run together.
            seq.Join(cardUIAnimation.Hide());
            seq.Join(buttonUIAnimation.Hide());
            seq.OnComplete(()=>
            {
                // Completion undoes Open: it returns the card to the pool, deactivates the popup,
                // unblocks input, pops it from ModalModule and answers any pending close request.
                EffectPrefabPool.Despawn(cardSprite);
                cardSprite = null;
                
                if (gameObject != null)
                    gameObject.SetActive(false);

                isInputBlock = false;
                
                var popup = new ModalModule.PopPopup();
                popup.Popup = this;
                popup.Dispatch();

                if (closePopupRequest != null)
                {
                    closePopupRequest.Reply();
                    closePopupRequest = null;
                }
            });
            seq.Play();
            ActiveTweenPool.Instance.Add(GetHashCode(), seq);
        }
    }
}
