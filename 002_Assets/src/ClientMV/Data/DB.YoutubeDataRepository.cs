/*
 * Declares and implements the creator that PostAssetBundleInit calls to fill
 * YoutubeDataRepository, which stays null before that.
 */
namespace ClientMV.Data
{
	public static partial class DB
	{
		public static YoutubeDataRepository YoutubeDataRepository { get; private set; }

		static partial void CreateYoutubeDataRepository();

		static partial void CreateYoutubeDataRepository()
		{
			YoutubeDataRepository = new YoutubeDataRepository();
		}
	}
}
