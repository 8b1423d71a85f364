/*
 * Collects shop identifiers as compile-time string constants, usable in switch case labels and
 * attributes. Every value matches its field name except Trial.
 */
namespace EvtaRel
{
	public static class ShopType
	{
		public const string Tutorial = "Tutorial";
		public const string NewArrivals = "NewArrivals";
		public const string GemRecharge = "GemRecharge";
		public const string GoldRecharge = "GoldRecharge";
		public const string SpecialOffer = "SpecialOffer";
		public const string MonthlyPackage = "MonthlyPackage";
        public const string SpecialCardDeal = "SpecialCardDeal";
        public const string PersonalChest = "PersonalChest";
        public const string PersonalChest_10 = "PersonalChest_10";
		public const string DailyOffer = "DailyOffer";
        public const string CardPack = "CardPack";
        public const string CardPack_10 = "CardPack_10";
        public const string SpecialOps = "SpecialOps";
        /// <summary>
        /// Trial's value is "Challenge", and Challenge below is the same constant, so the two
        /// cannot both appear as case labels in one switch.
        /// </summary>
        public const string Trial = "Challenge";
        public const string Arena = "Arena";
        public const string RChallenge = "RChallenge";
        public const string PremiumCardDeal = "PremiumCardDeal";
        public const string NewSpecialOffer = "NewSpecialOffer";
        public const string Package = "Package";
        public const string CardByGold = "CardByGold";
        public const string DevOnly = "DevOnly";
        public const string Challenge = Trial;
	}
}
