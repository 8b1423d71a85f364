/*
 * Holds the module lifecycle, the result handlers for platform requests, local push scheduling and
 * the Tapjoy event wiring. OnRegistered creates the service handle once, starts push, fills csInfo
 * and creates the product collections used by billing. Result handlers are reached from OnResult
 * by request tag. Login failures go through LoginFailed, while logout, unregister and account
 * change end in Reconnect, which clears identity, resets data and restarts the app. Purchases run
 * through the product query, the policy check, the payment and then RequestBuyInAppPurchase; the
 * failing branches show a dialogue and most also dispatch DisableInputBlock to free the shop UI.
 */
using System;
using System.Collections.Generic;
using WELVIVIK;
using SELRINOR.Network;
using ClientMV;
using ClientMV.Presentation;
using ClientMV.UI.Modal;
using ClientMV.UI.Shop;
using IxmeZa;
using ClientMV.Data;
using static ClientMV.Data.DB;
using UnityEngine;
using SimpleJSON;
using TapjoyUnity;

namespace Melvezo
{
	partial class ToyModule : Module, INPListener, INPRecvNotificationListener, INPBannerListener, INPPlateListener
	{
		#region Log
		/// <summary>
		/// Writes a warning only when the FeatureMatrix config value is set and is not "Release";
		/// with an empty value, or with Release, nothing is logged.
		/// </summary>
		public void StampDebugLog(string debuglog)
		{
			var featureMatrix = GameSystem.Config.Get("FeatureMatrix");
			if (featureMatrix.IsNullOrEmpty() == false &&
				featureMatrix != "Release")
			{
				Debug.LogWarning(debuglog);
			}
		}
		#endregion

		#region Common Methods
		/// <summary>
		/// Returns at once if welvivik is already assigned, so a second registration does not set
		/// up push again or recreate the collections. Android builds also request the advertising
		/// ID, which OnGetAdidResult receives.
		/// </summary>
		public override void OnRegistered()
		{
			if (welvivik != null)
				return;

			welvivik = NPAccount.Instance;
			// OnTokenReceived and OnMessageReceived are the token and message callbacks; the push
			// and init result callbacks are empty lambdas.
			Toy.Instance.PushInit(pushReceiveResult => { }, OnTokenReceived, OnMessageReceived, initResult => { }, false, SenderId);

			string market;
			switch (Application.platform)
			{
				case RuntimePlatform.Android:
					market = "Android";
					RequestADID();
					break;
				case RuntimePlatform.IPhonePlayer:
					market = "IOS";
					break;
				default:
					market = "Unknown";
					break;
			}

			string appVersion = Application.version;
			AddCsInfo("Market", market);
			AddCsInfo("AppVersion", appVersion);

			// RequestProducts and ToyProductDic must exist before any billing message, since the
			// handlers call Clear, Find and ContainsKey on them. The launch funnel step below goes
			// through OnSendFunnelInfo.
			RequestProducts = new List<ShopItemUIData>();
			ToyProductDic = new Dictionary<string, ProductInfo>();

			ReportFunnelMessage funnelMessage = new ReportFunnelMessage();
			funnelMessage.FunnelInfo = "01_AppLaunch";
			funnelMessage.Dispatch();
		}

		public override void OnUnregistering()
		{
		}

		/// <summary>
		/// Clears the identity fields that OnGetUserInfoResult set, resets server data and the DB,
		/// then restarts the app through RestartManager.
		/// </summary>
		public void Reconnect()
		{
			Npsn = string.Empty;
			NpToken = string.Empty;
			WelvivikCode = string.Empty;
			NpUserName = string.Empty;

			ResetUser();
			logined = false;
			IxmeZa.RestartManager.Restart();
		}

		/// <summary>
		/// Post Asset Bundle Init
		/// </summary>
		void ResetUser()
		{
			// Resets the data module when it is present, then runs the DB pre-bundle and
			// post-bundle init in that order.
			ServerDataModule dataModule = GameSystem.FindModule<ServerDataModule>();
			if (dataModule != null)
			{
				dataModule.Reset();
			}

			DB.PreAssetBundleInit();
			DB.PostAssetBundleInit();
		}

