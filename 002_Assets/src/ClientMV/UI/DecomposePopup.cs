/*
 * Shows what decomposing a card yields: the card, a "+" count, and reward slots for gold and
 * powder. On confirm it sends DecomposeCard with the stored card name and gold. The background and
 * the cancel button both close the popup without sending anything.
 */
using ClientMV.Data;
using ClientMV.Localization;
using ClientMV.Sound;
using EvtaRel;
using Melvezo;
using IxmeZa;
using UnityEngine;
using UnityEngine.UI;

namespace ClientMV.UI
{
	public class DecomposePopup : BasePopup
	{
		[Melvezo.SceneObject("./Background")]
		private BackgroundTrigger bgTrigger;
		[Melvezo.SceneObject("./CardViewPos")]
		private Transform cardViewPos;
		[Melvezo.SceneObject("./Card_Count")]
		private Text cardCountText;
		[Melvezo.SceneObject("./Rewards")]
		private Transform content;
		[Melvezo.SceneObject("./Button_Cancel")]
		private Button cancelButton;
		[Melvezo.SceneObject("./Button_OK")]
		private Button confirmButton;
		/// <summary>
		/// Set by Initialize and read only when the confirm button is pressed.
		/// </summary>
		private CardName myCardName;
		private int myGold;

		protected override void Awake()
		{
			base.Awake();
			this.bgTrigger.AddListener(delegate()
			{
				this.Close();
				SoundModule.PlayUISound(UISound.Confirm, this.bgTrigger);
			});
			this.cancelButton.onClick.AddListener(delegate()
			{
				this.Close();
				SoundModule.PlayUISound(UISound.Confirm, this.cancelButton);
			});
			this.confirmButton.onClick.AddListener(delegate()
			{
				this.QuickClose();
				SoundModule.PlayUISound(UISound.Confirm, this.confirmButton);
				new DecomposePopup.DecomposeCard
				{
					CardName = this.myCardName,
					Gold = this.myGold
				}.Dispatch(null);
			});
		}
		public void Initialize(CardName cardName, int level, string powderType, int powderCount, int gold, int grindCount)
		{
			this.myCardName = cardName;
			this.myGold = gold;
			CardView cardView = Instantiate<CardView>(BundleResources.Load<CardView>(UIPrefabPath.CARD_Hand_RT), this.cardViewPos);
			// Position and scale are reset after parenting so the card sits at the anchor at its
			// own size.
			cardView.transform.localPosition = Vector3.zero;
			cardView.transform.localScale = Vector3.one;
			cardView.Set(DB.CardDataRepository.GetCardData(myCardName.RawValue), level, 0);
			// A grindCount of 3, for example, shows "+3".
			this.cardCountText.CheckDefaultFont().text = "+" + grindCount;
			// The gold slot is added only for a positive amount, while the powder slot is always
			// added, so gold of zero or less gives one slot and positive gold gives two.
			if (gold > 0)
			{
				RewardSlot_V2 goldSlot = Instantiate<RewardSlot_V2>(BundleResources.Load<RewardSlot_V2>(UIPrefabPath.RewardSlot_V2), this.content);
				goldSlot.SetData("Money", "Gold", gold, null);
			}
			RewardSlot_V2 powderSlot = Instantiate<RewardSlot_V2>(BundleResources.Load<RewardSlot_V2>(UIPrefabPath.RewardSlot_V2), this.content);
			powderSlot.SetData("Money", powderType, powderCount, null);
			this.Open();
		}

		public class DecomposeCard : global::Melvezo.MessageBase
		{
			public CardName CardName { get; set; }
			public int Gold { get; set; }
		}
	}
}
