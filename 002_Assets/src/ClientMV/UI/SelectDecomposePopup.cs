/*
 * Lets the player choose how many copies of a card to decompose. It shows the card, the player's
 * balance of the rarity's particle currency and the reward for the chosen count, and on confirm it
 * dispatches its nested DecomposeCard message. Initialize must run first; it loads the data,
 * builds the views and opens the popup. Every count change, from the field or from the plus and
 * minus buttons, goes through OnChangeCount. OnChangeCount clamps the count and refreshes the
 * field, the buttons and the reward.
 */
using System;
using ClientMV.Data;
using ClientMV.Localization;
using Melvezo;
using IxmeZa;
using UnityEngine;
using UnityEngine.UI;

namespace ClientMV.UI
{
    using static ClientMV.Data.DB;
    public class SelectDecomposePopup : BasePopup
    {
        [SceneObject("./Background")] private BackgroundTrigger bgTrigger = default;
        [SceneObject("./MoneyIcon")] private StateSelector.StateSelector_V3 moneyIcon = default;
        [SceneObject("./MoneyGroup/Value")] private Text moneyValue = default;
        [SceneObject("./CardViewPos")] private Transform cardViewPos = default;
        [SceneObject("./Card_Count")] private Text cardCountText = default;
        [SceneObject("./Rewards")] private Transform content = default;
        [SceneObject("./InputField")] private InputField inputField = default;
        [SceneObject("./Button_Minus")] private Button minusButton = default;
        [SceneObject("./Button_Plus")] private Button plusButton = default;
        [SceneObject("./Button_Cancel")] private Button cancelButton = default;
        [SceneObject("./Button_OK")] private Button confirmButton = default;
        
        private RewardSlot_V2 rewardSlot = default;
        
		private CardRarityData cardRarityData = default;
		private EvtaRel.CardName cardName = default;
	    private int cardCount = 0;
        private int currentCount = 0;
	    private bool isRenewal = false;

        protected override void Awake()
        {
            base.Awake();
	        
			bgTrigger.AddListener(() =>
			{
                Close();
                Sound.SoundModule.PlayUISound(Sound.UISound.Confirm, bgTrigger);
			});

			inputField.onEndEdit.AddListener((string text) =>
 			{
				// The text is parsed with -1 passed to ToInt, and OnChangeCount lifts anything
				// below 1 to 1. For example, 0 becomes 1, and 99 with cardCount 5 becomes 5.
				OnChangeCount(text.ToInt(-1));
			});
            

            minusButton.onClick.AddListener(() =>
            {
                // The field is changed first and then clamped, so minus at 1 or plus at cardCount
                // leaves the value as it was.
                OnChangeCount(--currentCount);
                Sound.SoundModule.PlayUISound(Sound.UISound.Confirm, bgTrigger);
            });

            plusButton.onClick.AddListener(() =>
            {
	            OnChangeCount(++currentCount);
                Sound.SoundModule.PlayUISound(Sound.UISound.Confirm, bgTrigger);
            });

            cancelButton.onClick.AddListener(() =>
			{
                Close();
                Sound.SoundModule.PlayUISound(Sound.UISound.Confirm, cancelButton);
			});

			confirmButton.onClick.AddListener(() =>
			{
                // The popup is closed before the message goes out.
                QuickClose();
                Sound.SoundModule.PlayUISound(Sound.UISound.Confirm, confirmButton);
				var message = new DecomposeCard();
				message.CardName = cardName;
				// OnChangeCount keeps the field in sync with currentCount. An empty field sends
				// the whole cardCount; otherwise the text is parsed with 1 passed as the fallback.
				message.Count = inputField.text.IsNullOrEmpty() ? cardCount : inputField.text.ToInt(1);
				message.Dispatch();
			});
        }
        
        public void Initialize(EvtaRel.CardName cardName, int level, int cardCount)
        {
	        this.cardName = cardName;
	        this.cardCount = cardCount;
            
	        // The rarity comes from the card data and selects the particle type and the exchange
	        // rates that OnChangeCount uses.
	        cardRarityData = CardRarityDataRepository.Data[CardDataRepository.GetCardData(cardName.RawValue).rarity];
	        
	        // Renewal status decides which exchange rate OnChangeCount applies.
	        isRenewal = new CardRenewalModule.IsRenewal(cardName.RawValue).Query();
	        
	        moneyIcon.Set(cardRarityData.ParticleName);

	        var msg = new MoneyModule.GetMoneyQuery(cardRarityData.ParticleName);
	        msg.Query();
	        
	        moneyValue.text = msg.Money.ToString();
	        
			// Each call instantiates a new card view and reward slot under their parents.
			var cardView = UnityEngine.Object.Instantiate(BundleResources.Load<CardView>(UIPrefabPath.CARD_Hand_RT), cardViewPos);
            cardView.transform.localPosition = Vector3.zero;
            cardView.transform.localScale = Vector3.one;
			cardView.Set(CardDataRepository.GetCardData(this.cardName.RawValue), level);
			// The card's ShowDetailCardPointerHandler is disabled, so pointer input on this
			// preview does not go through that handler.
			cardView.GetComponent<ShowDetailCardPointerHandler>().enabled = false;
	        
	        cardCountText.CheckDefaultFont().text = $"+{cardCount}";
	        
			rewardSlot = UnityEngine.Object.Instantiate(BundleResources.Load<RewardSlot_V2>(UIPrefabPath.RewardSlot_V2), content);
	        
	        // The count starts at all available copies before the popup opens.
	        OnChangeCount(cardCount);
	        Open();
        }

		private void OnChangeCount(int count)
		{
            currentCount = count;
            
			// The lower clamp is checked first, so with cardCount 0 the value stays at 1 and both
			// buttons end up disabled.
			if (currentCount < 1)
				currentCount = 1;
			else if(currentCount > cardCount)
				currentCount = cardCount;
			
			inputField.text = currentCount.ToString();
			
			minusButton.interactable = currentCount > 1;
			plusButton.interactable = currentCount < cardCount;
			
			// Renewal cards use ParticleExchange and others use MaxLevelExtraParticleExchange. For
			// example, 3 copies at a rate of 10 show 30 particles.
			int getParticle = isRenewal ? cardRarityData.ParticleExchange : cardRarityData.MaxLevelExtraParticleExchange;
			rewardSlot.SetData("Money", cardRarityData.ParticleName, currentCount * getParticle);
		}
		
		/// <summary>
		/// Carries the chosen card and count to whichever handler performs the decomposition.
		/// </summary>
		public class DecomposeCard : MessageBase
		{
			public EvtaRel.CardName CardName { get; set; }
			public int Count { get; set; }
		}
    }
}