		/// <summary>
		/// Clears authStep and logined so a later StartToy is accepted. Maintenance shows banner
		/// group 1, BannerType.AppLaunch, with a red notice. A timeout dispatches StartToy again at
		/// once, and any other error offers a retry dialogue.
		/// </summary>
		void LoginFailed(NPResult npResult, NPErrorCode errCode)
		{
			StampDebugLog($"ToyModule.LoginFailed: {errCode}");
			authStep = AuthStep.None;
			logined = false;

			// This compares the raw errorCode with -9, so maintenance is checked before the
			// enum-based timeout test.
			if (npResult.errorCode == MAINTENANCE_ERROR_CODE)
			{
				ShowBanner(1);
				var msg = new ModalModule.OpenDialogueMessage();
				msg.Description = LocalizationDataRepository.TranslateText("Text/MainUI/NoticeBoardCanvas/ConnectionErrorCanvas/Panel/Text/143F6732");
				msg.Color = FrameColor.Red;
				msg.Dispatch();
			}
			else
			if (errCode == NPErrorCode.timeOut)
			{
				var msg = new StartToy();
				msg.force = false;
				msg.Dispatch();
			}
			else
			{
				var msg = new ModalModule.OpenDialogueMessage();
				msg.Description = LocalizationDataRepository.TranslateText("Text/Popup/Toy/RetryLogin");
				msg.ConfirmText = LocalizationDataRepository.TranslateText("Text/Button/Confirm");
				msg.OnConfirmAction = () =>
				{
					var startMsg = new StartToy();
					startMsg.force = false;
					startMsg.Dispatch();
				};
				msg.Dispatch();
			}
		}
		#endregion

		#region Login Callbacks
		/// <summary>
		/// Clears isConnectAccount first, so later login results go back to OnLoginResult. The
		/// finished message is always dispatched. Code 99999 then ends handling without a dialogue,
		/// and other failures show the link-failed dialogue. On success, loginResultType 1
		/// refreshes user info and 2 deletes the duel snapshot and restarts after confirmation; any
		/// other value does nothing more.
		/// </summary>
		void OnConnectAccountResult(NPResult npResult, NPErrorCode errCode)
		{
			isConnectAccount = false;

			var msg = new ConnectAccountFinished();
			msg.ErrorCode = errCode;
			msg.Result = npResult;
			msg.DispatchResult(errCode == NPErrorCode.Success);

			if ((int)errCode == 99999)
				return;

			if (errCode != NPErrorCode.Success)
			{
				var desc = LocalizationDataRepository.TranslateText("Text/Popup/Toy/AccountLinkFailed");
				var Cfm = LocalizationDataRepository.TranslateText("Text/Button/Confirm");
				var msg2 = new ModalModule.OpenDialogueMessage();
				msg2.Description = desc;
				msg2.ConfirmText = Cfm;
				msg2.Dispatch();
				return;
			}

			var loginType = npResult.resultJson["result"]["loginResultType"].AsInt;

			if (loginType == (int)OBSARIALoginResultType.OBSARIALoginResultTypeLink)
			{
				welvivik.GetUserInfo(this);
			}
			else
			if (loginType == (int)OBSARIALoginResultType.OBSARIALoginResultTypeChange)
			{
				DuelSnapshot.DeleteData();
				var desc = LocalizationDataRepository.TranslateText("Text/Popup/Toy/ChangeAccountInfo");
				var CfmText = LocalizationDataRepository.TranslateText("Text/Button/Confirm");
				var msg2 = new ModalModule.OpenDialogueMessage();
				msg2.Description = desc;
				msg2.ConfirmText = CfmText;
				msg2.OnConfirmAction = () =>
				{
					Reconnect();
				};
				msg2.Color = FrameColor.Red;
				msg2.Dispatch();
			}
		}

		/// <summary>
		/// An auth-crash error counts as success. On success the duel snapshot and the tutorial
		/// module are removed before Reconnect restarts the app.
		/// </summary>
		void OnLogoutResult(NPResult npResult, NPErrorCode errCode)
		{
			var isAuthCrash = welvivik.isAuthCrashError((int)errCode);
			bool isSuccess = errCode == NPErrorCode.Success || isAuthCrash;

			var msg = new LogoutFinished();
			msg.ErrorCode = errCode;
			msg.Result = npResult;
			msg.DispatchResult(isSuccess);

			if (isSuccess)
			{
				DuelSnapshot.DeleteData();
				GameSystem.UnregisterModule<ClientMV.TutorialModule>();
				Reconnect();
			}
			else
			{
				StampDebugLog($"Logout Fail: {errCode}\n{npResult.resultJson}");
			}
		}

