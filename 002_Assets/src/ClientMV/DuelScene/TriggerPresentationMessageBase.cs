using System.Collections.Generic;
using ClientMV.Data;
using ClientMV.Presentation;

namespace ClientMV.DuelScene
{
    /// <summary>
    /// 트리거 연출 메시지 베이스: 발동한 슬롯(From), 대상 슬롯들(Targets), 트리거 연출 데이터(Trigger)
    /// </summary>
    public class TriggerPresentationMessageBase : PresentationMessageBase
    {
        public TriggerPresentationData Trigger;
        public Slot From;
        public List<Slot> Targets;
    }
}
