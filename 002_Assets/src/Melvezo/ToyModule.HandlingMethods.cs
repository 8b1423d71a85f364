/*
 * Turns game messages into calls on the platform service object held in welvivik, and handles the
 * Tapjoy placement callbacks. Each [Handler] method takes one dispatched message type and checks
 * its fields. It then either calls welvivik with this module as the listener, or dispatches
 * further messages such as modal dialogues, funnel reports or local pushes. Results of welvivik
 * calls come back later through OnResult. OnStartToy sets authStep before EnterToy or Login so the
 * result handlers can report the step. Purchases run in order: OnBillingRequestProducts stores
 * RequestProducts, OnCheckBillingPolicy opens the settlement screen, and BillingPayment later
 * looks the product up in RequestProducts.
 */
using System;
using System.Collections.Generic;
using TapjoyUnity;
using WELVIVIK;
using SELRINOR.Network;
using ClientMV;
using ClientMV.Data;
using static ClientMV.Data.DB;
using Language = ClientMV.Localization.Language;
using ClientMV.Presentation;
using ClientMV.UI.Modal;
using ClientMV.UI.Shop;
using IxmeZa;
using UnityEngine;
using SimpleJSON;

namespace Melvezo
{
	public partial class ToyModule : Module, INPListener, INPRecvNotificationListener, INPBannerListener, INPPlateListener
	{
		#region Handling Methods

		#region Respond
		#region ToyModuleMessage
		/// <summary>
		/// Returns false without acting when already logged in and force is not set, or when
		/// another auth step is in progress, so a second StartToy during an attempt is dropped. The
		/// EnterToy result arrives in OnEnterToyResult.
		/// </summary>
		[Handler]
		public bool OnStartToy(StartToy msg)
		{
			StampDebugLog($"ToyModule.Login: {authStep}");

			if (IsLogined == true && msg.force == false)
				return false;

			if (authStep != AuthStep.None)
				return false;

			// isToyEntered is set by OnEnterToyResult, so once entry has succeeded only the login
			// step is repeated.
			if (isToyEntered)
			{
				authStep = AuthStep.Login;

				// A guest session is logged in again with the explicit guest type; any other type
				// uses the overload without a type argument.
				if (CurrentLoginType == NPLoginType.NPLoginTypeGuest)
					welvivik.Login(NPLoginType.NPLoginTypeGuest, this);
				else
					welvivik.Login(this);

				return true;
			}

			// On Android the game platform connection is started first when it is not enabled yet;
			// IsLogined depends on IsEnableGamePlatform for game-center and NPSN logins.
			if (welvivik.IsEnableGamePlatform() == false && UnityPlatform.IsAndroid)
			{
				welvivik.ConnectGamePlatform(this);
			}

			NPOptions options = new NPOptions();
			options.setNgsmEnabled(true);
			welvivik.SetOptions(options);

			// authStep is set before EnterToy so that any StartToy arriving while the request is
			// pending hits the check above and returns false.
			authStep = AuthStep.EnterToy;
			welvivik.EnterToy(this);

			StampDebugLog($"ToyModule.Login: welvivik.EnterToy(this)");
			return true;
		}

		/// <summary>
		/// Called from the entry and login callbacks on an auth-crash error. With AllowGuest it
		/// logs in as a guest under AuthStep.Guest. Otherwise it sets the default login type list
		/// to NPSN and game center, enables the Google sign-in option, and logs in with the
		/// game-center type under AuthStep.Login.
		/// </summary>
		public void Login()
		{
			if (AllowGuest)
			{
				authStep = AuthStep.Guest;
				welvivik.Login(NPLoginType.NPLoginTypeGuest, this);
                
				StampDebugLog($"Login NPLoginTypeGuest");
			}
			else
			{
				NPOptions options = new NPOptions();

				List<NPLoginType> defaultTypeList = new List<NPLoginType>();
				defaultTypeList.Add(NPLoginType.NPLoginTypeNpsn);
				defaultTypeList.Add(NPLoginType.NPLoginTypeGameCenter);

				options.DefaultLoginTypeList = defaultTypeList;
				options.setGoogleSignInInsteadOfGcidLogin(true);
				options.setNgsmEnabled(true);
				welvivik.SetOptions(options);

				authStep = AuthStep.Login;
				welvivik.Login(NPLoginType.NPLoginTypeGameCenter, this);

				StampDebugLog($"Login NPLOginTypeGameCenter");
			}
		}

