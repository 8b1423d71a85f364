/*
 * Runtime lookups that trigger shot methods need: hand release points, the center slot of a line,
 * whether a card is in either hand, and event card info. If GameSystem is initialized it registers
 * itself there when created, and Clear undoes that registration only if it happened.
 */
using EvtaRel;
using EvtaRel.Data;
using EvtaRel.Duel;
using EvtaRel.Duel.Execution;
using Melvezo;
using IxmeZa;
using UnityEngine;

namespace ClientMV.DuelScene
{
	public class TriggerShotHelper
	{
		[Injection] private BattlefieldModule battlefieldModule;
		[Injection] private MyPlayerHandModule myPlayerHandModule;
		[Injection] private OpponentPlayerHandModule opponentPlayerHandModule;
		private bool isRegistered;

		public TriggerShotHelper()
		{
			if (GameSystem.IsInitialized) {
				GameSystem.RegisterObject(this);
				isRegistered = true;
			}
		}

		public void Clear()
		{
			if (isRegistered) {
				GameSystem.UnregisterObject(this);
				isRegistered = false;
			}
		}

		public Vector2 GetCardReleasedPoint(int cardId)
		{
			return myPlayerHandModule.GetReleasedPoint(cardId);
		}

		public Slot GetCenterSlotOfLine(Slot slot)
		{
			int line = slot.SlotEnum.GetLine();
			var slotEnumList = EvtaRel.Duel.Battlefield.GetLineSlotEnumList(line);
			// Column/2 is rounded up, and then 1 is taken off to get a zero-based index. A Column
			// of 5 gives ceil(2.5) - 1 = 2, the middle slot. A Column of 4 gives index 1, the left
			// of the two middle slots.
			int centerIndex = Mathf.CeilToInt(EvtaRel.Duel.Battlefield.Column/2f) - 1;
			var centerSlot = battlefieldModule.GetSlot(slotEnumList[centerIndex]);
			return centerSlot;
		}

		public bool HasCardInHands(int cardID)
		{
			// Checks the local player's hand first and then the opponent's. A card found in either
			// hand counts.
			GameObject drawTargetMCardObject = myPlayerHandModule.GetCardObject(cardID);
			if (drawTargetMCardObject != null) {
				return true;
			}
			GameObject drawTargetYCardObject = opponentPlayerHandModule.GetCardObject(cardID);
			return drawTargetYCardObject != null;
		}

		public int FindTriggerEventCardOriginalCardId(TriggerExecution exec)
		{
			UsedTriggerEventCardInfo einfo = FindTriggerEventCardInfo(exec);
			// -1 means the execution carries no SendTriggerEventCardInfo.
			return einfo == null ? -1 : einfo.OriginalCardId;
		}

		public int FindTriggerEventCardOrder(TriggerExecution exec)
		{
			UsedTriggerEventCardInfo einfo = FindTriggerEventCardInfo(exec);
			return einfo == null ? -1 : einfo.Order;
		}

		private UsedTriggerEventCardInfo FindTriggerEventCardInfo(TriggerExecution exec)
		{
			SendTriggerEventCardInfo einfo = exec.Executions.Find<SendTriggerEventCardInfo>();
			if (einfo == null) {
				// The missing info is logged, and null is returned instead of throwing.
				Debug.LogError("InnerExecutions가 SendTriggerEventCardInfo를 가지지 않습니다.");
			}
			return einfo == null ? null : einfo.eventCardInfo;
		}
	}
}
