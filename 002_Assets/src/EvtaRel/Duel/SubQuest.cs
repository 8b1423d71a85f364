using System.Collections.Generic;
using EvtaRel.Duel.Objective;
using Newtonsoft.Json;

namespace EvtaRel.Duel
{
    /// <summary>
    /// 서브 퀘스트가 가지고 있는 상세 데이터를 다루는 클래스
    /// </summary>
    public class SubQuest
    {
        /// <summary>
        /// 서브 퀘스트의 최대 개수를 정의한다.
        /// </summary>
        public static readonly int MAX_SUBQUEST = 3;


        /// <summary>
        /// Json 변수 할당 없이 초기화 하는 생성자
        /// </summary>
        public SubQuest()
        {
            // Holds one cleared flag per sub quest slot, indexed 0 to MAX_SUBQUEST - 1. The
            // objective list starts empty.
            IsCleared = new bool[MAX_SUBQUEST];
            ObjectiveToSubQuest = new List<IObjective>();
        }

        /// <summary>
        /// The arrays are taken as given. A saved IsCleared of another length is not resized to
        /// MAX_SUBQUEST.
        /// </summary>
        [JsonConstructor]
        public SubQuest(List<IObjective> objectiveToSubQuest, bool[] isCleared, bool isActivate)
        {
            ObjectiveToSubQuest = objectiveToSubQuest;
            IsCleared = isCleared;
            IsActivate = isActivate;
        }

        /// <summary>
        /// 서브 퀘스트 개별 조건을 가진 객체
        /// </summary>
        public List<IObjective> ObjectiveToSubQuest { get; set; }

        /// <summary>
        /// 해당 번호에 해당하는 서브퀘스트 조건 성공 여부
        /// </summary>
        public bool[] IsCleared { get; set; }

        /// <summary>
        /// 서브 퀘스트의 가동 여부
        /// </summary>
        public bool IsActivate { get; set; }

        public void SetActivate(bool isActivate)
        {
            this.IsActivate = isActivate;
        }
    }
}