		/// <summary>
		/// On success it asks the server to withdraw the account when a user is loaded, then shows
		/// a red dialogue whose confirm restarts through Reconnect. Failures are only logged.
		/// </summary>
		void OnUnregisterResult(NPResult npResult, NPErrorCode errCode)
		{
			if (errCode == NPErrorCode.Success)
			{
				//Withdraw
				RPCModule rpcModule = GameSystem.FindModule<RPCModule>();
				ServerDataModule dataModule = GameSystem.FindModule<ServerDataModule>();
				if (rpcModule != null && dataModule != null)
				{
					if (dataModule.User != null && dataModule.UserName.IsNullOrEmpty() == false)
					{
						rpcModule.Account.Withdraw();
						StampDebugLog($"OnUnregisterResult Fail: {dataModule.UserName}");
					}
				}

				var description = LocalizationDataRepository.TranslateText("Text/Popup/Toy/SelectAccount");
				var confirmText = LocalizationDataRepository.TranslateText("Text/Button/Confirm");

				var modal = new ModalModule.OpenDialogueMessage();
				modal.Description = description;
				modal.ConfirmText = confirmText;
				modal.OnConfirmAction = () =>
				{
					Reconnect();
				};
				modal.Color = FrameColor.Red;
				modal.Dispatch();
			}
			else
			{
				StampDebugLog($"Unregister Fail: {errCode}\n{npResult.resultJson}");
			}
		}

		void OnGameServiceClosedResult(NPResult npResult, NPErrorCode errCode)
		{
			var msg = new GameServiceClosed();
			msg.ErrorCode = errCode;
			msg.Result = npResult;
			msg.DispatchResult(errCode == NPErrorCode.Success);
		}

		/// <summary>
		/// Used by OnResult for any tag without its own case.
		/// </summary>
		void OnUnknownResultReceived(NPResult npResult, NPErrorCode errCode)
		{
			StampDebugLog($"ToyModule.OnUnknownResultReceived: {errCode} / {npResult.requestTag}");

			var msg = new UnknownResultReceived();
			msg.ErrorCode = errCode;
			msg.Result = npResult;
			msg.DispatchResult(errCode == NPErrorCode.Success);
		}

		/// <summary>
		/// Parses each store product and matches it to RequestProducts by prefixed ID. Only
		/// products with valid &gt; 0 and a positive micros price are kept in ToyProductDic and
		/// written into the matching shop item, whose Invoke is then called. A failed query shows a
		/// dialogue.
		/// </summary>
		void OnBillingRequestProductsResult(NPResult npResult, NPErrorCode errCode)
		{
			if (errCode == NPErrorCode.Success)
			{
				JSONArray jsonProducts = (JSONArray)npResult.resultJson["result"]["products"];

				for (int i = 0; i < jsonProducts.Count; ++i)
				{
					JSONNode jsonProduct = jsonProducts[i];

					ProductInfo product = new ProductInfo();
					product.valid = jsonProduct["valid"].AsInt;
					product.productId = jsonProduct["productId"].Value;
					product.localizedPrice = jsonProduct["localizedPrice"].Value;
					product.localizedTitle = jsonProduct["localizedTitle"].Value;
					product.priceCurrencyCode = jsonProduct["priceCurrencyCode"].Value;
					product.priceAmountMicros = jsonProduct["priceAmountMicros"].AsLong;
					product.localizedDescription = jsonProduct["localizedDescription"].Value;

					StampDebugLog($"productId{product.productId} / localizedPrice {product.localizedPrice} / priceCurrencyCode {product.priceCurrencyCode} / priceAmountMicros {product.priceAmountMicros} / title {product.localizedTitle}/ desc {product.localizedDescription}");

					// A product with no matching requested item is still stored in ToyProductDic
					// when valid and priced.
					var requestProduct = RequestProducts.Find(data => ("com.nexon.melvezo.marvelbattlelines_" + data.ShopItemData.ToyProductId) == product.productId);

					if (product.priceAmountMicros > 0 && product.valid > 0)
					{
						// Integer division drops the fraction: 4990000 micros becomes 4, so
						// TrackPrice and ShopPrice hold whole units only.
						long price = product.priceAmountMicros / 1000000;
						product.TrackPrice = price;

						ToyProductDic.AddOrUpdate(product.productId, product);
						if (requestProduct != null)
						{
							requestProduct.ShopItemData.ShopPrice = (int)price;
							requestProduct.ShopItemData.ToyLocalPrice = product.localizedPrice;
							requestProduct.ShopItemData.ShopPriceType = product.priceCurrencyCode;

							requestProduct.Invoke();
						}
					}
				}
			}
			else
			{
				var description = LocalizationDataRepository.TranslateText("Text/Popup/Toy/ProductQueryFailed");
				var confirmText = LocalizationDataRepository.TranslateText("Text/Button/Confirm");

				var modalMessage = new ModalModule.OpenDialogueMessage();
				modalMessage.Description = description;
				modalMessage.ConfirmText = confirmText;
				modalMessage.Dispatch();
				StampDebugLog($"OnBillingRequestProductsResult errCode {errCode}");
			}
		}

