/*
 * Declares and implements the creator that PostAssetBundleInit calls to fill
 * RoguelikeDataRepository, which stays null before that.
 */
namespace ClientMV.Data
{
	public static partial class DB
	{
		public static RoguelikeDataRepository RoguelikeDataRepository { get; private set; }

		static partial void CreateRoguelikeDataRepository();

		static partial void CreateRoguelikeDataRepository()
		{
			RoguelikeDataRepository = new RoguelikeDataRepository();
		}
	}
}
