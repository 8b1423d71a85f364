/*
 * Data holder and base class for building one wave's scenario instruction. A caller stores the
 * target Instruction and MissionInstructionData with SetBase, can fill WaveMessage with
 * SetCondition, and then lets a subclass's SetStagePlan add actions; the base SetObjective and
 * SetStagePlan do nothing. The remaining members read the stored Data, so they need SetBase first.
 * They translate the objective texts, report the wave-end side and phase, and add a recruit action
 * for each preset character.
 */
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
        public ObjectiveData Objective { get; set; }
        public List<MissionCharacterData> CharactorData { get; set; }
        public string MidBossName { get; set; }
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
            // The translated format receives stageNum as its {0} argument; for example, stageNum 4
            // fills that placeholder with 4.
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

        public bool IsFirstWave
        {
            get { return Data.WaveNumber == Wave.Number.First; }
        }

        public string TranslateMissionSuccessText()
        {
            return LocalizationDataRepository.TranslateText(Data.Objective.MissionSuccessText);
        }

        public string TranslateMissionFailedText()
        {
            return LocalizationDataRepository.TranslateText(Data.Objective.MissionFailText);
        }

        /// <summary>
        /// 미션 안내 문구. isMainText 이면 MissionMainText, 아니면 MissionSubText 를 번역해 args 로 채웁니다.
        /// </summary>
        public string MissionMessage(bool isMainText, params object[] args)
        {
            string key = isMainText ? Data.Objective.MissionMainText : Data.Objective.MissionSubText;
            string text = LocalizationDataRepository.TranslateText(key);
            // With no args, the translated text is returned as is, so any braces in it are not
            // parsed by string.Format.
            return args.Length == 0 ? text : string.Format(text, args);
        }

        /// <summary>
        /// Hands EndSide and EndPhase back through out parameters; a subclass sets them in its
        /// constructor or SetStagePlan, as CampaignMission does.
        /// </summary>
        public void SetEndTiming(out PlayerNo endSide, out Phase endPhase)
        {
            endSide = EndSide;
            endPhase = EndPhase;
        }

        /// <summary>
        /// 스테이지 시작 때 이미 전장에 나와 있는 캐릭터(CharactorData)를 소환합니다.
        /// </summary>
        public void RecruitCharacter()
        {
            // A null character list adds no actions, and an empty one also adds none.
            if (Data.CharactorData == null)
                return;

            foreach (var character in Data.CharactorData)
            {
                // Adds one recruit action per preset character to WaveInstruction, in list order.
                WaveInstruction.AddAction(new DuelActionRecruitCharacterScript(character.playerNo, character.Slot, character.Name, true));
            }
        }
    }
}
