/*
 * Static entry points that let presentation code register and fire condition-removal callbacks
 * without holding a module reference. Every method looks up ConditionPresentationModule through
 * Melvezo.GameSystem.FindModule on each call and passes its arguments on unchanged, so that module
 * must be registered before any of them runs. Character and slot callbacks are fired by the
 * module's message handler rather than from here.
 */
using EvtaRel;
using System;

namespace ClientMV.DuelScene
{
	public static class ConditionPresentation
	{
		public static void SetOnRemoveCharacterCondition(int conditionID, int targetCardID, Action onDestroy)
		{
			var conditionPresentationModule = Melvezo.GameSystem.FindModule<ConditionPresentationModule>();
			conditionPresentationModule.SetOnRemoveCharacterCondition(conditionID, targetCardID, onDestroy);
		}
		
		public static void SetOnRemoveSlotCondition(int conditionID, SlotEnum slotEnum, Action onDestroy)
		{
			var conditionPresentationModule = Melvezo.GameSystem.FindModule<ConditionPresentationModule>();
			conditionPresentationModule.SetOnRemoveSlotCondition(conditionID, slotEnum, onDestroy);
		}
		
		public static void SetOnRemoveUiCondition(int sourceCardID, int targetCardID, Action onDestroy)
		{
			var conditionPresentationModule = Melvezo.GameSystem.FindModule<ConditionPresentationModule>();
			conditionPresentationModule.SetOnRemoveUiCondition(sourceCardID, targetCardID, onDestroy);
		}

		/// <summary>
		/// Runs and removes the UI callback stored for this exact source/target pair, so the
		/// arguments must be in the same order as in SetOnRemoveUiCondition.
		/// </summary>
		public static void PlayRemoveUiConditionAction(int sourceCardID, int targetCardID)
		{
			var conditionPresentationModule = Melvezo.GameSystem.FindModule<ConditionPresentationModule>();
			conditionPresentationModule.PlayRemoveUiConditionAction(sourceCardID, targetCardID);
		}
		
		public static bool IsRegisteredCharacterCondition(int conditionID, int targetCardID)
		{
			var conditionPresentationModule = Melvezo.GameSystem.FindModule<ConditionPresentationModule>();
			return conditionPresentationModule.IsRegisteredCharacterCondition(conditionID, targetCardID);
		}
	}
}
