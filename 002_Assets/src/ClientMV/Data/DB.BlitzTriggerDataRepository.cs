/*
 * Holds the DB's BlitzTriggerDataRepository, which only CreateBlitzTriggerDataRepository assigns,
 * as a new instance.
 */
namespace ClientMV.Data
{
	public static partial class DB
	{
		public static BlitzTriggerDataRepository BlitzTriggerDataRepository { get; private set; }

		static partial void CreateBlitzTriggerDataRepository()
		{
			BlitzTriggerDataRepository = new BlitzTriggerDataRepository();
		}
	}
}
