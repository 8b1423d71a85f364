/*
 * Defines the constants, enums and message types that the other parts of the module exchange, and
 * answers three synchronous requests. Message classes carry data into handlers, as StartToy,
 * ToyLocalPush and the billing messages do. They also carry results out, deriving from
 * ToyResultMessageBase with the error code and raw result. The request handlers reply with the
 * current login type, the login state or the country code read from the service.
 */
using System;
using System.Collections.Generic;
using ClientMV;
using ClientMV.Data;
using static ClientMV.Data.DB;
using ClientMV.Localization;
using ClientMV.Presentation;
using ClientMV.Protocol;
using ClientMV.UI.Modal;
using ClientMV.UI.Shop;
using IxmeZa;
using SELRINOR.Network;
using WELVIVIK;
using SimpleJSON;
using TapjoyUnity;
using UnityEngine;

namespace Melvezo
{
	public partial class ToyModule : Module, INPListener, INPRecvNotificationListener, INPBannerListener, INPPlateListener
	{
		/// <summary>
		/// Seven-day span used for the weekly push series and for cancelling them.
		/// </summary>
		const int oneWeek = 7;
		#region Data

		/// <summary>
		/// Compared with the raw int error code in LoginFailed and IsMaintenanceError.
		/// </summary>
		public const int MAINTENANCE_ERROR_CODE = -9;	// server error code
		/// <summary>
		/// Raw payment error code that selects the purchase-limit dialogue in
		/// OnBillingPaymentResult.
		/// </summary>
		public const int PURCHASE_LIMIT = 24705;

        /// <summary>
        /// The sign-in step in progress; None means idle and lets StartToy proceed.
        /// </summary>
        public enum AuthStep
        {
            None,
            EnterToy,
            Login,
            Guest,
        }

		/// <summary>
		/// Values of loginResultType read in OnConnectAccountResult: 1 refreshes user info after a
		/// link, 2 restarts after an account change.
		/// </summary>
		public enum OBSARIALoginResultType
		{
			OBSARIALoginResultTypeLogin = 0,
			OBSARIALoginResultTypeLink = 1,
			OBSARIALoginResultTypeChange = 2,
		}

		/// <summary>
        /// 인게임 팝업 배너 코드
		/// </summary>
        public enum BannerType
        {
			///앱 실행 완료시
			AppLaunch = 1,
			///로비 입장 후 첫 로비 1 버튼 클릭 시
			EnterLobby1 = 2,
			///계정 Level 3 팝업 발동 시
			AccountLevel3 = 4,
			///계정 Level 20 팝업 발동 시
			AccountLevel20 = 5,
			///CS 페이지 입장 시
			EnterCS = 6,
			///무한의 방 입장 시
			EnterInfinity = 7,
			///상점 입장 시
			EnterStore = 3,
			///전격전 입장시 
			EnterBlitz = 8,
        }
		#endregion

        #region Local Push Data Info
		/// <summary>
		/// Each value is also the local push ID. A weekly series uses seven IDs starting at its
		/// value, so Free200GoldWeekly covers 21 to 27 and RefreshShop covers 33 to 39.
		/// </summary>
		public enum LocalPushType
		{
			GuildCardRequest = 0,
			SingleCardPackRequest = 1,
			AttendanceReward = 2,
			SingleCardPackReward_1 = 9,
			SingleCardPackReward_2 = 16,
			Free200Gold_NoUse = 17,
			ChallengeOpen = 18,
			ChallengeClose = 19,
			ChallengeReward = 20,
			Free200GoldWeekly = 21,
			Free200GoldRequest = 28,
			RankingArenaClose = 29,
			LabArenaClose = 30,
			BlitzArenaClose = 31,
			DailyOfferVaultKey = 32,
			RefreshShop = 33,
			EliminationClose = 34,
			BlitzChallengeClose = 35,
			BlitzChallengeReward = 36,
			SakaarArenaClose = 37,
		}
		#endregion

		#region Message

		/// <summary>
		/// Base of the result messages; DispatchResult sends these fields along with the success
		/// flag.
		/// </summary>
		public class ToyResultMessageBase : SuccessMessageBase
		{
			public NPErrorCode ErrorCode;
			public NPResult Result;
		}

		public class LoginFinished : ToyResultMessageBase
		{
			public AuthStep Step;
		}

