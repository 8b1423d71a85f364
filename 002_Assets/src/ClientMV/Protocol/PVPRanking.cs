using System;
using EvtaRel;
using DrasaBex;

namespace ClientMV.Protocol
{
    //---------------------------------
    // Competitive Arena (경쟁전)

    public class CompetitiveArenaData
    {
        /// <summary>
        /// LabArenaData and BlitzArenaData below have the same fields in the same constructor
        /// order. A field added to one therefore also has to be added to the other two to keep them
        /// in step.
        /// </summary>
        public string Name;                 //개체 이름
        public string Category;             //개체의 종류 이름
        public int Index;                   //해당 그룹 중 번호
        /// <summary>
        /// RangeMin and RangeMax bound a tier. The constructor stores them as given and does not
        /// check that RangeMin &lt;= RangeMax.
        /// </summary>
        public int RangeMin;                //계급 최소치
        public int RangeMax;                //계급 최대치
        /// <summary>
        /// Win, lose and season reset scores are plain ints stored as given, with no sign or range
        /// check.
        /// </summary>
        public int WinBasicScore;           //승리할 경우의 점수
        public int LoseBasicScore;          //패배할 경우의 점수
        public int SeasonResetScore;        //시즌 끝났을 경우의 점수
        /// <summary>
        /// Reward fields hold reward names as strings, not reward data.
        /// </summary>
        public string PromoteRewardName;    //승급 보상
        public string SeasonRewardName;     //시즌 종료 보상
        public string DailyRewardName;      //일일 보상

        //Constructor
        public CompetitiveArenaData(string Name, string Category, int Index
            , int RangeMin, int RangeMax
            , int WinBasicScore, int LoseBasicScore, int SeasonResetScore
            , string PromoteRewardName, string SeasonRewardName, string DailyRewardName)
        {
            this.Name = Name;
            this.Category = Category;
            this.Index = Index;
            this.RangeMin = RangeMin;
            this.RangeMax = RangeMax;
            this.WinBasicScore = WinBasicScore;
            this.LoseBasicScore = LoseBasicScore;
            this.SeasonResetScore = SeasonResetScore;
            this.PromoteRewardName = PromoteRewardName;
            this.SeasonRewardName = SeasonRewardName;
            this.DailyRewardName = DailyRewardName;
        }
    }

    //---------------------------------
    // Lab Arena (실험전)

    public class LabArenaData
    {
        /// <summary>
        /// Same layout and constructor order as CompetitiveArenaData. RangeMin and RangeMax are
        /// stored without an order check.
        /// </summary>
        public string Name;                 //개체 이름
        public string Category;             //개체의 종류 이름
        public int Index;                   //해당 그룹 중 번호
        public int RangeMin;                //계급 최소치
        public int RangeMax;                //계급 최대치
        public int WinBasicScore;           //승리할 경우의 점수
        public int LoseBasicScore;          //패배할 경우의 점수
        public int SeasonResetScore;        //시즌 끝났을 경우의 점수
        /// <summary>
        /// Reward fields are name keys as strings.
        /// </summary>
        public string PromoteRewardName;    //승급 보상
        public string SeasonRewardName;     //시즌 종료 보상
        public string DailyRewardName;      //일일 보상

        //Constructor
        public LabArenaData(string Name, string Category, int Index
            , int RangeMin, int RangeMax
            , int WinBasicScore, int LoseBasicScore, int SeasonResetScore
            , string PromoteRewardName, string SeasonRewardName, string DailyRewardName)
        {
            this.Name = Name;
            this.Category = Category;
            this.Index = Index;
            this.RangeMin = RangeMin;
            this.RangeMax = RangeMax;
            this.WinBasicScore = WinBasicScore;
            this.LoseBasicScore = LoseBasicScore;
            this.SeasonResetScore = SeasonResetScore;
            this.PromoteRewardName = PromoteRewardName;
            this.SeasonRewardName = SeasonRewardName;
            this.DailyRewardName = DailyRewardName;
        }
    }

    //---------------------------------
    // Blitz Arena (블리츠전)

    public class BlitzArenaData
    {
        /// <summary>
        /// Same layout and constructor order as CompetitiveArenaData. RangeMin and RangeMax are
        /// stored without an order check.
        /// </summary>
        public string Name;                 //개체 이름
        public string Category;             //개체의 종류 이름
        public int Index;                   //해당 그룹 중 번호
        public int RangeMin;                //계급 최소치
        public int RangeMax;                //계급 최대치
        public int WinBasicScore;           //승리할 경우의 점수
        public int LoseBasicScore;          //패배할 경우의 점수
        public int SeasonResetScore;        //시즌 끝났을 경우의 점수
        /// <summary>
        /// Reward fields are name keys as strings.
        /// </summary>
        public string PromoteRewardName;    //승급 보상
        public string SeasonRewardName;     //시즌 종료 보상
        public string DailyRewardName;      //일일 보상

        //Constructor
        public BlitzArenaData(string Name, string Category, int Index
            , int RangeMin, int RangeMax
            , int WinBasicScore, int LoseBasicScore, int SeasonResetScore
            , string PromoteRewardName, string SeasonRewardName, string DailyRewardName)
        {
            this.Name = Name;
            this.Category = Category;
            this.Index = Index;
            this.RangeMin = RangeMin;
            this.RangeMax = RangeMax;
            this.WinBasicScore = WinBasicScore;
            this.LoseBasicScore = LoseBasicScore;
            this.SeasonResetScore = SeasonResetScore;
            this.PromoteRewardName = PromoteRewardName;
            this.SeasonRewardName = SeasonRewardName;
            this.DailyRewardName = DailyRewardName;
        }
    }
}
