// Stands in for the TOY SDK (NP account sign-in, billing, push): the account service. No publisher
// server or store is reached: the sign-in is kept on this device, screens that wait for the player
// answer as closed by the player, and billing answers unpaid.
namespace WELVIVIK
{
using System;
using System.Collections.Generic;
using System.Globalization;
using SimpleJSON;

public class NPAccount {
	public const int LOCAL_PUSH_TYPE_ON = 0;
	public const int LOCAL_PUSH_TYPE_AFTER = 1;

	private static NPAccount instance;

	public static NPAccount Instance {
		get {
			if (instance == null) {
				instance = new NPAccount();
			}
			return instance;
		}
	}

	private NPOptions options = new NPOptions();
	private NPLocale locale = NPLocale.kNPLocaleTypeEnUs;
	private bool gamePlatformEnabled;
	private NPLoginType loginType = NPLoginType.NPLoginTypeNone;
	private String npsn;
	private String npToken;
	private String userName;
	private String welvivikCode;
	/// <summary>
	/// A random id made once for this one NPAccount instance, not the device's advertising id as
	/// the SDK gives it, so GetAdvertisingId returns a new value after every restart of the game.
	/// </summary>
	private String advertisingId = Guid.NewGuid().ToString();
	private Dictionary<int, NPNotificationData> localPushes = new Dictionary<int, NPNotificationData>();
	private Random random = new Random();

	public void SetOptions(NPOptions options) {
		this.options = options;
	}

	public void setLocale(NPLocale locale) {
		this.locale = locale;
	}

	public NPLocale getLocale() {
		return locale;
	}

	public String GetCountryLetterCode() {
		return RegionInfo.CurrentRegion.TwoLetterISORegionName;
	}

	public NPCountry getCountry() {
		NPCountry country;
		return Enum.TryParse(GetCountryLetterCode(), out country) ? country : NPCountry.Unknown;
	}

	public void EnterToy(INPListener listener) {
		Answer(listener, NPRequestTypeTag.EnterToy, NPErrorCode.Success, new JSONObject());
	}

	public bool IsEnableGamePlatform() {
		return gamePlatformEnabled;
	}

	public void ConnectGamePlatform(INPListener listener) {
		gamePlatformEnabled = true;
		Answer(listener, NPRequestTypeTag.ConnectGamePlatform, NPErrorCode.Success, new JSONObject());
	}

	public NPLoginType GetLoginType() {
		return loginType;
	}

	// Without a login screen the player takes the kind of sign-in used last, else the first one offered.
	public void Login(INPListener listener) {
		NPLoginType type = loginType;
		if (type == NPLoginType.NPLoginTypeNone) {
			type = options.DefaultLoginTypeList != null && options.DefaultLoginTypeList.Count > 0 ? options.DefaultLoginTypeList[0] : NPLoginType.NPLoginTypeNpsn;
		}
		Login(type, listener);
	}

	public void Login(NPLoginType type, INPListener listener) {
		NPRequestTypeTag tag = type == NPLoginType.NPLoginTypeGuest ? NPRequestTypeTag.GuestLogin
			: type == NPLoginType.NPLoginTypeNpsn ? NPRequestTypeTag.NPSNLogin : NPRequestTypeTag.Login;
		if (npsn != null && type == loginType) {
			Answer(listener, tag, NPErrorCode.AlreadyLoginedUser, new JSONObject());
			return;
		}
		loginType = type;
		// The account number, token, name and code are made up here on each sign-in, not issued by
		// the publisher's server: the number is a random whole number from 1 to 10^15, so it
		// changes after every Logout or UnregisterService followed by a new sign-in.
		npsn = ((long)(random.NextDouble() * 1e15) + 1).ToString(CultureInfo.InvariantCulture);
		npToken = Guid.NewGuid().ToString("N");
		userName = "User" + npsn;
		welvivikCode = Guid.NewGuid().ToString("N").Substring(0, 16).ToUpperInvariant();
		if (type == NPLoginType.NPLoginTypeGameCenter) {
			gamePlatformEnabled = true;
		}
		Answer(listener, tag, NPErrorCode.Success, new JSONObject());
	}

	public void RecoverUser(INPListener listener) {
		Login(listener);
	}

	public void ResolveAlreadyLoginedUser(INPListener listener) {
		Login(listener);
	}

	public void GetUserInfo(INPListener listener) {
		if (npsn == null) {
			Answer(listener, NPRequestTypeTag.GetUserInfo, NPErrorCode.NotLoginedUser, new JSONObject());
			return;
		}
		JSONObject userInfo = new JSONObject();
		userInfo.Add("name", userName);
		JSONObject result = new JSONObject();
		result.Add("npsn", npsn);
		result.Add("npToken", npToken);
		result.Add("npsnUserInfo", userInfo);
		result.Add("welvivikCode", welvivikCode);
		result.Add("pushAgree", "0");
		Answer(listener, NPRequestTypeTag.GetUserInfo, NPErrorCode.Success, result);
	}

