/*
 * Points the shared PVP tier repository at the duel tier data path.
 */
namespace ClientMV.Data {
    public class DuelPVPTierDataRepository : PVPTierDataRepository {
        public DuelPVPTierDataRepository() : base(dataPath) { }

        private static readonly string dataPath = "Data/PVPTierData";
    }
}