		/// <summary>
		/// Stores the user identity and adds it to csInfo, which the plate and help-center screens
		/// receive. It then asks OnToyLocalPush for the seven-day shop-refresh series at hour 19
		/// and cancels a week of two reward series.
		/// </summary>
		[Handler]
		public void OnSetUserInfo(SetUserInfo msg)
		{
			UserID = msg.userID;
			UserName = msg.userName;
			IsTutorialEnd = msg.isTutorialEnd;

			AddCsInfo("UserNo", UserID);
			AddCsInfo("Nickname", UserName);

			ToyLocalPush pushMsg = new ToyLocalPush();
			pushMsg.localPushType = LocalPushType.RefreshShop;
			pushMsg.pushMsg = LocalizationDataRepository.TranslateText("Text/Push/RefreshShop");
			pushMsg.hour = 19;
			pushMsg.Dispatch();

			// Push IDs in a weekly series are the enum value plus a day offset of 0 to 6.
			// Free200GoldWeekly 21 covers IDs 21 to 27 and SingleCardPackReward_1 9 covers 9 to
			// 15, so each loop pass cancels one ID from each series.
			int startDay = (int)LocalPushType.Free200GoldWeekly;
			int startRewardDay = (int)LocalPushType.SingleCardPackReward_1;

			for (int i = 0; i < oneWeek; i++)
			{
				int day = startRewardDay + i;
				welvivik.cancelLocalPush(day);
				day = startDay + i;
				welvivik.cancelLocalPush(day);
			}
		}

		[Handler]
		public void OnCreateNewAccount(CreateNewAccount msg)
		{
		}

		[Handler]
		public void OnShowAccountMenuRequest(ShowAccountMenuRequest msg)
		{
			ShowAccountMenu();
		}

		/// <summary>
		/// isConnectAccount stops the menu from being opened twice, and while it is set OnResult
		/// sends login-type results to OnConnectAccountResult, which clears it. Returns false when
		/// a menu is already open.
		/// </summary>
		public bool ShowAccountMenu()
		{
			if (isConnectAccount) return false;
			isConnectAccount = true;
			welvivik.ShowAccountMenu(this);
			return true;
		}

		[Handler]
		public void OnShowBasePlateRequest(ShowBasePlateRequest msg)
		{
			// The first ShowPlate argument is 0 on Android and 1 on every other platform.
			int managerPos = (Application.platform == RuntimePlatform.Android) ? 0 : 1;
			welvivik.ShowPlate(managerPos, csInfo, this);

			CreateTapjoyPlacement placeMsg = new CreateTapjoyPlacement();
			// Dispatching this placement also shows the EnterCS banner group, through
			// OnCreateTapjoyPlacement.
			placeMsg.placementID = "EnterCS"; //Tapjoy Placement ID
			placeMsg.Dispatch();
		}

		[Handler]
		public void OnShowhelpCenter(ShowhelpCenter msg)
		{
			welvivik.ShowHelpCenter(csInfo);
		}

		[Handler]
		public void OnShowWebPage(ShowWebPage msg)
		{
			// Nothing is shown without a URL; an empty or null title is replaced by a single
			// space.
			if (msg.pageUrl.IsNullOrEmpty()) return;
			welvivik.ShowWeb(!msg.pageTitle.IsNullOrEmpty() ? msg.pageTitle : " ", msg.pageUrl);
		}

		[Handler]
		public void OnSendFunnelInfo(ReportFunnelMessage msg)
		{
			if (msg.FunnelInfo.IsNullOrEmpty()) return;

			welvivik.SendFunnel(msg.FunnelInfo);
			// The PlayerPrefs flag keyed by "TJ_" plus the funnel name makes Tapjoy get each
			// funnel step once per install, while SendFunnel is called every time.
			if (PlayerPrefs.GetInt("TJ_" + msg.FunnelInfo, 0) == 0)
			{
				Tapjoy.TrackEvent("Funnel", msg.FunnelInfo);
				PlayerPrefs.SetInt("TJ_" + msg.FunnelInfo, 1);
				PlayerPrefs.Save();
			}
			StampDebugLog($"Funnel : {msg.FunnelInfo}");
		}