		/// <summary>
		/// force lets StartToy proceed even when IsLogined is already true.
		/// </summary>
		public class StartToy : MessageBase
		{
			public bool force;
		}

		public class LogoutFinished : ToyResultMessageBase
		{
		}

		public class ConnectAccountFinished : ToyResultMessageBase
		{
		}

		public class GameServiceClosed : ToyResultMessageBase
		{
		}

		public class UnknownResultReceived : ToyResultMessageBase
		{
		}

		public class SugestAccountLink : MessageBase
		{
		}

		public class LogoutRequest : MessageBase
		{
		}

		public class UnRegisterToy : MessageBase
		{
		}

		public class UnRegisterToyDev : MessageBase
		{
		}

		public class PreLoadTapjoyPlacement : MessageBase
		{
		}

		public class SetToyLocale : MessageBase
		{
			public Language language;
		}

		public class CreateTapjoyPlacement : MessageBase
		{
			public string placementID;
		}

		public class ZENMETIXTrackingEvent : MessageBase
		{
			public string eventName;
		}

		public class ShowToyBanner : MessageBase
		{
			public int groupCode;
		}

		public class NotificationReceived : MessageBase
		{
			public JSONNode ReceiveNotification;
		}

		/// <summary>
		/// hour and min are a delay for relative types, and hour is the time of day for weekly
		/// types; sendTime is used only for the close and reward types.
		/// </summary>
		public class ToyLocalPush : MessageBase
		{
			public string pushMsg;
            public LocalPushType localPushType;
			public int hour;
			public int min;
			public DateTime sendTime;
		}

		public class ToyLocalPushCancel : MessageBase
		{
			public LocalPushType localPushType;
		}

		public class BannerClicked : MessageBase
		{
			public string LandInfo;
		}

		public class BannerFailed : MessageBase
		{
			public NPResult Result;
		}

		public class BannerDismissed : MessageBase
		{
		}

		public class CreateNewAccount : MessageBase
		{
		}

		public class ShowAccountMenuRequest : MessageBase
		{
		}

		public class ShowBasePlateRequest : MessageBase
		{
		}

		public class ShowhelpCenter : MessageBase
		{
		}

		public class ShowWebPage : MessageBase
		{
			public string pageTitle;
			public string pageUrl;
		}

		public class SetUserInfo : MessageBase
		{
			public string userID;
			public string userName;
			public bool isTutorialEnd;
		}

		public class BillingRetoreRequest : MessageBase
		{
		}

		public class BillingRequestProducts : MessageBase
		{
			public List<ShopItemUIData> RequestProducts;
		}

		public class CheckBillingPolicy : MessageBase
		{
			public string productId;
			public string itemLocalName;
			public string itemLocalPrice;
		}

		#region Toy Product Info
		/// <summary>
		/// Filled from the store product query; TrackPrice holds the whole-unit price used for
		/// purchase tracking.
		/// </summary>
		public class ProductInfo
		{
			public int valid;
			public string productId;
			public string localizedTitle;
			public string localizedDescription;
			public string localizedPrice;
			public long priceAmountMicros;
			public double TrackPrice;
			public string priceCurrencyCode;
		}
		#endregion

		#region Module TPS Request
		public class RequestToyLoginType : RequestBase
		{
			[Reply] public NPLoginType CurrentLoginType;
		}

		public class RequestLoginState : SuccessRequestBase { }

		public class RequestGetCountryCode : RequestBase
		{
			[Reply] public string CountryCode;
		}
		#endregion

		/// <summary>
		/// Replies with the login type the service reports at the moment of the request.
		/// </summary>
		[RequestHandler]
		void OnRequestToyLoginType(RequestToyLoginType msg)
		{
			StampDebugLog($"CurrentLoginType {CurrentLoginType}");
			msg.CurrentLoginType = CurrentLoginType;
			msg.Reply();
		}

		[RequestHandler]
		void OnRequestLoginState(RequestLoginState msg)
		{
			StampDebugLog($"RequestLoginState {IsLogined}");
			msg.ReplyResult(IsLogined);
		}

		/// <summary>
		/// Shares its name with the login-type handler but takes the country-code request, told
		/// apart by its parameter type.
		/// </summary>
		[RequestHandler]
		void OnRequestToyLoginType(RequestGetCountryCode msg)
		{
			StampDebugLog($"RequestGetCountryCode {CountryCode}");
			msg.CountryCode = CountryCode;
			msg.Reply();
		}
		#endregion
	}
}
