/*
 * Holds the DB's BlitzPVPTierDataRepository, which only CreateBlitzPVPTierDataRepository assigns,
 * as a new instance.
 */
namespace ClientMV.Data
{
	public static partial class DB
	{
		public static BlitzPVPTierDataRepository BlitzPVPTierDataRepository { get; private set; }

		static partial void CreateBlitzPVPTierDataRepository()
		{
			BlitzPVPTierDataRepository = new BlitzPVPTierDataRepository();
		}
	}
}