		/// <summary>
		/// Success goes on to BillingPayment with the product ID from the result. A cancel shows
		/// the purchase-cancel dialogue and any other error the query-failed dialogue; both release
		/// the shop input block set by OnCheckBillingPolicy.
		/// </summary>
		void OnCheckBillingPolicyResult(NPResult npResult, NPErrorCode errCode)
		{
			if (errCode == NPErrorCode.Success)
			{
				var productId = npResult.resultJson["result"]["productId"].Value;

				BillingPayment(productId);
			}
			else
			{
				if (errCode == NPErrorCode.kNPShowCancel)
				{
					var description = LocalizationDataRepository.TranslateText("Text/Popup/Toy/PurchaseCancel");
					var confirmText = LocalizationDataRepository.TranslateText("Text/Button/Confirm");
					var modalMessage = new ModalModule.OpenDialogueMessage();
					modalMessage.Description = description;
					modalMessage.ConfirmText = confirmText;
					modalMessage.Dispatch();
					StampDebugLog(errCode.ToString());
					new ShopUI.DisableInputBlock().Dispatch();
				}
				else
				{
					var description = LocalizationDataRepository.TranslateText("Text/Popup/Toy/ProductQueryFailed");
					var confirmText = LocalizationDataRepository.TranslateText("Text/Button/Confirm");
					var modalMessage = new ModalModule.OpenDialogueMessage();
					modalMessage.Description = description;
					modalMessage.ConfirmText = confirmText;
					modalMessage.Dispatch();
					StampDebugLog(errCode.ToString());
					new ShopUI.DisableInputBlock().Dispatch();
				}				
			}

			StampDebugLog($"OnCheckBillingPolicy errCode {errCode}");
		}

