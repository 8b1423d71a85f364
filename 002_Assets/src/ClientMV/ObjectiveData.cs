using EvtaRel;

namespace ClientMV
{
    /// <summary>
    /// 퀘스트 목표 하나: 목표 타입, 대상, 조건과 목표 개수 (EventQuestRawData의 ObjectiveType1~4 ...).
    /// </summary>
    public class ObjectiveData
    {
        public readonly ObjectiveType Type;
        public readonly string Target;
        public readonly string Condition;
        public readonly int Count;

        public ObjectiveData(ObjectiveType type, string target, string condition, int count)
        {
            Type = type;
            Target = target;
            Condition = condition;
            Count = count;
        }
    }
}
