// Stands in for the TOY SDK (NP account sign-in, billing, push): the result codes its answers carry.
namespace WELVIVIK
{
public enum NPErrorCode {
	Success = 0,
	AlreadyLoginedUser,
	IsNotRegisteredUser,
	NotLoginedUser,
	NetworkErrorAuthLoginFail,
	timeOut,
	kNPLoginNotResponse,
	kNPGetUserInfoNotResponse,
	kNPRequestTimeout,
	kNPResponseInvalid,
	kNPShowCancel,
	kNPProductNotFoundInStore,
	kNPProductAlreadyOwned,
}
}
