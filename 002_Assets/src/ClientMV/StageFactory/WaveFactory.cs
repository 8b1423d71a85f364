/*
 * Builds the final wave instruction for a scenario. CreateWave wraps a new Instruction in a
 * CampaignMission configured from the mission data, stage number and both player sides, and adds
 * it to the scenario. WavePlanner then applies every collected plan, so CreateWave must run after
 * the data is filled, as WaveDataLoader's End step does.
 */
using EvtaRel;
using EvtaRel.Duel;
using EvtaRel.Duel.Scenario;
using Melvezo;

namespace ClientMV.StageFactory
{
    public class WaveFactory
    {
        private Scenario scenario;
        private int stageNum;

        private MissionInstructionData data;
        private WavePlanner wavePlanner;
        
        public WaveFactory(Scenario scene_, PlayerNo player_, PlayerNo enemy_, int stageNum_, MissionInstructionData data_)
        {
            scenario = scene_;
            data = data_;

            Player = player_;
            Enemy = enemy_;
            stageNum = stageNum_;

            wavePlanner = new WavePlanner(scenario);
        }

        public PlayerNo Player { get; set; }
        public PlayerNo Enemy { get; set; }
        public void CreateWave()
        {
            var inst = new Instruction();

            var campaignMission = new CampaignMission();
            campaignMission.SetBase(inst, data);
            campaignMission.SetCondition(stageNum);
            campaignMission.SetStagePlan(Player, Enemy);
            scenario.Add(campaignMission.WaveInstruction);

            // Plans are applied after the wave instruction is added, so their main instructions
            // follow it in the scenario.
            wavePlanner.SetWavePlan(data);
        }
    }
}
