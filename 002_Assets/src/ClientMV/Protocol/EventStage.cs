using System;
using System.Collections.Generic;
using EvtaRel;
using DrasaBex;

namespace ClientMV.Protocol
{
    /// <summary>
    /// Flat stage group row. The seven nullable day flags become one DayOfWeeks value in
    /// EventStageGroupData, and the single Stages string becomes the EventStageIds list.
    /// </summary>
    public class EventStageGroupRawData
    {
        public string Id;                   //개체 아이디
        public bool? Active;                //활성화 여부
        public bool? Testing;               //테스팅 여부
        public int? MinLevel;               //레벨 최소 표시 조건
        public int? MaxLevel;               //레벨 최대 표시 조건 (0은 비활성)
        public int DisplayOrder;            //노출 순서

        //csv상 UCT로 작성
        public DateTime? StartTime;         //그룹 시작 시간
        public DateTime? EndTime;           //그룹 종료 시간 (nullable 허용)

        public string StartCondition;       //그룹 시작 컨디션
        public string EndCondition;         //그룹 종료 컨디션

        public bool? Sunday;                //일요일 사용여부
        public bool? Monday;                //월요일 사용여부
        public bool? Tuesday;               //화요일 사용여부
        public bool? Wednesday;             //수요일 사용여부
        public bool? Thursday;              //목요일 사용여부
        public bool? Friday;                //금요일 사용여부
        public bool? Saturday;              //토요일 사용여부

        /// <summary>
        /// Stages is a single unparsed string here. Each id it yields should match an
        /// EventStageData.Id.
        /// </summary>
        public string Stages;               //이벤트 스테이지 List 형태의 String - 이벤트 스테이지와 연동 되야함
        public bool? NonSequential;         //순차 사용 여부

        //Constructor
        public EventStageGroupRawData(string Id, bool? Active, bool? Testing, int? MinLevel, int? MaxLevel, int DisplayOrder
            , DateTime? StartTime, DateTime? EndTime, string StartCondition, string EndCondition
            , bool? Sunday, bool? Monday, bool? Tuesday, bool? Wednesday, bool? Thursday, bool? Friday, bool? Saturday
            , string Stages, bool? NonSequential)
        {
            this.Id = Id;
            this.Active = Active;           //활성화 여부
            this.Testing = Testing;         //테스팅 여부
            this.MinLevel = MinLevel;       //레벨 최소 표시 조건
            this.MaxLevel = MaxLevel;       //레벨 최대 표시 조건 (0은 비활성)
            this.DisplayOrder = DisplayOrder;

            this.StartTime = StartTime;         //그룹 시작 시간
            this.EndTime = EndTime;             //그룹 종료 시간 (nullable 허용)
            this.StartCondition = StartCondition;   //그룹 시작 컨디션
            this.EndCondition = EndCondition;       //그룹 종료 컨디션

            this.Sunday = Sunday;                   //요일 정보
            this.Monday = Monday;
            this.Tuesday = Tuesday;
            this.Wednesday = Wednesday;
            this.Thursday = Thursday;
            this.Friday = Friday;
            this.Saturday = Saturday;

            this.Stages = Stages;               //이벤트 스테이지 List 형태의 String - 이벤트 스테이지와 연동 되야함
            this.NonSequential = NonSequential;
        }
    }

    /// <summary>
    /// Grouped stage group. Active, Testing, MinLevel and MaxLevel are no longer nullable,
    /// StartTime is required, and EndTime may still be null.
    /// </summary>
    public class EventStageGroupData
    {
        public string Id;                           //개체 아이디
        public bool Active;                         //활성화 여부
        public bool Testing;                        //테스팅 여부
        public int MinLevel;                        //레벨 최소 표시 조건
        public int MaxLevel;                        //레벨 최대 표시 조건 (0은 비활성)
        public int DisplayOrder;                    //노출 순서

        public Timestamp StartTime;                 //그룹 시작 시간
        public Timestamp? EndTime;                  //그룹 종료 시간 (nullable 허용)
        public string StartCondition;               //그룹 시작 컨디션
        public string EndCondition;                 //그룹 종료 컨디션

        /// <summary>
        /// This single value replaces the seven separate day flags of the raw row.
        /// </summary>
        public DayOfWeeks AvailableDayOfWeeks;      //사용 가능 요일
        /// <summary>
        /// This list is stored by reference. Its entries should match EventStageData.Id values.
        /// </summary>
        public List<string> EventStageIds;               //이벤트 스테이지 List 형태의 String - 이벤트 스테이지와 연동 되야함
        public bool NonSequential;                  //순차 사용 여부

        //Constructor
        public EventStageGroupData(string Id, bool Active, bool Testing, int MinLevel, int MaxLevel, int DisplayOrder
            , Timestamp StartTime, Timestamp? EndTime, string StartCondition, string EndCondition
            , DayOfWeeks AvailableDayOfWeeks
            , List<string> EventStageIds, bool NonSequential)
        {
            this.Id = Id;
            this.Active = Active;           //활성화 여부
            this.Testing = Testing;         //테스팅 여부
            this.MinLevel = MinLevel;       //레벨 최소 표시 조건
            this.MaxLevel = MaxLevel;       //레벨 최대 표시 조건 (0은 비활성)
            this.DisplayOrder = DisplayOrder;

            this.StartTime = StartTime;         //그룹 시작 시간
            this.EndTime = EndTime;             //그룹 종료 시간 (nullable 허용)
            this.StartCondition = StartCondition;   //그룹 시작 컨디션
            this.EndCondition = EndCondition;       //그룹 종료 컨디션

            this.AvailableDayOfWeeks = AvailableDayOfWeeks;

            this.EventStageIds = EventStageIds;
            this.NonSequential = NonSequential;
        }
    }

    //---------------------------------
    // Event Stage (통상 스테이지와 유사하나 서버 보상 시스템을 사용하지 않는다)

    public class EventStageData
    {
        /// <summary>
        /// The three reward fields hold reward id keys as strings, not reward data. MaxClearCount
        /// is stored without a range check.
        /// </summary>
        public string Id;               //개체 아이디
        public int MaxClearCount;       //최대 클리어 횟수
        public string FirstWinReward;   //최초 승리 보상 아이디 키
        public string RepeatWinReward;  //반복 승리 보상 아이디 키
        public string LoseReward;       //패배 시 보상 아이디 키
        public MoneyType EntranceTicket;    //진입 티켓 재화의 아이디
        /// <summary>
        /// OpponentCards is kept by reference, not copied.
        /// </summary>
        public List<CardName> OpponentCards;     //상대 카드들의 리스트

        //Constructor
        public EventStageData(string Id, int MaxClearCount, string FirstWinReward, string RepeatWinReward
            , string LoseReward, MoneyType EntranceTicket
            , List<CardName> OpponentCards)
        {
            this.Id = Id;
            this.MaxClearCount = MaxClearCount;
            this.FirstWinReward = FirstWinReward;
            this.RepeatWinReward = RepeatWinReward;
            this.LoseReward = LoseReward;
            this.EntranceTicket = EntranceTicket;
            this.OpponentCards = OpponentCards;
        }
    }
}
