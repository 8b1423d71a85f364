/*
 * Holds the PVPMainRuleLaboratoryDataRepository instance that PostAssetBundleInit creates. It
 * stays null until that call, and only the creator assigns it.
 */
namespace ClientMV.Data
{
	public static partial class DB
	{
		public static PVPMainRuleLaboratoryDataRepository PVPMainRuleLaboratoryDataRepository { get; private set; }

		static partial void CreatePVPMainRuleLaboratoryDataRepository()
		{
			PVPMainRuleLaboratoryDataRepository = new PVPMainRuleLaboratoryDataRepository();
		}
	}
}