		/// <summary>
		/// Only the first transaction is read. A paid state is forwarded with its stamp token to
		/// RequestBuyInAppPurchase. Other states, a cancel, PURCHASE_LIMIT (24705) and any other
		/// error each show a dialogue and release the input block. Not-found and already-owned
		/// errors start a restore instead.
		/// </summary>
		void OnBillingPaymentResult(NPResult npResult, NPErrorCode errCode)
		{
			StampDebugLog($"OnBillingPaymentResult errCode {errCode}");

			if (errCode == NPErrorCode.Success)
			{
				var jsonTrasactions = (JSONArray)npResult.resultJson["result"]["billingTransactions"];

				var jsonTransaction = jsonTrasactions[0];

				var state = jsonTransaction["state"].AsInt;
				if (state == (int)BillingTransactionState.kBillingTransactionStatePaid)
				{
					var productId = jsonTransaction["productId"].Value;
					var stampToken = jsonTransaction["stampToken"].Value;
					var servicePayload = jsonTransaction["servicePayload"].Value;

					RequestBuyInAppPurchase(productId, stampToken);
				}
				else
				{
					var description = LocalizationDataRepository.TranslateText("Text/Popup/Toy/ProductQueryFailed");
					var confirmText = LocalizationDataRepository.TranslateText("Text/Button/Confirm");
					var modalMessage = new ModalModule.OpenDialogueMessage();
					modalMessage.Description = description;
					modalMessage.ConfirmText = confirmText;
					modalMessage.Dispatch();
					StampDebugLog(errCode.ToString());
					new ShopUI.DisableInputBlock().Dispatch();
				}
			}
			else
			if (errCode == NPErrorCode.kNPProductNotFoundInStore
			   || errCode == NPErrorCode.kNPProductAlreadyOwned)
			{
				 BillingRetore();
			}
			else
            if (errCode == NPErrorCode.kNPShowCancel)
            {
				var description = LocalizationDataRepository.TranslateText("Text/Popup/Toy/PurchaseCancel");
				var confirmText = LocalizationDataRepository.TranslateText("Text/Button/Confirm");
				var modalMessage = new ModalModule.OpenDialogueMessage();
				modalMessage.Description = description;
				modalMessage.ConfirmText = confirmText;
				modalMessage.Dispatch();
				StampDebugLog(errCode.ToString());
				new ShopUI.DisableInputBlock().Dispatch();
            }
            else
            if ((int)errCode == PURCHASE_LIMIT)
            {
				var description = LocalizationDataRepository.TranslateText("Text/Popup/Toy/PurchaseLimit");
				var confirmText = LocalizationDataRepository.TranslateText("Text/Button/Confirm");
				var modalMessage = new ModalModule.OpenDialogueMessage();
				modalMessage.Description = description;
				modalMessage.ConfirmText = confirmText;
				modalMessage.Dispatch();
				StampDebugLog(errCode.ToString());
				new ShopUI.DisableInputBlock().Dispatch();
            }
			else
			{
				var description = LocalizationDataRepository.TranslateText("Text/Popup/Toy/ProductQueryFailed");
				var confirmText = LocalizationDataRepository.TranslateText("Text/Button/Confirm");
				var modalMessage = new ModalModule.OpenDialogueMessage();
				modalMessage.Description = description;
				modalMessage.ConfirmText = confirmText;
				modalMessage.Dispatch();
				StampDebugLog(errCode.ToString());
				new ShopUI.DisableInputBlock().Dispatch();
			}
        }

		/// <summary>
		/// Each paid transaction is sent to RequestBuyInAppPurchase, and each unpaid one shows its
		/// own query-failed dialogue. An empty list does nothing, so the input block is not
		/// released on that path.
		/// </summary>
		void OnBillingRestoreResult(NPResult npResult, NPErrorCode errCode)
		{
			if (errCode == NPErrorCode.Success)
			{
				JSONArray jsonTrasactions = npResult.resultJson["result"]["billingTransactions"].AsArray;

				if (jsonTrasactions.Count > 0)
				{
					for (int i = 0; i < jsonTrasactions.Count; ++i)
					{
						var jsonTransaction = jsonTrasactions[i];

						var state = jsonTransaction["state"].AsInt;
						if (state == (int)BillingTransactionState.kBillingTransactionStatePaid)
						{
							var productId = jsonTransaction["productId"].Value;
							var stampToken = jsonTransaction["stampToken"].Value;
							var servicePayload = jsonTransaction["servicePayload"].Value;

							RequestBuyInAppPurchase(productId, stampToken);
						}
						else
						{
							var description = LocalizationDataRepository.TranslateText("Text/Popup/Toy/ProductQueryFailed");
							var confirmText = LocalizationDataRepository.TranslateText("Text/Button/Confirm");
							var modalMessage = new ModalModule.OpenDialogueMessage();
							modalMessage.Description = description;
							modalMessage.ConfirmText = confirmText;
							modalMessage.Dispatch();
							StampDebugLog(errCode.ToString());
							new ShopUI.DisableInputBlock().Dispatch();
						}
					}
				}
			}
			else
			{
				var description = LocalizationDataRepository.TranslateText("Text/Popup/Toy/ProductRecoveryFailed");
				var confirmText = LocalizationDataRepository.TranslateText("Text/Button/Confirm");
				var modalMessage = new ModalModule.OpenDialogueMessage();
				modalMessage.Description = description;
				modalMessage.ConfirmText = confirmText;
				modalMessage.Dispatch();
				StampDebugLog(errCode.ToString());
				new ShopUI.DisableInputBlock().Dispatch();
			}
		}