		/// <summary>
		/// Passed to PushInit in OnRegistered; forwards the device push token to Tapjoy.
		/// </summary>
		public void OnTokenReceived(string pushToken)
		{
			Tapjoy.SetDeviceToken(pushToken);
		}

		public void OnMessageReceived(JSONNode jsonNode)
		{
		}

		/// <summary>
		/// Creates and requests the placement; its content is shown by HandlePlacementContentReady
		/// once OnPreLoadTapjoyPlacement has subscribed it. Known placement names also map to a
		/// banner group; unknown names leave groupCode at 0, and no banner is shown.
		/// </summary>
		[Handler]
		public void OnCreateTapjoyPlacement(CreateTapjoyPlacement msg)
		{
			if (!msg.placementID.IsNullOrEmpty())
			{
				// tapjoyPlacement keeps only the latest placement; each call replaces it.
				tapjoyPlacement = TJPlacement.CreatePlacement(msg.placementID);
				tapjoyPlacement.RequestContent();

				int groupCode = 0;
				switch (msg.placementID)
				{
					case "EnterLobby1":
						groupCode = (int)BannerType.EnterLobby1;
						break;
					case "EnterStore":
						groupCode = (int)BannerType.EnterStore;
						break;
					case "EnterCS":
						groupCode = (int)BannerType.EnterCS;
						break;
					case "EnterBlitz":
						groupCode = (int)BannerType.EnterBlitz;
						break;
					case "EnterInfinity":
						groupCode = (int)BannerType.EnterInfinity;
						break;
					case "AccountLevel3":
						groupCode = (int)BannerType.AccountLevel3;
						break;
					case "AccountLevel20":
						groupCode = (int)BannerType.AccountLevel20;
						break;
				}
				if (groupCode > 0)
				{
					ShowBanner(groupCode);
				}

				StampDebugLog($"OnCreateTapjoyPlacement {msg.placementID}");
			}
		}

		public void HandlePlacementContentReady(TJPlacement placement)
		{
			placement.ShowContent();
			StampDebugLog($"HandlePlacementContentReady {placement.GetName()}");
		}

		/// <summary>
		/// Subscribed to TJPlacement.OnPurchaseRequest. Switches to the shop only when moveScene is
		/// "shop" in any letter case, the state module is in the main menu and the tutorial is
		/// finished. Otherwise the request is ignored.
		/// </summary>
		public void HandlePurchaseRequest(TJPlacement placement, TJActionRequest request, string moveScene)
		{
			if (moveScene.IsNullOrEmpty()) 
				return;

			if (moveScene.ToLower() != "shop") 
				return;

			MVStateModule stateModule = GameSystem.FindModule<MVStateModule>();
			if (stateModule == null || stateModule.CurrentState != MVStateModule.State.MainMenu)
				return;

			if (IsTutorialEnd != true)
				return;

			new MVStateModule.SwitchToShop().Dispatch();

			StampDebugLog($"HandlePurchaseRequest move Scene : {moveScene}");
		}

		[Handler]
		public void OnZENMETIXTrackingEvent(ZENMETIXTrackingEvent msg)
		{
			if (!msg.eventName.IsNullOrEmpty())
			{
				com.nexon.mpub.NXAds.instance.trackingEvent(msg.eventName);
				StampDebugLog($"OnZENMETIXTrackingEvent {msg.eventName}");
			}
		}

		[Handler]
		public void OnLogoutRequest(LogoutRequest msg)
		{
			Logout();
		}

		/// <summary>
		/// Only asks for confirmation; the logout itself runs in the confirm callback, and its
		/// result is handled by OnLogoutResult.
		/// </summary>
		public void Logout()
		{
			var description = LocalizationDataRepository.TranslateText("Text/Popup/Toy/Logout");
			var confirmText = LocalizationDataRepository.TranslateText("Text/Button/Confirm");
			var cancelText = LocalizationDataRepository.TranslateText("Text/Button/Cancel");

			var modal = new ModalModule.OpenDialogueMessage();
			modal.Description = description;
			modal.ConfirmText = confirmText;
			modal.CancelText = cancelText;

			modal.OnConfirmAction = () =>
			{
				// logined is cleared before the call, so IsLogined is false while the request is
				// pending.
				logined = false;
				welvivik.Logout(this);
			};
			modal.Dispatch();
		}

		/// <summary>
		/// Unregisters at once, without the dialogue or the guest check that UnregisterService
		/// uses.
		/// </summary>
		[Handler]
		public void OnUnRegisterToyDev(UnRegisterToyDev msg)
		{
			logined = false;
			welvivik.UnregisterService(this);
		}

