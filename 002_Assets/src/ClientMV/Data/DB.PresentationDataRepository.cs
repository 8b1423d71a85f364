/*
 * Holds the PresentationDataRepository instance that PostAssetBundleInit creates; it is null
 * before that call runs.
 */
namespace ClientMV.Data
{
	public static partial class DB
	{
		public static PresentationDataRepository PresentationDataRepository { get; private set; }

		static partial void CreatePresentationDataRepository()
		{
			PresentationDataRepository = new PresentationDataRepository();
		}
	}
}
