using System.Collections.Generic;
using EvtaRel;
using EvtaRel.Duel;
using EvtaRel.Duel.Action;
using EvtaRel.Duel.Objective;
using EvtaRel.Duel.Scenario;
using EvtaRel.Duel.Scenario.Condition;
using static ClientMV.Data.DB;

namespace ClientMV.StageFactory
{
    public class MissionInstructionData
    {
        public List<KeyValuePair<int, WavePlanList>> WavePlanList = new List<KeyValuePair<int, WavePlanList>>();
        public Wave.Number WaveNumber { get; set; }
        public List<WaveDeckData> WaveDeck = new List<WaveDeckData>();
    }

    public class InstructionFactoryBase
    {
        // 미션의 경우 1미션 1웨이브기 때문에 상관없지만 만약 Base Instruction Factory가 웨이브 단위, Instruction 단위 등으로 나뉠경우 SetBase에서 인자를 바꾸면됨
        public Instruction WaveInstruction { get; set; }

        public MissionInstructionData Data { get; set; }
        public PlayerNo EndSide { get; set; }
        public Phase EndPhase { get; set; }

        public List<IObjective> ObjectiveToWin { get; set; }

        public List<IObjective> ObjectiveToLose { get; set; }

        public string WaveMessage { get; set; }

        private string waveMessageFormat = "Text/DuelScene/InstructionFactoryBase/WaveMessageFormat";

        public void SetCondition(int stageNum)
        {
            var messageFormat = LocalizationDataRepository.TranslateText(waveMessageFormat);
            WaveMessage = string.Format(messageFormat, stageNum);
        }

        public void SetBase(Instruction instruction, MissionInstructionData data)
        {
            WaveInstruction = instruction;
            Data = data;
        }

        public virtual void SetObjective(PlayerNo player, PlayerNo enemy)
        {
        }

        public virtual void SetStagePlan(PlayerNo player, PlayerNo enemy)
        {
        }
    }
}
