namespace EvtaRel
{
	public static class ShopType
	{
		public static readonly string Tutorial = "Tutorial";
		public static readonly string NewArrivals = "NewArrivals";
		public static readonly string GemRecharge = "GemRecharge";
		public static readonly string GoldRecharge = "GoldRecharge";
		public static readonly string SpecialOffer = "SpecialOffer";
		public static readonly string MonthlyPackage = "MonthlyPackage";
        public static readonly string SpecialCardDeal = "SpecialCardDeal";
        public static readonly string PersonalChest = "PersonalChest";
        public static readonly string PersonalChest_10 = "PersonalChest_10";
		public static readonly string DailyOffer = "DailyOffer";
        public static readonly string CardPack = "CardPack";
        public static readonly string CardPack_10 = "CardPack_10";
        public static readonly string SpecialOps = "SpecialOps";
        public static readonly string Trial = "Challenge";
        public static readonly string Arena = "Arena";
        public static readonly string RChallenge = "RChallenge";
        public static readonly string PremiumCardDeal = "PremiumCardDeal";
        public static readonly string NewSpecialOffer = "NewSpecialOffer";
        public static readonly string Package = "Package";
        public static readonly string CardByGold = "CardByGold";
        public static readonly string DevOnly = "DevOnly";
	}
}
