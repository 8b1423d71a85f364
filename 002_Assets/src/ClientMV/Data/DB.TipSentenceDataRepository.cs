/*
 * Holds the TipSentenceDataRepository instance that PostAssetBundleInit creates; it is null before
 * that call runs.
 */
namespace ClientMV.Data
{
	public static partial class DB
	{
		public static TipSentenceDataRepository TipSentenceDataRepository { get; private set; }

		static partial void CreateTipSentenceDataRepository()
		{
			TipSentenceDataRepository = new TipSentenceDataRepository();
		}
	}
}
