/*
 * Applies collected plans to a scenario: for each (waveTurn, WavePlanList) pair in the mission
 * data, in list order, every plan's SetPlan gets that pair's turn and the mission's wave number.
 */
using EvtaRel.Duel.Scenario;
using static ClientMV.StageFactory.ScenarioPlanData;

namespace ClientMV.StageFactory
{
    class WavePlanner
    {
        Scenario scenario;
        
        public WavePlanner(Scenario scenario_)
        {
            scenario = scenario_;
        }

        public void SetWavePlan(MissionInstructionData wave)
        {
            foreach (var waveScenario in wave.WavePlanList)
            {
                foreach (var plan in waveScenario.Value.PlanData)
                {
                    plan.SetPlan(scenario, waveScenario.Key, wave.WaveNumber);
                }
            }
        }
    }
}
