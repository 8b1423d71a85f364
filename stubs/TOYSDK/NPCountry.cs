// Stands in for the TOY SDK (NP account sign-in, billing, push): the device's country, named by its two-letter code.
namespace WELVIVIK
{
public enum NPCountry {
	Unknown,
	KR,
	US,
	JP,
	ES,
	TW,
	CN,
	DE,
	FR,
	TH,
	PT,
}
}
