/*
 * Shows a personal-chest shop tile: icon, name, the chest's first card at level 1, a grade look, a
 * free-purchase label and the end time. The chest is looked up by the first product's name, and
 * the lookup must return a chest whose card dictionary is not empty, since its first key is read
 * unchecked. The root StateSelector_V3 receives the grade state first and then the free-purchase
 * state. Update turns freeTimeNext, set by SetData, into a per-frame countdown.
 */
using ClientMV.UI.StateSelector;
using Melvezo;
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using ClientMV.Localization;
using ClientMV.Data;
using ClientMV.Protocol;
using IxmeZa;

namespace ClientMV.UI.Shop
{
	using static ClientMV.Data.DB;
	/// <summary>
	/// 앞면 : 이름(아이콘) 카드 카운트
	/// 뒷면 : 이름(아이콘) 상세 팝업
	/// </summary>
	public class ShopItem_PersonalChest : BaseShopItem
	{
		[SceneObject("./")] private StateSelector_V3 selector;
        [SceneObject("./ItemIcon")] private Image icon;
	    [SceneObject("./Text_ProductName")] private Text nameText;
		[SceneObject("./Text_FreePurchaseCount")] private Text freePurchaseText;
		[SceneObject("./CARD_Compact_RT")] private CardView cardView;

		[SceneObject("./Text_EndTime")] private Text endTimeText;
		/// <summary>
		/// Next UTC time a free purchase becomes available. While it is null, Update does nothing.
		/// </summary>
		private DrasaBex.Timestamp? freeTimeNext = null;
		private readonly string FreePurchaseTime = "Text/Shop/Free";
		private readonly string FreePurchaseCount = "Text/Shop/FreeCount";

		private void Update()
		{
			if (freeTimeNext.HasValue)
			{
				DrasaBex.Timestamp endTime = freeTimeNext.Value;
				DrasaBex.Timestamp utcNow = DrasaBex.Timestamp.FromDateTime(DateTime.UtcNow, DrasaBex.Timezone.UTC);
				// Once the time has passed nothing is written, so the last text stays.
				if (endTime >= utcNow)
				{
					TimeSpan remain = endTime - utcNow;

					string timeString;
					// 2h 0m 30s left shows 02:00:30, while 45s left shows 00:45.
					if (remain.Hours > 0)
					{
						timeString = string.Format("{0:d2}:{1:d2}:{2:d2}", remain.Hours, remain.Minutes, remain.Seconds);
					}
					else
					{
						timeString = string.Format("{0:d2}:{1:d2}", remain.Minutes, remain.Seconds);
					}
					var textTrans = LocalizationDataRepository.TranslateText(FreePurchaseTime);
					FontManager.CheckDefaultFont(freePurchaseText).text = string.Format(textTrans, timeString);
				}
			}
		}

		public override void SetData(ShopItemUIData data)
		{
			base.SetData(data);

			ProductData product = data.ShopItemData.GetFirst();

			ShopItemData shopItemData = data.ShopItemData;
			// Holds the first product's Name, which is the key for the personal-chest lookup.
			string shopName = shopItemData.ProductDatas[0].Name;

			icon.sprite = BundleResources.Load<Sprite>(product.Image);
			TextTranslatorEx.SetTextTranslator(nameText, data.ShopItemData.DisplayNameKey);

			// PersonalChest 상품에 카드 정보를 표시한다
			RandomBoxPersonalChestData rpc = RandomBoxDataRepository.GetPersonalChest(shopName);

			// The first key of CardCountDic picks the card shown, and the view always gets level
			// 1.
			string firstCardName = rpc.CardCountDic.Keys.First();
			var card = CardDataRepository.GetCardData(firstCardName);
			cardView.Set(card, 1);

			// The key data for this item's price type decides the grade look. Key icon
			// UncommonChestKey gives ItemGradeNormal, and any other icon gives ItemGradeExclusive.
			var rfd = RandomBoxDataRepository.GetPersonalChestKeyData(shopItemData.ShopPriceType);
			if( rfd.KeyIcon == "UncommonChestKey" )
				selector.Set("ItemGradeNormal");
			else
				selector.Set("ItemGradeExclusive");

			// 무료 구매
			if (shopItemData.SellingType == SellingType.TimeBonus && shopItemData.Count > 0)
			{
				// Reached only for TimeBonus selling with a positive limit. This state is set on
				// the same selector after the grade state.
				selector.Set("FreePurchaseCountOn");
				int limitCount = shopItemData.Count;
				int availableCount = data.ShopItem.availableCount;
				if (availableCount > 0)
				{
					// With purchases left and TimeBonus set, the remaining/limit count is shown.
					// Otherwise the countdown starts.
					if (data.TimeBonus)
					{
						TextTranslatorEx.SetTextTranslator(freePurchaseText, FreePurchaseCount, availableCount, limitCount);
					}
					else
					{
						freeTimeNext = data.ShopItem.nextAvailableTime;
					}
				}
				else
				{
					// With none left, the count is written and the countdown starts too. Update
					// overwrites the count on the next frame while the time is ahead.
					TextTranslatorEx.SetTextTranslator(freePurchaseText, FreePurchaseCount, availableCount, limitCount);
					freeTimeNext = data.ShopItem.nextAvailableTime;
				}
			}
			else
			{
				selector.Set("FreePurchaseCountOff");
			}

			// 상품 종료 시간 표시
			if (data.ShopItemData.EndDate != DateTime.MaxValue)
			{
				// Reached only when EndDate is not DateTime.MaxValue. The date is shown in local
				// time.
				var eventEndTime = data.ShopItemData.EndDate.ToLocalTime();

				endTimeText.SetActive(true);

				// Hour 0 shows as 12 AM, 12 as 12 PM, and 18 as 6 PM.
				TextTranslatorEx.SetTextTranslator(endTimeText, "Text/Shop/CardsPackEndTime",
				eventEndTime.Year,
				eventEndTime.Month,
				eventEndTime.Day,
				eventEndTime.Hour == 0 ? 12 : (eventEndTime.Hour <= 12 ? eventEndTime.Hour : eventEndTime.Hour - 12),
				eventEndTime.Hour < 12 ? "AM" : "PM");
			}
			else
			{
				endTimeText.SetActive(false);
			}
		}
	}
}
