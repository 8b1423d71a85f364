/*
 * Loads operation stage data and keeps the stage screen in sync with it. On registration it asks
 * OperationDataManager to initialize the stage, passing a callback that dispatches the stage
 * table, reset date and resettable flag, then pushes a UI history entry whose back action returns
 * to the main menu. Start-duel requests look up operation data by ID and hand it to DuelFactory.
 * Reset requests have the manager reset the stage, then re-dispatch the refreshed data without
 * pushing history again.
 */
using System;
using Melvezo;
using ClientMV.DuelScene;
using SELRINOR.Network;
using ClientMV.Data;
using ClientMV.UI;

namespace ClientMV.OperationScene
{
	using static ClientMV.Data.DB;
	public class OperationSceneController : Module
	{
		private static Action initStageAction;
		private static Action resetStageAction;

		public OperationSceneController()
		{

		}

		public override void OnRegistered()
		{
			// The callback is built only while the static field is null, so every later
			// registration reuses the first delegate.
			if(initStageAction == null)
				initStageAction = () =>
				{
					OperationMessage.InitStageCall msg = new OperationMessage.InitStageCall ();
					msg.Data = OperationDataManager.OperationDataTable;
					msg.ResetDate = OperationDataManager.ResetDate;
					msg.IsResettable = OperationDataManager.IsResettable;
					msg.Dispatch ();
					UIHistoryModule.PushHistory pushHistory = new UIHistoryModule.PushHistory
					{
						Name = "Operation",
						NameKey = "Text/UIHistory/UIHistoryData/Name/Operation",
						OnBack = () =>
						{
							(new MVStateModule.SwitchToState(MVStateModule.State.MainMenu)).Dispatch();
						},
					};
					pushHistory.Dispatch();
				};
			Action act = initStageAction;
			OperationDataManager.InitStage (act);
		}

		[Handler]
		void OnStartDuel(OperationMessage.StartDuelCall msg)
		{
			OperationData operationData = OperationDataManager.GetOperationDataByID (msg.ID);
			DuelFactory.CreateDuel (operationData);
		}

		[Handler]
		void OnResetStage(OperationMessage.ResetStageCall msg)
		{
			// Built once and cached statically, like the init callback, so repeated resets do not
			// allocate new delegates.
			if(resetStageAction == null)
				resetStageAction = () =>
				{
					OperationMessage.InitStageCall initStageCall = new OperationMessage.InitStageCall ();
					initStageCall.Data = OperationDataManager.OperationDataTable;
					initStageCall.ResetDate = OperationDataManager.ResetDate;
					initStageCall.IsResettable = OperationDataManager.IsResettable;
					initStageCall.Dispatch ();
				};
			OperationDataManager.ResetStage(resetStageAction);
		}

	}
}
