/*
 * Defines the closed set of product kinds as ProductType instances. The private constructor limits
 * them to the thirteen fields below, and the attribute routes JSON through
 * CustomClassFieldConverter.
 */
using Newtonsoft.Json;

namespace EvtaRel
{
	[JsonConverter(typeof(CustomClassFieldConverter<ProductType, string>))]
	public class ProductType : EnumImpl<ProductType>
	{
		/// <summary>
		/// Each raw string equals its field name, and unlike MoneyType no TypeConverter is
		/// attached.
		/// </summary>
		public static readonly ProductType None = new ProductType("None");
		public static readonly ProductType Card = new ProductType("Card");
		public static readonly ProductType Deck = new ProductType("Deck");
		public static readonly ProductType Leader = new ProductType("Leader");
		public static readonly ProductType Title = new ProductType("Title");
		public static readonly ProductType RandomBox = new ProductType("RandomBox");
		public static readonly ProductType Money = new ProductType("Money");
		public static readonly ProductType Package = new ProductType("Package");
		public static readonly ProductType Exp = new ProductType("Exp");
		public static readonly ProductType CardPack = new ProductType("CardPack");
		public static readonly ProductType Subscription = new ProductType("Subscription");
		public static readonly ProductType Cash = new ProductType("Cash");
        /// <summary>
        /// Shares its text with ShopType.PersonalChest, though the two are different types.
        /// </summary>
        public static readonly ProductType PersonalChest = new ProductType("PersonalChest");
        
        private ProductType(string name) : base(name) { }
	}
}
