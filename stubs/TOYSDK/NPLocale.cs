// Stands in for the TOY SDK (NP account sign-in, billing, push): the languages of its screens.
namespace WELVIVIK
{
public enum NPLocale {
	kNPLocaleTypeEnUs,
	kNPLocaleTypeKoKr,
	kNPLocaleTypeJaJp,
	kNPLocaleTypeEsEs,
	kNPLocaleTypeZhHant,
	kNPLocaleTypeZhHans,
	kNPLocaleTypeDeDe,
	kNPLocaleTypeFrFr,
	kNPLocaleTypeThTh,
	kNPLocaleTypePtPt,
}
}
