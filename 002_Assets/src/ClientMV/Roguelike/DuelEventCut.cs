/*
 * A map cell that starts a duel from its stage data; Type stays as passed and decides HasReward.
 */
using ClientMV.Data;
using ClientMV.DuelScene;

namespace ClientMV.Roguelike
{
    public class DuelEventCut : EventCut
    {
        public DuelEventCut(RoguelikeEventType type, RoguelikeStageData stageData)
            : base(type)
        {
            StageData = stageData;
        }


        public RoguelikeStageData StageData { get; private set; }

        // 이겨서 돌아오면 카드 보상(덱 수정)을 줍니다. 특별 보상 전투(DuelAvoidable)의 보상은 아직 없습니다
        public bool HasReward { get { return Type != RoguelikeEventType.DuelAvoidable; } }


        public override void Process(RoguelikeModule roguelikeModule)
        {
            // The duel is built entirely from StageData; the module argument is not read.
            DuelFactory.CreateDuel(StageData);
        }
    }
}
