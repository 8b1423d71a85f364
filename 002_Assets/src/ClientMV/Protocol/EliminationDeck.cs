/*
 * Holds one elimination deck entry: its internal name and display name, leader, card list, score
 * and level, all set once through the constructor with no validation.
 */
using EvtaRel;
using System.Collections.Generic;

namespace ClientMV.Protocol
{
    public class EliminationDeckData
    {
        public string Name;                                     //개체 이름
        public string DisplayName;                              //표시용 이름
        public LeaderName LeaderName;                           //리더 이름
        public List<CardName> CardNames;   //등록 카드 리스트
        public int Score;                                       //평가 점수
        public int Level;                                       //평가 레벨

        //Constructor
        public EliminationDeckData(string Name, string DisplayName, LeaderName LeaderName
            , List<CardName> CardNames, int Score, int Level)
        {
            this.Name = Name;
            this.DisplayName = DisplayName;
            this.LeaderName = LeaderName;
            // Keeps the caller's list reference rather than a copy, so later changes to that list
            // show up in this deck.
            this.CardNames = CardNames;
            this.Score = Score;
            this.Level = Level;
        }
    }
}