		[Handler]
		public void OnUnRegisterToy(UnRegisterToy msg)
		{
			UnregisterService();
		}

		/// <summary>
		/// Guests return without a dialogue. Confirming clears logined and unregisters;
		/// OnUnregisterResult then withdraws the server account and restarts.
		/// </summary>
		public void UnregisterService()
		{
			if (CurrentLoginType == NPLoginType.NPLoginTypeGuest)
				return;

			var description = LocalizationDataRepository.TranslateText("Text/Popup/Toy/UnRegister");
			var confirmText = LocalizationDataRepository.TranslateText("Text/Button/Confirm");
			var cancelText = LocalizationDataRepository.TranslateText("Text/Button/Cancel");

			var modal = new ModalModule.OpenDialogueMessage();
			modal.Description = description;
			modal.ConfirmText = confirmText;
			modal.CancelText = cancelText;

			modal.OnConfirmAction = () =>
			{
				logined = false;
				welvivik.UnregisterService(this);
			};
			modal.Dispatch();
		}

		public void ShowAchievement()
		{
			welvivik.showAchievement(this);
		}

		public void ShowLeaderBoard()
		{
			welvivik.showAllLeaderBoard(this);
		}

		/// <summary>
		/// Needs both modules and a loaded user with a name. It asks the platform for restorable
		/// purchases, which OnBillingRestoreResult handles, and also runs the shop module's own
		/// restore, whose outcome is only logged.
		/// </summary>
		public void BillingRetore()
		{
			RPCModule rpcModule = GameSystem.FindModule<RPCModule>();
			ServerDataModule dataModule = GameSystem.FindModule<ServerDataModule>();

			if (rpcModule == null || dataModule == null)
				return;

			if (dataModule.User == null || dataModule.UserName.IsNullOrEmpty())
				return;

			welvivik.BillingRestore(this);

			shopModule.BillingRestore(() =>
			{
				StampDebugLog($"BillingRestore Ok");
			},
			failReason =>
			{
				StampDebugLog($"BillingRestore Fail: {failReason}");
			});
		}

		[Handler]
		public void OnSetToyLocale(SetToyLocale msg)
		{
			SetLocale(msg.language);
		}

		/// <summary>
		/// Maps the game language to the service locale; any language without a case falls back to
		/// US English.
		/// </summary>
		public void SetLocale(Language language)
		{
			switch (language)
			{
				case Language.English:
					{
						welvivik.setLocale(NPLocale.kNPLocaleTypeEnUs);
						break;
					}

				case Language.Korean:
					{
						welvivik.setLocale(NPLocale.kNPLocaleTypeKoKr);
						break;
					}

				case Language.Japanese:
					{
						welvivik.setLocale(NPLocale.kNPLocaleTypeJaJp);
						break;
					}

				case Language.Spanish:
					{
						welvivik.setLocale(NPLocale.kNPLocaleTypeEsEs);
						break;
					}
				case Language.Traditional_Chinese:
					{
						welvivik.setLocale(NPLocale.kNPLocaleTypeZhHant);
						break;
					}
				case Language.Simplified_Chinese:
					{
						welvivik.setLocale(NPLocale.kNPLocaleTypeZhHans);
						break;
					}
				case Language.German:
					{
						welvivik.setLocale(NPLocale.kNPLocaleTypeDeDe);
						break;
					}
				case Language.French:
					{
						welvivik.setLocale(NPLocale.kNPLocaleTypeFrFr);
						break;
					}
				case Language.Thai:
					{
						welvivik.setLocale(NPLocale.kNPLocaleTypeThTh);
						break;
					}
				case Language.Portuguese:
					{
						welvivik.setLocale(NPLocale.kNPLocaleTypePtPt);
						break;
					}
				default:
					welvivik.setLocale(NPLocale.kNPLocaleTypeEnUs);
					break;
			}
		}

		void RequestADID()
		{
			welvivik.GetAdvertisingId(this);
		}

		public void UnlockAchievement(string achievementId)
		{
			welvivik.unlockAchievementImmediate(achievementId, this);
		}

		public void SubmitLeaderBoardScore(string leaderBoardId, long score)
		{
			welvivik.submitScoreImmediate(leaderBoardId, score, this);
		}

