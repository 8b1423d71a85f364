using Melvezo;
using UnityEngine;
using ClientMV.Data;

namespace ClientMV {
    /// <summary>
    /// Groups the special mission messages and the query as nested types; the outer class holds no
    /// state.
    /// </summary>
    public class SpecialMissionMessage
    {
        /// <summary>
        /// 의상던전 시작 명령
        /// </summary>
        public class RequestSpecialMissionStart : MessageBase
        {                     
            public int StageID { get; set; }
        }

        /// <summary>
        /// 의상던전 선택 시 해당 의상던전을 플레이할 수 있는 상황인지 판단해서 모달창을 띄우기 위한 메시지
        /// </summary>
        public class ShowSpecialMissionPopUp : MessageBase
        {                     
            public int StageID { get; set; }
        }

        /// <summary>
        /// 의상던전 선행조건 스테이지를 클리어했을 때, 비클리어 스테이지에 prerequisite Icon을 보여주는 메시지
        /// </summary>
        public class ShowSpecialMissionAddIcon : MessageBase
        {
            public int StageID { get; set; }
            public bool IsOpenPopup { get; set; }
        }
        
        /// <summary>
        /// Page(Chapter)를 바꾸는 메시지
        /// </summary>
        public class ChangePage : MessageBase
        {
            /// <summary>
            /// Identified by stage number, not by StageID as the mission messages are.
            /// </summary>
            public int StageNumber;
            public bool IsImmediate;
        }

        /// <summary>
        /// Query for a stage's scene object; FoundGameObject, marked QueryReply, carries the answer
        /// back.
        /// </summary>
        public class FindStageObjectQuery : QueryBase
        {
            public int StageNumber;
            [QueryReply]
            public GameObject FoundGameObject;
        }

        /// <summary>
        /// 난이도를 바꾸는 메시지
        /// </summary>
        public class ChangeDifficulty : MessageBase
        {
            public StageDifficulty Difficulty;
        }        
    }

}
