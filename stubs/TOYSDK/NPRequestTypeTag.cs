// Stands in for the TOY SDK (NP account sign-in, billing, push): the request an answer belongs to.
namespace WELVIVIK
{
public enum NPRequestTypeTag {
	EnterToy,
	Login,
	GuestLogin,
	NPSNLogin,
	WelvivikLogin,
	ChangeAccount,
	GetUserInfo,
	Logout,
	Unregister,
	ConnectGamePlatform,
	ConnectAccountMenu,
	GetAdvertisingId,
	BillingRequestProducts,
	BillingCheckPolicy,
	ShowSettlementFund,
	BillingPayment,
	BillingRestore,
	GameServiceClosedNotification,
	ShowBanner,
	CloseBanner,
	ShowMigration,
	CloseMigration,
}
}
