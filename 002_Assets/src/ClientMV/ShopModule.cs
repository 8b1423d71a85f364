/*
 * Client-side shop facade that forwards shop and chest requests to the RPC module and turns its
 * result callbacks into plain success and failure actions, logging some failures through Trace.
 * Read-only lookups go to the user's shop tables held by the injected server data module. After
 * purchases it dispatches messages so the deck editor, card detail popup, mail reward modal or
 * shop UI can update. GetShopItems joins the server's item rows with static item data, filters
 * them by date window and prerequisite, and sorts them for display.
 */
using System;
using System.Collections.Generic;
using Melvezo;
using SELRINOR.Network;
using ClientMV;
using EvtaRel;
using ClientMV.Protocol;
using ClientMV.Data;
using Newtonsoft.Json;
using ClientMV.UI.Shop;
using ClientMV.UI.DeckEditor;
using ClientMV.UI.Modal;

namespace ClientMV
{	
	using static ClientMV.Data.DB;
	class ShopModule : Module
	{
		#region

		[Injection] private ServerDataModule serverData;

		#endregion;

		public void ReadAll(System.Action<List<string>> success, System.Action failed = null)
		{
			// A no-op is substituted so the missing-user branch and the RPC failure callback can
			// call failed without a null check.
			failed = failed ?? (() => { });

			// Without a logged-in user no request is sent and only failed runs.
			if (serverData.User == null)
			{
				failed();
				return;
			}

			RPCModule rpc = GameSystem.FindModule<RPCModule>();
			rpc.Shop.ReadAllAsync(
				(result) =>
				{
					// Only the special-offer product id list is handed to the caller.
					success(result.specialOfferProductIds);   // 성공 함수
				},
				(result) =>
				{
					failed();       // 실패 함수
					Trace.Error("ReadAllAsync is Failed:" + result.msg);
				}
			);
		}

		public void Enter()
		{
			RPCModule rpc = GameSystem.FindModule<RPCModule>();

			// When no RPC module is found, entering the shop is silently skipped.
			if (rpc != null)
				rpc.Shop.Enter();
		}

		// 상점 리프
		public void Refresh(string shopName, Action success)
		{
			RPCModule rpc = GameSystem.FindModule<RPCModule>();

			rpc.Shop.RefreshAsync(shopName,
				(result) =>
				{
					success();
				},
				(result) =>
				{
					Trace.Error("RefreshAsync is Failed:" + result.msg);
				}
			);
		}

		//상점 아이템 구매
		public void Buy(string name, bool timeBonus, Action success, Action fail)
		{
			RPCModule rpc = GameSystem.FindModule<RPCModule>();
			rpc.Shop.BuyAsync(name, timeBonus,
				(result) =>
				{
					success();
				},
				(result) =>
				{
					fail();
					Trace.Error("BuyAsync is Failed:" + result.msg);
				}
			);
		}

		public void BuyCardByGold(string cardName, int amount)
		{
			RPCModule rpc = GameSystem.FindModule<RPCModule>();
			// The request takes the CardName enum, while the original string is reused in the
			// messages dispatched below.
			rpc.Shop.BuyCardByGoldAsync(EnumImpl<CardName>.FromRawValue(cardName), amount,
				(result) =>
				{
					//클라이언트에서 인메모리로 가지고 있는 카드 인벤토리 리스트에 추가한다
					var msg = new DeckEditorMessage.UpdateCard();
					msg.CardName = cardName;
					msg.Dispatch();

					//카드 상세보기 현재 보유 수량 업데이트
					var detail = new DetailCardPopup.Update();
					detail.CardRow = GameSystem.FindModule<CardModule>().GetCard(cardName);
					detail.Dispatch();

					//메일함의 아이템 구매 보상 데이터 체크
					var mail = GameSystem.FindModule<MailModule>();
					// The reward modal opens only if a MailModule exists, with reward data looked
					// up by the shop item name the server returned.
					if (mail != null) {
						//강제로 창을 띄우는 연출 이벤트 생성
						var rewardMsg = new ModalModule.OpenMailRewardCall();
						rewardMsg.RewardKey = "SHOP_ITEM_PURCHASED";
						rewardMsg.RewardDataList = mail.PopItemPurchased(result.shopItemName);
						rewardMsg.IsSkipPresentation = true;
						rewardMsg.Dispatch();
					}
				},
				null
			);
		}

		/// <summary>
		/// ShopKey로 ShopRow 데이터 받기
		/// </summary>
		public ShopRow GetShop(string shopName)
		{
			// Assumes serverData.User is set; GetShopItems treats a null row as an absent shop.
			return serverData.User.Shop.ReadByKey(shopName);
		}

