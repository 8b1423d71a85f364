// Stands in for the TOY SDK (NP account sign-in, billing, push): the kinds of sign-in.
namespace WELVIVIK
{
public enum NPLoginType {
	NPLoginTypeNone,
	NPLoginTypeGuest,
	NPLoginTypeNpsn,
	NPLoginTypeGameCenter,
}
}
