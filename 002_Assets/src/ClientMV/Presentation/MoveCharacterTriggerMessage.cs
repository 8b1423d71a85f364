using EvtaRel.Data;

namespace ClientMV.Presentation
{
    /// <summary>
    /// 트리거(능력)로 캐릭터를 옮기는 메시지: 옮긴 쪽(SourceName)과 트리거 종류도 가진다.
    /// </summary>
    public class MoveCharacterTriggerMessage : MoveCharacterMessage
    {
        public string SourceName;
        public TriggerType TriggerType;
    }
}