		/// <summary>
		/// MAINTENANCE_ERROR_CODE is -9, so only an error code whose int value is -9 counts as
		/// maintenance.
		/// </summary>
		public bool IsMaintenanceError(NPErrorCode errorCode)
		{
			return (int)errorCode == MAINTENANCE_ERROR_CODE;
		}

		/// <summary>
		/// These five codes are the ones treated as connection problems.
		/// </summary>
		public bool IsNetworkError(NPErrorCode errorCode)
		{
			return errorCode == NPErrorCode.timeOut ||
				errorCode == NPErrorCode.kNPLoginNotResponse ||
				errorCode == NPErrorCode.kNPGetUserInfoNotResponse ||
				errorCode == NPErrorCode.kNPRequestTimeout ||
				errorCode == NPErrorCode.kNPResponseInvalid;
		}

		/// <summary>
		/// Only a logged-in guest, with guests allowed, sees the link prompt. Confirming opens the
		/// account menu through ShowAccountMenu; cancelling does nothing.
		/// </summary>
		[Handler]
		public void OnSugestAccountLink(SugestAccountLink msg)
		{
			if (IsGuest && AllowGuest)
			{
				var description = LocalizationDataRepository.TranslateText("Text/Popup/Toy/SugestAccountLink");
				var confirmText = LocalizationDataRepository.TranslateText("Text/Popup/Toy/YesAccountLink");
				var cancelText = LocalizationDataRepository.TranslateText("Text/Popup/Toy/NoAccountLink");

				var modal = new ModalModule.OpenDialogueMessage();
				modal.Description = description;
				modal.ConfirmText = confirmText;
				modal.CancelText = cancelText;
				modal.OnConfirmAction = () =>
				{
					ShowAccountMenu();
				};
				modal.OnCancelAction = () =>
				{
				};
				modal.Dispatch();
			}
		}

		[Handler]
		public void OnShowToyBanner(ShowToyBanner msg)
		{
			ShowBanner(msg.groupCode);
		}

		/// <summary>
		/// The banner group is sent as its decimal string; BannerType.EnterStore, 3, becomes "3".
		/// </summary>
		public void ShowBanner(int groupCode)
		{
			welvivik.ShowBanner(groupCode.ToString(), this);
		}

		/// <summary>
		/// csInfo is the collection passed to ShowPlate and ShowHelpCenter.
		/// </summary>
		public void AddCsInfo(string key, string value)
		{
			csInfo.AddOrUpdate(key, value);
		}
		#endregion

		#region SELRINORMessage
		/// <summary>
		/// Coupons are not redeemed on iOS builds. The RPC and data modules and a user name are
		/// needed; the coupon is then sent with NpToken. On success a dialogue closes all popups
		/// when confirmed.
		/// </summary>
		[Handler]
		void OnInputCoupon(InputCouponPopup.InputCoupon msg)
		{
			if (msg.Coupon.IsNullOrEmpty())
				return;

			if (Application.platform == RuntimePlatform.IPhonePlayer)
				return;

			RPCModule rpcModule = GameSystem.FindModule<RPCModule>();
			ServerDataModule dataModule = GameSystem.FindModule<ServerDataModule>();
			if (rpcModule == null || dataModule == null)
				return;

			if (dataModule.UserName.IsNullOrEmpty())
				return;

			rpcModule.Account.ReceiveTenCouponItemAsync(NpToken, msg.Coupon,
			ret =>
			{
				ModalModule.OpenDialogueMessage modalMessage = new ModalModule.OpenDialogueMessage();
				modalMessage.Description = LocalizationDataRepository.TranslateText("Text/Coupon/Success");
				modalMessage.ConfirmText = LocalizationDataRepository.TranslateText("Text/Button/Confirm");
				modalMessage.OnConfirmAction = () =>
				{
					new ModalModule.CloseAllPopup().Dispatch();
				};
				modalMessage.Dispatch();
			},
			(error) =>
			{
				// The error text is split at ':' and the second piece, when present, picks the
				// localization key: "E:Used" looks up Text/CouponError/Used, and text without a
				// colon is used whole. No dialogue appears when the key gives empty text.
				string[] splError = error.msg.Split(':');
				string localText = LocalizationDataRepository.TranslateText($"Text/CouponError/{(splError.Length > 1 ? splError[1] : error.msg)}");
				if (localText.IsNullOrEmpty() == false)
				{
					ModalModule.OpenDialogueMessage modalMessage = new ModalModule.OpenDialogueMessage();
					modalMessage.Description = localText;
					modalMessage.ConfirmText = LocalizationDataRepository.TranslateText("Text/Button/Confirm");
					modalMessage.Dispatch();
					return;
				}
			});
		}
		#endregion

