/*
 * Keeps one-shot callbacks keyed by condition and target, and runs them when a condition is
 * reported removed. Three two-key dictionaries hold character, slot and UI-pair callbacks. The Set
 * methods add entries, and Unset runs an entry and then deletes it. OnHandle receives a
 * RemoveConditionPresentationMessage and routes each target of the execution to the dictionary for
 * its type. UI-pair callbacks fire only through PlayRemoveUiConditionAction.
 */
using EvtaRel.Duel.Execution;
using EvtaRel.Duel;
using EvtaRel;
using System;

namespace ClientMV.DuelScene
{
	public class ConditionPresentationModule : Melvezo.Module
	{
		private readonly Melvezo.Dictionary<int, int, Action> onRemovecharacterCondition
			= new Melvezo.Dictionary<int, int, Action>(null, null);
		private readonly Melvezo.Dictionary<int, SlotEnum, Action> onRemoveSlotCondition
			= new Melvezo.Dictionary<int, SlotEnum, Action>(null, null);
		private readonly Melvezo.Dictionary<int, int, Action> uiCondition
			= new Melvezo.Dictionary<int, int, Action>(null, null);

		public void SetOnRemoveCharacterCondition(int conditionID, int characterID, Action onRemove)
		{
			Set(conditionID, characterID, onRemove, onRemovecharacterCondition);
		}
		
		public void SetOnRemoveSlotCondition(int conditionID, SlotEnum slotEnum, Action onRemove)
		{
			Set(conditionID, slotEnum, onRemove, onRemoveSlotCondition);
		}

		public void SetOnRemoveUiCondition(int sourceCardID, int targetCardID, Action onRemove)
		{
			Set(sourceCardID, targetCardID, onRemove, uiCondition);
		}
		
		public void PlayRemoveConditionAction(int conditionID, TargetInfo targetInfo)
		{
			switch (targetInfo.TargetType)
			{
			case TargetInfo.Type.Character:
				Unset(conditionID, targetInfo.CharacterId.Value, onRemovecharacterCondition);
				break;
			case TargetInfo.Type.Slot:
				Unset(conditionID, targetInfo.SlotEnum.Value, onRemoveSlotCondition);
				break;
			// Leader targets have no dictionary, so nothing is registered or run for them.
			case TargetInfo.Type.Leader:
				break;
			}
		}

		public void PlayRemoveUiConditionAction(int sourceCardID, int targetCardID)
		{
			Unset(sourceCardID, targetCardID, uiCondition);
		}
		
		/// <summary>
		/// The first callback for a key pair wins. A later Set with the same keys is ignored rather
		/// than replacing it, so re-registering needs an Unset first.
		/// </summary>
		private void Set<TKey1, TKey2>(TKey1 key1, TKey2 key2, Action onRemove, Melvezo.Dictionary<TKey1, TKey2, Action> dictionary)
		{
			if (dictionary.Contains(key1, key2))
				return;
			dictionary.Add(key1, key2, onRemove);
		}
		
		private void Unset<TKey1, TKey2>(TKey1 key1, TKey2 key2, Melvezo.Dictionary<TKey1, TKey2, Action> dictionary)
		{
			dictionary.TryGetValue(key1, key2, out var action);
			if (action == null)
				return;
			// The action runs before Remove. If it registers the same key pair again, that new
			// entry is deleted by the next line.
			action();
			dictionary.Remove(key1, key2);
		}

		public bool IsRegisteredCharacterCondition(int conditionID, int characterID)
		{
			return onRemovecharacterCondition.Contains(conditionID, characterID);
		}

		[Melvezo.Handler]
		void OnHandle(RemoveConditionPresentationMessage msg)
		{
			var conditionTriggerExecution = msg.ConditionTriggerExecution;

			foreach (var target in conditionTriggerExecution.Targets)
			{
				PlayRemoveConditionAction(conditionTriggerExecution.ConditionId, target);
			}
		}
	}
}
