/*
 * Drives the stage start popup through two messages. InitPopupCall fills in the stage number,
 * enemy leader art, reward entries and the cards of the current deck, then calls ShowPopup, which
 * slides the window down and the deck and reward lists in from the sides. HidePopupCall plays the
 * reverse slide and deactivates everything when it ends. Both animations are registered in
 * ActiveTweenPool under this component's hash code. Awake starts the popup with all its parts
 * hidden, so nothing shows before the first InitPopupCall.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using Sirenix.OdinInspector;
using IxmeZa;
using Melvezo;

using ClientMV.AssetBundle;
using ClientMV.Localization;
using ClientMV.Data;
using ClientMV.Sound;
using EvtaRel;
using DG.Tweening;

namespace ClientMV.UI.Operation
{
    using static ClientMV.Data.DB;
    internal class OperationStartPopup : MVUIPartBehaviour
    {           
        #region Object Link
        [Title("Info")]
        [SerializeField, FoldoutGroup("Object Link"), Indent(1)]
        private Text numberText = null;
        [SerializeField, FoldoutGroup("Object Link"), Indent(1)]
        private Image enemyLeaderImage = null;
        [Title("Deck")]
        [SerializeField, FoldoutGroup("Object Link"), Indent(1)]
        private GameObject deckListGroup = null;
        [Title("Reward")]
        [SerializeField, FoldoutGroup("Object Link"), Indent(1)]
        private GameObject rewardListGroup = null;
        /// <summary>
        /// Templates for the three reward entries; each InitPopupCall clones them into
        /// rewardListGroup and activates the clones.
        /// </summary>
        [SerializeField, FoldoutGroup("Object Link"), Indent(1)]
        private GameObject rewardExp = null;
        [SerializeField, FoldoutGroup("Object Link"), Indent(1)]
        private GameObject rewardGold = null;
        [SerializeField, FoldoutGroup("Object Link"), Indent(1)]
        private GameObject rewardPoint = null;
        [Title("Window")]
        [SerializeField, FoldoutGroup("Object Link"), Indent(1)]
        private GameObject window = null;
        [SerializeField, FoldoutGroup("Object Link"), Indent(1)]
        private GameObject backGround = null;
        [Title("Button")]
        [SerializeField, FoldoutGroup("Object Link"), Indent(1)]
        public Button confirmButton = null;
        [SerializeField, FoldoutGroup("Object Link"), Indent(1)]
        public Button closeButton = null;

        /// <summary>
        /// Passed by ref to BundleResources.LoadIfNull when building the deck list, which keeps the
        /// card prefab in this field between calls.
        /// </summary>
        GameObject csPrefab; 
        #endregion        

        protected override void Awake()
        {
            base.Awake();

            // All parts start inactive; ShowPopup activates them only after it has moved them to
            // their off-screen start positions.
            window.SetActive(false);
            backGround.SetActive(false);
            deckListGroup.SetActive(false);
            rewardListGroup.SetActive(false);
            deckListGroup.GetComponent<HorizontalLayoutGroup>().enabled = true;
        }

        private void ShowPopup()
        {
            // The first callback sets the start offsets: window 300 units up, deck list 500 right,
            // reward list 500 left. After 0.2 s everything is activated, then the three parts
            // slide to zero together over 0.3 s, because Join runs each move alongside the Append
            // before it. The whole show takes about 0.5 s.
            Sequence PopSequence = DOTween.Sequence();
            PopSequence.AppendCallbackFix(() =>
            {
                window.transform.localPosition = new Vector3(0, 300, 0);
                deckListGroup.transform.localPosition = new Vector3(500, -35, 0);
                rewardListGroup.transform.localPosition = new Vector3(-500, -28, 0);
            }
            );
            PopSequence.AppendIntervalFix(0.2f);
            PopSequence.AppendCallbackFix(() =>
            {                
                this.SetActive(true);
                window.SetActive(true);
                backGround.SetActive(true);                
                deckListGroup.SetActive(true);
                rewardListGroup.SetActive(true);
            }
            );
            PopSequence.Append(window.transform.DOLocalMoveY(0, 0.3f).SetEase(Ease.OutExpo));
            PopSequence.Join(deckListGroup.transform.DOLocalMoveX(0, 0.3f).SetEase(Ease.OutExpo));
            PopSequence.Join(rewardListGroup.transform.DOLocalMoveX(0, 0.3f).SetEase(Ease.OutExpo));
            PopSequence.Play();
            ActiveTweenPool.Instance.Add(GetHashCode(), PopSequence);

            // The buttons are re-enabled right away rather than when the slide ends, undoing the
            // disable done in OnHidePopup.
            confirmButton.enabled = true;
            closeButton.enabled = true;
            
        }
        
        [Handler]
        private void OnHidePopup(HidePopupCall msg)
        {
            // Mirrors ShowPopup: the parts slide back to their start offsets over 0.2 s, and only
            // then is everything deactivated, so the slide-out stays visible.
            Sequence disMissSequence = DOTween.Sequence();
            disMissSequence.Append(window.transform.DOLocalMoveY(300, 0.2f).SetEase(Ease.InExpo));
            disMissSequence.Join(deckListGroup.transform.DOLocalMoveX(500, 0.2f).SetEase(Ease.InExpo));
            disMissSequence.Join(rewardListGroup.transform.DOLocalMoveX(-500, 0.2f).SetEase(Ease.InExpo));
            disMissSequence.AppendCallbackFix(() =>
            {
                this.SetActive(false);
                window.SetActive(false);
                backGround.SetActive(false);
                deckListGroup.SetActive(false);
                rewardListGroup.SetActive(false);
            }
            );
            disMissSequence.Play();
            ActiveTweenPool.Instance.Add(GetHashCode(), disMissSequence);
                     
            // The buttons are disabled at once, so they ignore clicks while the slide-out is still
            // running.
            confirmButton.enabled = false;
            closeButton.enabled = false;
            SoundModule.PlayUISound(UISound.Cancel);
        }

        [Handler]
        private void OnInitPopup(InitPopupCall msg)
        {
            // Pads to two digits: stage 7 shows "07", while 12 and 123 print unchanged.
            FontManager.CheckDefaultFont(numberText).text = msg.StageNum.ToString().PadLeft(2,'0');

            var leaderSprite = AssetBundleManager.LoadCardAsset<Sprite>(msg.Leader, "character");
            // If the leader art can't be loaded, the image is hidden instead of keeping the
            // previous sprite.
            if(leaderSprite)
            {                
                enemyLeaderImage.sprite = leaderSprite;
                enemyLeaderImage.SetActive(true);
            }
            else
            {
                enemyLeaderImage.SetActive(false);
            }

            #region Reward List
            // childCount is read once, and child 0 is destroyed on each pass. DestroyImmediate
            // removes it at once, so the next child moves to index 0; with a deferred Destroy,
            // GetChild(0) would return the same object every time.
            var rewardListGroupCount = rewardListGroup.transform.childCount;
            for (int i = 0; i < rewardListGroupCount; i++)
                GameObject.DestroyImmediate(rewardListGroup.transform.GetChild(0).gameObject);

            // Each reward is a clone of its template placed in rewardListGroup, activated and
            // labelled with a unit suffix; for example, 150 experience reads "150EXP" and 300 gold
            // reads "300G".
            var rewardExpObj = GameObject.Instantiate(rewardExp, rewardListGroup.transform);
            rewardExpObj.SetActive(true);
            FontManager.CheckDefaultFont( rewardExpObj.transform.FindChildByName<Text>("Text")).text = string.Format("{0}EXP", msg.RewardExp.ToString());
            rewardExpObj.transform.localPosition = new Vector3(0, -20, 0);
            rewardExpObj.transform.SetParent(rewardListGroup.transform);

            var rewardGoldObj = GameObject.Instantiate(rewardGold, rewardListGroup.transform);
            rewardGoldObj.SetActive(true);
            FontManager.CheckDefaultFont(rewardGoldObj.transform.FindChildByName<Text>("Text")).text = string.Format("{0}G", msg.RewardGold.ToString());
            rewardGoldObj.transform.localPosition = new Vector3(0, -20, 0);
            rewardGoldObj.transform.SetParent(rewardListGroup.transform);

            var rewardPointObj = GameObject.Instantiate(rewardPoint, rewardListGroup.transform);
            rewardPointObj.SetActive(true);
            FontManager.CheckDefaultFont(rewardPointObj.transform.FindChildByName<Text>("Text")).text = string.Format("{0}PT", msg.RewardGold.ToString());
            rewardPointObj.transform.localPosition = new Vector3(0, -20, 0);
            rewardPointObj.transform.SetParent(rewardListGroup.transform);
            #endregion

            #region Deck List
            var deckListGroupCount = deckListGroup.transform.childCount;
            for (int i = 0; i < deckListGroupCount; i++)
                GameObject.DestroyImmediate(deckListGroup.transform.GetChild(0).gameObject);

            // The card list comes from DeckModule.CurrentDeckInfo, not from the message, so it
            // shows whichever deck is current when the popup opens.
            var deckModule = GameSystem.FindModule<DeckModule>();
            var deckInfo = deckModule.CurrentDeckInfo;
            foreach (var card in deckInfo.Cards)
            {
                var csObj = GameObject.Instantiate(BundleResources.LoadIfNull(ref csPrefab, "Prefabs/UI/Card/CARD_Hand"), deckListGroup.transform);
                csObj.name = "CardSprite";

                var rectTransform = csObj.GetComponent<RectTransform>();
                // A top-left pivot and 0.6 scale size each hand card for the horizontal layout
                // group enabled in Awake.
                rectTransform.pivot = new Vector2(0, 1.0f);

                csObj.transform.localScale = new Vector3(0.6f, 0.6f, 0);

                var cardView = csObj.GetComponent<CardView>();
                var cardData = CardDataRepository.GetCardData(card.CardName);
                cardView.Set(cardData, card.Level);
            }
            #endregion

            ShowPopup();
        }
        
        /// <summary>
        /// Fills and opens the popup. StageNum is the number shown, Leader names the card whose
        /// character art is loaded, and the reward amounts are shown with their suffixes.
        /// </summary>
        public class InitPopupCall : MessageBase
        {
            public int StageNum { get; set; }
            public string Leader { get; set; }
            public int RewardGold { get; set; }
            public int RewardExp { get; set; }
        }
        
        public class HidePopupCall : MessageBase
        {
        }
    }
}