		#region Tapjoy Messages
		[Handler]
		public void OnBillingRetoreRequest(BillingRetoreRequest msg)
		{
			BillingRetore();
		}

		/// <summary>
		/// Builds store IDs by putting the fixed product prefix in front of each ToyProductId and
		/// replaces RequestProducts with the message's list; OnBillingRequestProductsResult later
		/// fills that list with store prices. An empty list sends nothing and leaves
		/// RequestProducts as it was.
		/// </summary>
		[Handler]
		public void OnBillingRequestProducts(BillingRequestProducts msg)
		{
			if (msg.RequestProducts.IsEmpty() == false)
			{
				List<string> productIDList = new List<string>();
				foreach (ShopItemUIData data in msg.RequestProducts)
				{
					productIDList.Add("com.nexon.melvezo.marvelbattlelines_" + data.ShopItemData.ToyProductId);
					StampDebugLog($"ToyProductId {"com.nexon.melvezo.marvelbattlelines_" + data.ShopItemData.ToyProductId}");
				}

				RequestProducts.Clear();
				RequestProducts = msg.RequestProducts;

				welvivik.BillingRequestProducts(productIDList, this);
			}
		}

		/// <summary>
		/// All three fields must be set. The shop input block stays on until a result handler
		/// dispatches DisableInputBlock; OnCheckBillingPolicyResult passes a successful product ID
		/// on to BillingPayment.
		/// </summary>
		[Handler]
		public void OnCheckBillingPolicy(CheckBillingPolicy msg)
		{
			if (msg.productId.IsNullOrEmpty() ||
				msg.itemLocalName.IsNullOrEmpty() ||
				msg.itemLocalPrice.IsNullOrEmpty()) return;

			StampDebugLog("OnCheckBillingPolicy");
			new ShopUI.EnableInputBlock().Dispatch();
			welvivik.ShowSettlementFund(msg.itemLocalName, msg.itemLocalPrice, msg.productId, this);
		}

		/// <summary>
		/// Finds the requested product whose ToyProductId equals productId and returns silently if
		/// there is none. After the shop module confirms the item can be bought, it sends the
		/// payment, whose result arrives in OnBillingPaymentResult. If the shop module refuses, it
		/// shows the red purchase-cancel dialogue.
		/// </summary>
		void BillingPayment(string productId)
		{
			if (productId.IsNullOrEmpty()) return;

			var productData = RequestProducts.Find(data => data.ShopItemData.ToyProductId == productId);

			if (productData == null) return;

			shopModule.CheckBuyableItem(productData.ShopItemData.Name,
				() =>
				{
					// The store ID is the fixed prefix plus productId, the same form built for the
					// product query.
					OBSARIAPaymentInfo paymentInfo = new OBSARIAPaymentInfo("com.nexon.melvezo.marvelbattlelines_" + productId);
					paymentInfo.Meta = new Dictionary<string, string>
					{
						{ "nickName", UserName },
						{ "npsn", Npsn },
						{ "npsntoken", NpToken }
					};

					paymentInfo.ServicePayload = new Dictionary<string, string>
					{
						{ "payloadKey", "payloadValue" },
					};

					// The character ID sent with the payment is the game user name set by
					// OnSetUserInfo.
					paymentInfo.CharacterId = UserName;

					welvivik.BillingPayment(paymentInfo, this);
					StampDebugLog($"welvivik.BillingPayment {productId}");
				},
				failReason =>
				{
					ModalModule.OpenDialogueMessage modalMessage = new ModalModule.OpenDialogueMessage();
					modalMessage.Description = LocalizationDataRepository.TranslateText("Text/Popup/Toy/PurchaseCancel");
					modalMessage.ConfirmText = LocalizationDataRepository.TranslateText("Text/Button/Confirm");
					modalMessage.Color = FrameColor.Red;
					modalMessage.Dispatch();
					StampDebugLog($"CheckBuyableItem Fail: {failReason}");
				});
		}
		#endregion
		#endregion

		#endregion
	}
}
