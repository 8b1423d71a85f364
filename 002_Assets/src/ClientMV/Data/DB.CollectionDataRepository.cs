/*
 * Holds the DB's CollectionDataRepository, which only CreateCollectionDataRepository assigns, as a
 * new instance.
 */
namespace ClientMV.Data
{
	public static partial class DB
	{
		public static CollectionDataRepository CollectionDataRepository { get; private set; }

		static partial void CreateCollectionDataRepository()
		{
			CollectionDataRepository = new CollectionDataRepository();
		}
	}
}
