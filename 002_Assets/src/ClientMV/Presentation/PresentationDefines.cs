/*
 * Declares message and query payload types for the presentation layer, built by inheritance so
 * handlers can match on a shared base. Player messages carry a player number and are extended by
 * slot messages (index plus slot kind) and multi-slot messages (a list of indices). Trigger
 * messages carry the trigger type, the source ID and last positions, and are specialized by target
 * shape: one leader, one card, several cards with synergy names, all leaders, or a mix of cards
 * and players. Card messages carry a card ID and whether a trigger caused them.
 */
using Melvezo;
using EvtaRel;
using System.Collections.Generic;
using EvtaRel.Data;

namespace ClientMV.Presentation
{
	#region Base
	public class PresentationMessageBase : MessageBase
	{
	}

	public class PresentationQueryBase : QueryBase
	{
	}
	#endregion

	//TimeScale 관련
	public class PresentationChangeTimeScaleMessage : PresentationMessageBase
	{
		public float TimeScale;
	}

	public class PresentationTimeJumpMessage: PresentationMessageBase
	{
		public float JumpSeconds;
	}

    //TargetInfo 관련
    public class PlayerMessageBase : PresentationMessageBase
    {
        public PlayerNo Player;
    }

    public class SlotMessageBase : PlayerMessageBase
    {
        public int SlotIndex;
        public SlotEnum SlotEnum;
    }

    public class TriggerMessageBase : PresentationMessageBase
    {
        public TriggerType TriggerType;
        public int TriggeredById;
        public Dictionary<int, SlotEnum> LastPosition; //발동 쿼리용 위치
    }

    /// <summary>
    /// Adds the single player whose leader is targeted.
    /// </summary>
    public class LeaderTargetTriggerMessageBase : TriggerMessageBase
    {
        public PlayerNo TargetPlayerNo;
    }

    public class SingleTargetTriggerMessageBase : TriggerMessageBase
    {
        public int TargetCardID;
    }

    public class MultiTargetTriggerMessageBase : TriggerMessageBase
    {
        public List<int> TargetCardIDList;
        public List<string> TriggerSynergyList;
    }

    /// <summary>
    /// Adds no fields; the type alone marks that every leader is the target.
    /// </summary>
    public class AllLeaderTargetTriggerMessageBase : TriggerMessageBase { }
    public class ComplexTargetTriggerMessageBase : TriggerMessageBase //기본적으로 멀티타겟, 적 리더 타겟 가능
    {
        public List<int> TargetCardIDList;
        public List<PlayerNo> TargetPlayerNoList;
    }

    public class CardIdMessageBase : PresentationMessageBase
    {
        public int CardID;
        public bool IsByTrigger;
    }

    public class MultipleSlotMessageBase : PlayerMessageBase
	{
		public List<int> SlotIndices;
	}

	public class PlayerQueryBase : PresentationQueryBase
	{
		public PlayerNo Player;
	}
}