	public bool isAuthCrashError(int errorCode) {
		return errorCode == (int)NPErrorCode.NotLoginedUser;
	}

	public void Logout(INPListener listener) {
		ClearSignIn();
		Answer(listener, NPRequestTypeTag.Logout, NPErrorCode.Success, new JSONObject());
	}

	public void UnregisterService(INPListener listener) {
		ClearSignIn();
		Answer(listener, NPRequestTypeTag.Unregister, NPErrorCode.Success, new JSONObject());
	}

	private void ClearSignIn() {
		loginType = NPLoginType.NPLoginTypeNone;
		npsn = null;
		npToken = null;
		userName = null;
		welvivikCode = null;
		gamePlatformEnabled = false;
	}

	// No player here picks an account to link: the menu is closed.
	public void ShowAccountMenu(INPListener listener) {
		Answer(listener, NPRequestTypeTag.ConnectAccountMenu, NPErrorCode.kNPShowCancel, new JSONObject());
	}

	public void GetAdvertisingId(INPListener listener) {
		JSONObject result = new JSONObject();
		result.Add("adId", advertisingId);
		Answer(listener, NPRequestTypeTag.GetAdvertisingId, NPErrorCode.Success, result);
	}

	// Screens of the publisher's servers (customer service, help, web pages, banners) have nothing to show here.
	public void ShowPlate(int managerPos, NPCSInfo csInfo, INPPlateListener listener) {
	}

	public void ShowHelpCenter(NPCSInfo csInfo) {
	}

	public void ShowWeb(String title, String url) {
	}

	public void ShowBanner(String groupCode, INPBannerListener listener) {
	}

	// The game platform service (achievements, leaderboards) and the funnel log are not reached from here.
	public void showAchievement(INPListener listener) {
	}

	public void showAllLeaderBoard(INPListener listener) {
	}

	public void unlockAchievementImmediate(String achievementId, INPListener listener) {
	}

	public void submitScoreImmediate(String leaderBoardId, long score, INPListener listener) {
	}

	public void SendFunnel(String funnelInfo) {
	}

	// No push server sends remote notifications here.
	public void pushInit(INPRecvNotificationListener listener, String senderId) {
	}

	public void dispatchLocalPush(NPNotificationData data) {
		// Only kept in a map by id, a later notification replacing an earlier one with the same
		// id; unlike the SDK, nothing is scheduled or shown on the device.
		localPushes[data.id] = data;
	}

	public void cancelLocalPush(int id) {
		localPushes.Remove(id);
	}

	// The store here sells nothing: each product asked for answers not valid.
	public void BillingRequestProducts(List<String> productIds, INPListener listener) {
		JSONArray products = new JSONArray();
		foreach (String productId in productIds) {
			JSONObject product = new JSONObject();
			product.Add("productId", productId);
			product.Add("valid", "0");
			product.Add("localizedTitle", "");
			product.Add("localizedDescription", "");
			product.Add("localizedPrice", "");
			product.Add("priceCurrencyCode", "");
			product.Add("priceAmountMicros", "0");
			products.Add(product);
		}
		JSONObject result = new JSONObject();
		result.Add("products", products);
		Answer(listener, NPRequestTypeTag.BillingRequestProducts, NPErrorCode.Success, result);
	}

	// No player here agrees to the purchase notice: it is closed.
	public void ShowSettlementFund(String itemName, String itemPrice, String productId, INPListener listener) {
		Answer(listener, NPRequestTypeTag.ShowSettlementFund, NPErrorCode.kNPShowCancel, new JSONObject());
	}

	public void BillingPayment(OBSARIAPaymentInfo paymentInfo, INPListener listener) {
		JSONObject transaction = new JSONObject();
		transaction.Add("productId", paymentInfo.ProductId);
		transaction.Add("state", ((int)BillingTransactionState.kBillingTransactionStateUnpaid).ToString());
		transaction.Add("stampToken", "");
		transaction.Add("servicePayload", "");
		JSONArray transactions = new JSONArray();
		transactions.Add(transaction);
		JSONObject result = new JSONObject();
		result.Add("billingTransactions", transactions);
		Answer(listener, NPRequestTypeTag.BillingPayment, NPErrorCode.Success, result);
	}

	// Nothing was ever paid here, so nothing is restored.
	public void BillingRestore(INPListener listener) {
		JSONObject result = new JSONObject();
		result.Add("billingTransactions", new JSONArray());
		Answer(listener, NPRequestTypeTag.BillingRestore, NPErrorCode.Success, result);
	}

	private void Answer(INPListener listener, NPRequestTypeTag requestTag, NPErrorCode errorCode, JSONObject result) {
		listener.OnResult(new NPResult(requestTag, errorCode, result));
	}
}
}
