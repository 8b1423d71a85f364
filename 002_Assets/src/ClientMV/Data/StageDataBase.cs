using EvtaRel.Duel.AI;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.Collections.Generic;

namespace ClientMV.Data
{
    /// <summary>
    /// Fields shared by every stage row. StageDataConverter fills OpponentDeck and RecruitOptions
    /// from the numbered OpponentCard columns after the other properties are read.
    /// </summary>
    public abstract class StageDataBase
    {
        // card name in opponent deck and its option matching each other by key.
        public Dictionary<string, AIRecruitOption> RecruitOptions = new Dictionary<string, AIRecruitOption>();

        #region property

        // 스테이지 번호
        public int ID { get; set; }

        // 초기화면 표시되는 스테이지 숫자
        public int Number { get; set; }

        // 스테이지 타이틀
        public string Title { get; set; }
        public string TitleKey { get; set; }

        // 스테이지 설명
        public string Comment { get; set; }
        public string CommentKey { get; set; }

        // 적군 리더 스킬 사용가능 여부
        public bool OpponentLeaderSkillUsable { get; set; }

        // 내 리더
        public string MyLeader { get; set; }

        // 적군 리더
        public string OpponentLeader { get; set; }

        // 전장배경이미지
        public string BattlefieldImage { get; set; }

        // 선공 유무
        public bool MeFirst { get; set; }

        // 게임 시작 시 각 유저가 들 수 있는 카드 개수
        public int MyInitialResource { get; set; }
        public int OpponentInitialResource { get; set; }

        // 게임 시작 시 필드에 놓여있는 카드 개수
        public int InitialFieldResource { get; set; }

        // 리더 스킬 가치
        public string LeaderSkillValue1 { get; set; }
        public string LeaderSkillValue2 { get; set; }
        public string LeaderSkillValue3 { get; set; }

        // 각 유저의 라이프
        public int MyLife { get; set; }
        public int OpponentLife { get; set; }

        // 한번 승리 했을 경우 지급 할 보상
        public string FirstWinReward { get; set; }

        // 승리 시 지급 할 보상
        public string RepeatWinReward { get; set; }

        // 스테이지 시작 시 나오는 대사
        public string StartStageMySpeech { get; set; }
        public string StartStageMySpeechKey { get; set; }

        public string StartStageOpponentSpeech { get; set; }
        public string StartStageOpponentSpeechKey { get; set; }

        // 승리 시 나오는 대사
        public string WinSpeech { get; set; }
        public string WinSpeechKey { get; set; }

        // 패배 시 나오는 대사
        public string LoseSpeech { get; set; }
        public string LoseSpeechKey { get; set; }

        // 스테이지 플레이리스트 이름
        public string PlaylistName { get; set; }

        // 내 덱
        public string MyDeck { get; set; }

        // 적군 덱
        public EvtaRel.DeckInfo OpponentDeck { get; set; }

        // AI Mode
        [JsonProperty]
        [JsonConverter(typeof(StringEnumConverter))]
        public AIMode? AIMode { get; private set; }

        // 클리어 여부
        public StageClearData ClearData { get; set; }
        #endregion

        /// <summary>
        /// Builds the opponent leader skill parameters. Values pass through unchanged, so an unset
        /// value becomes a null entry.
        /// </summary>
        public Dictionary<string, string> GetOpponentLeaderSkillParam()
        {
            // A new dictionary is built on each call, so a caller may change it without affecting
            // this stage.
            var paramDic = new Dictionary<string, string>();
            paramDic.Add("LeaderValue1", LeaderSkillValue1);
            paramDic.Add("LeaderValue2", LeaderSkillValue2);
            paramDic.Add("LeaderValue3", LeaderSkillValue3);
            return paramDic;
        }
    }
}