		/// <summary>
		/// Price and tracking come from ToyProductDic. If the product was never stored there, the
		/// price is sent as 0 with an empty currency and no tracking events fire. The store name is
		/// "Google Play Store" on Android and "Apple App Store" on any other platform.
		/// </summary>
		public void RequestBuyInAppPurchase(string productId, string stampToken)
		{
			long priceAmountMicros = 0;
			string priceCurrency = string.Empty;

			string storeName = Application.platform == RuntimePlatform.Android ?
				"Google Play Store" : "Apple App Store";

			if (ToyProductDic.ContainsKey(productId))
			{
				ZENMETIXTrackingEvent welvivikMessge = new ZENMETIXTrackingEvent();
				welvivikMessge.eventName= "First purchase";
				welvivikMessge.Dispatch();
				com.nexon.mpub.NXAds.instance.trackingPurchase(productId, ToyProductDic[productId].TrackPrice, ToyProductDic[productId].priceCurrencyCode);

				Tapjoy.TrackPurchase(productId, ToyProductDic[productId].priceCurrencyCode, ToyProductDic[productId].TrackPrice);
				priceCurrency = ToyProductDic[productId].priceCurrencyCode;
				priceAmountMicros = ToyProductDic[productId].priceAmountMicros;
			}

			shopModule.BuyInAppPurchase(stampToken, productId, priceAmountMicros, storeName, 0, priceCurrency, CountryCode,
				() =>
				{
					StampDebugLog($"Buy OK {productId}");
				},
				failReason =>
				{
					StampDebugLog($"Buy FAIL {failReason}");
				});
		}

		/// <summary>
		/// Emits the premium-currency event only for items whose price type is "Gem".
		/// </summary>
		[Handler]
		void OnBuyShopItem(ShopMessage.BuyShopItem msg)
		{
			ShopItemData data = msg.ShopItemUIData.ShopItemData;
			if (data != null)
			{
				if(data.ShopPriceType == "Gem")
				{
					ZENMETIXTrackingEvent welvivikMessge0 = new ZENMETIXTrackingEvent();
					welvivikMessge0.eventName= "Premium currency spend";
					welvivikMessge0.Dispatch();
				}
			}
		}

		void OnGetAdidResult(NPResult npResult, NPErrorCode errCode)
		{
			if (errCode == NPErrorCode.Success)
			{
				ADID = npResult.resultJson["result"]["adId"].Value;

				StampDebugLog($"ADID {ADID}");
			}
		}

		public void OnRecvNotification(JSONNode recvNotification)
		{
			var msg = new NotificationReceived();
			msg.ReceiveNotification = recvNotification;
			msg.Dispatch();
		}

		/// <summary>
		/// Schedules one push a day for seven days, each with its own ID type + i, and cancels that
		/// ID first so a repeated call replaces the series. RefreshShop (33) at hour 19 with
		/// afterPushDays 0 gives IDs 33 to 39, at 19:00 local time from today through six days
		/// later.
		/// </summary>
		void AddLocalPush7Days(LocalPushType type, string message, int hour, int min, int afterPushDays)
		{
			DateTime utcNow = DateTime.Now;

			int day = (int)type;
			for (int i = 0; i < oneWeek; i++)
			{
				day = ((int)type) + i;
				welvivik.cancelLocalPush(day);
				DateTime dt = utcNow.AddDays(i + afterPushDays);
				NPNotificationTime actualTime = new NPNotificationTime(dt.Year, dt.Month, dt.Day, hour, min, 0);
				NPNotificationData actualData = new NPNotificationData(day,
					message,
					string.Empty,
					actualTime,
					NPAccount.LOCAL_PUSH_TYPE_ON);
				welvivik.dispatchLocalPush(actualData);

				Debug.LogFormat("set push {0} {1}", type.ToString(), new DateTime(dt.Year, dt.Month, dt.Day, hour, min, 0));
			}
		}

