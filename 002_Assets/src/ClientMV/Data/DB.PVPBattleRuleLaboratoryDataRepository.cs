/*
 * Holds the PVPBattleRuleLaboratoryDataRepository instance that PostAssetBundleInit creates. It
 * stays null until that call, and only the creator below assigns it.
 */
namespace ClientMV.Data
{
	public static partial class DB
	{
		public static PVPBattleRuleLaboratoryDataRepository PVPBattleRuleLaboratoryDataRepository { get; private set; }

		static partial void CreatePVPBattleRuleLaboratoryDataRepository()
		{
			PVPBattleRuleLaboratoryDataRepository = new PVPBattleRuleLaboratoryDataRepository();
		}
	}
}
