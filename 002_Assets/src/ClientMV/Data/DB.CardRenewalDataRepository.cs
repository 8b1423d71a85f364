/*
 * Holds the DB's CardRenewalDataRepository, which only CreateCardRenewalDataRepository assigns, as
 * a new instance.
 */
namespace ClientMV.Data
{
	public static partial class DB
	{
		public static CardRenewalDataRepository CardRenewalDataRepository { get; private set; }

		static partial void CreateCardRenewalDataRepository()
		{
			CardRenewalDataRepository = new CardRenewalDataRepository();
		}
	}
}