		/// <summary>
		/// Ignores pushes without text. Each branch cancels the pending push with the same ID
		/// before scheduling. Relative types use LOCAL_PUSH_TYPE_AFTER with hour and min as the
		/// delay, weekly types go through AddLocalPush7Days, and close and reward types fire at
		/// sendTime. Types not listed are ignored.
		/// </summary>
		[Handler]
		public void OnToyLocalPush(ToyLocalPush msg)
		{
			if (msg.pushMsg.IsNullOrEmpty()) return;

			switch (msg.localPushType)
			{
				case LocalPushType.GuildCardRequest:
				case LocalPushType.DailyOfferVaultKey:
					{
						welvivik.cancelLocalPush((int)msg.localPushType);

						NPNotificationTime actualTime = new NPNotificationTime(0, 0, 0, msg.hour, msg.min, 0);

						// The delay is added to the current time only for the quiet-hours test: at
						// 22:00 with hour 3 the check sees 01:00, so a DailyOfferVaultKey push is
						// skipped.
						var time = DateTime.Now;
						time = time.AddHours(msg.hour);

						if (CheckNotificationTimeEnable(msg.localPushType, time))
						{
							NPNotificationData actualData2 = new NPNotificationData((int)msg.localPushType,
							msg.pushMsg,
							string.Empty,
							actualTime,
							NPAccount.LOCAL_PUSH_TYPE_AFTER);
							welvivik.dispatchLocalPush(actualData2);
						}
						break;
					}
				case LocalPushType.RefreshShop:
				case LocalPushType.AttendanceReward:
					{
						AddLocalPush7Days(msg.localPushType, msg.pushMsg, msg.hour, msg.min, 0);
						break;
					}
				case LocalPushType.RankingArenaClose:
				case LocalPushType.LabArenaClose:
				case LocalPushType.BlitzArenaClose:
				case LocalPushType.EliminationClose:
				case LocalPushType.ChallengeClose:
				case LocalPushType.ChallengeReward:
				case LocalPushType.BlitzChallengeClose:
				case LocalPushType.BlitzChallengeReward:
				case LocalPushType.SakaarArenaClose:
					{
						welvivik.cancelLocalPush((int)msg.localPushType);

						var time = msg.sendTime;

						if (CheckNotificationTimeEnable(msg.localPushType, time))
						{
							NPNotificationTime actualTime = new NPNotificationTime(time.Year, time.Month, time.Day, time.Hour, time.Minute, 0);
							NPNotificationData actualData = new NPNotificationData((int)msg.localPushType,
								msg.pushMsg,
								string.Empty,
								actualTime,
								NPAccount.LOCAL_PUSH_TYPE_ON);
							welvivik.dispatchLocalPush(actualData);
						}
						break;
					}
			}
		}

		/// <summary>
		/// Returns false for the listed types when the hour is 0 to 7, which keeps those pushes out
		/// of night hours; every other type passes.
		/// </summary>
		bool CheckNotificationTimeEnable(LocalPushType type, DateTime time)
		{
			if (type == LocalPushType.ChallengeClose ||
				type == LocalPushType.ChallengeReward ||
				type == LocalPushType.RankingArenaClose ||
				type == LocalPushType.LabArenaClose ||
				type == LocalPushType.BlitzArenaClose ||
				type == LocalPushType.EliminationClose ||
				type == LocalPushType.BlitzChallengeClose ||
				type == LocalPushType.BlitzChallengeReward ||
				type == LocalPushType.SakaarArenaClose ||
				type == LocalPushType.DailyOfferVaultKey)
			{
				if (time.Hour >= 00 && time.Hour < 8)
				{
					return false;
				}
			}
			return true;
		}

		[Handler]
		public void OnToyLocalPushCancel(ToyLocalPushCancel msg)
		{
			welvivik.cancelLocalPush((int)msg.localPushType);
		}

		/// <summary>
		/// The banner listener callbacks only re-dispatch their events as messages for other
		/// modules.
		/// </summary>
		public void OnBannerClick(string landInfo)
		{
			var msg = new BannerClicked();
			msg.LandInfo = landInfo;
			msg.Dispatch();
		}

		public void OnBannerFailed(NPResult npResult)
		{
			var msg = new BannerFailed();
			msg.Result = npResult;
			msg.Dispatch();
		}

		public void OnBannerDismiss()
		{
			var msg = new BannerDismissed();
			msg.Dispatch();
		}

		/// <summary>
		/// Must run before CreateTapjoyPlacement for placement content to be shown; each dispatch
		/// adds one more subscription of each handler.
		/// </summary>
		[Handler]
		public void OnPreLoadTapjoyPlacement(PreLoadTapjoyPlacement msg)
		{
			TJPlacement.OnContentReady += HandlePlacementContentReady;
			TJPlacement.OnPurchaseRequest += HandlePurchaseRequest;

			StampDebugLog($"OnPreLoadTapjoyPlacement ");
		}
		#endregion
	}
}
