/*
 * Loads a stage's scenario from encoded JSON at a path built from the stage ID. A WaveFactory and
 * a WaveDataLoader share one MissionInstructionData, and the loader fills the Scenario that is
 * returned. Returns null when the text is null or empty, or when any exception is thrown, which is
 * logged as warnings.
 */
using EvtaRel;
using EvtaRel.Duel;
using EvtaRel.Duel.Scenario;
using Melvezo;
using IxmeZa;

namespace ClientMV
{
    public class StageScenarioFactory
    {
        public static Scenario JsonParse(int stageID, int stageNumber, PlayerNo playerNo, bool doImportAsset = true)
        {
            try
            {
                var jsonPath = "Data/Scenario/Stage/Scenario_" + stageID;

                var jsonString = BundleResources.LoadEncodedText(jsonPath);
                // A missing file returns null here, before the loader's dummy-mission fallback
                // could apply.
                if (jsonString.IsNullOrEmpty())
                    return null;

                var player = playerNo;
                // The enemy is always the side opposite the given player.
                var enemy = playerNo.GetOppositePlayerNo();

                var scenario = new Scenario();
                var data = new ClientMV.StageFactory.MissionInstructionData();

                var factory = new ClientMV.StageFactory.WaveFactory(scenario, player, enemy, stageNumber, data);
                var loader = new ClientMV.StageFactory.WaveDataLoader(factory, data);
                loader.CreateShotsWithPath(jsonPath);

                return scenario;
            }
            catch(System.Exception e)
            {
                Trace.Warning(e.ToString());
                Trace.Warning("Scenario Json is Null : " + stageID);
                return null;
            }
        }
    }
}