		/// <summary>
		/// 상점 아이템 키로 상점 아이템(구매여부) 데이터 받기
		/// </summary>
		public ShopItemRow GetShopItem(string itemName)
		{
			return serverData.User.ShopItem.ReadByKey(itemName);
		}

		/// <summary>
		/// 상점 아이템 키로 상점 아이템 정보 받기
		/// </summary>
		public ShopItemUIData GetShopItemUIData(string itemName)
		{
			var shopItem = serverData.User.ShopItem.ReadByKey(itemName);
			ShopItemData shopItemData;

			// Returns null unless both the user's server row and the static ShopItemData exist for
			// the key.
			if (shopItem != null && ShopItemDataRepository.Data.TryGetValue(itemName, out shopItemData))
				return new ShopItemUIData(shopItemData, shopItem);

			return null;
		}

		//load json catalog data, / catalog   "catalog" -> [ buy_gold_item_1, buy_gold_item_2, ... ] 
		public List<ShopItemUIData> GetShopItems(string shopName)
		{
			var result = new List<ShopItemUIData>();
			var shop = GetShop(shopName);

			if (shop != null)
			{
				var list = new Dictionary<string, ShopItemUIData>();
				// One UTC timestamp is taken so every item is tested against the same moment.
				DateTime current = DateTime.UtcNow;

				//Shop 카탈로그
				List<string> shopDataList = JsonConvert.DeserializeObject<List<string>>(shop.catalog); //shop.json

				//ShopItem 카탈로그를 통해 전체 리스트 구하기
				foreach (string itemName in shopDataList)
				{
					ShopItemRow row = GetShopItem(itemName);
					ShopItemData shopItemData;

					// Both bounds are exclusive, so an item whose StartDate equals the current
					// time is not shown yet.
					if (row != null && ShopItemDataRepository.Data.TryGetValue(itemName, out shopItemData)
						&& shopItemData.StartDate < current && current < shopItemData.EndDate)
					{
						ShopItemUIData data = new ShopItemUIData(shopItemData, row);
						// A name listed twice in the catalog makes Dictionary.Add throw.
						list.Add(itemName, data);
					}
				}

				//Prerequisite를 통해 화면 표시 해 줄 리스트 만들기
				foreach (ShopItemUIData data in list.Values)
				{
					string prerequisite = data.ShopItemData.Prerequisite;
					// An item stays hidden while its prerequisite is itself listed; with catalog
					// [A, B] and B requiring A, only A is shown until A drops out by expiry or
					// missing row.
					if (prerequisite.IsNullOrEmpty() || !list.ContainsKey(prerequisite))
					{
						result.Add(data);
					}
				}

				//정렬
				result.Sort((a, b) => a.ShopItemData.DisplayOrder.CompareTo(b.ShopItemData.DisplayOrder));
			}
			return result;
		}

		// 재화(젬) 구매
		public void BuyInAppPurchase(string stamToken, string productId, Int64 realCashMicros, string market, int currencyType, string currencyCode, string countryCode, System.Action success, System.Action<string> fail)
		{
			RPCModule rpc = GameSystem.FindModule<RPCModule>();
			rpc.Shop.DeliverInAppPurchaseDataAsync(stamToken, productId, realCashMicros, market, currencyType, currencyCode, countryCode
				, (ret) =>
				{
					// Listeners are told which product was delivered via the product id.
					var message = new ShopMessage.CompleteBuyShopItem();
					message.ProductId = productId;

					message.Dispatch();
				}
				, (LogicError error) =>
				{
					fail(error.msg);
					//막았던 화면 풀어주기
					(new ShopUI.DisableInputBlock()).Dispatch();
				});
		}

		// 구매 복원
		public void BillingRestore(System.Action success, System.Action<string> fail)
		{
			RPCModule rpc = GameSystem.FindModule<RPCModule>();
			rpc.Shop.RestoreInAppPurchaseDataAsync((ret) =>
			{
			},
			(error) =>
			{
				// Only the server's error message is passed to the caller.
				fail(error.msg);
			}
			);
		}

		// 패키지 아이템 구매 가능 여부 확인하기
		public void CheckBuyableItem(string shopItemName, System.Action success, System.Action<string> fail)
		{
			RPCModule rpc = GameSystem.FindModule<RPCModule>();
			rpc.Shop.CheckBuyableAsync(shopItemName, (ret) =>
			{
				success();
			}, (error) =>
			{
				fail(error.msg);
			});
		}

		// 개인 보물상자 초기화
		public void ResetPersonalChest(string chestName, System.Action success, System.Action<string> fail)
		{
			RPCModule rpc = GameSystem.FindModule<RPCModule>();
			// Chest reset goes through the CardBox service rather than Shop.
			rpc.CardBox.ResetAsync(chestName,
				(ret) =>
				{
					success();
				},
				(error) =>
				{
					fail(error.msg);
				}
			);
		}
	}
}
