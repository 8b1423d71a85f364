using ClientMV.Localization;

namespace ClientMV.Data
{
	public static partial class DB
	{
		public static LocalizationDataRepository LocalizationDataRepository { get; private set; }

		static partial void CreateLocalizationDataRepository()
		{
			LocalizationDataRepository = new LocalizationDataRepository();
		}
	}
}
