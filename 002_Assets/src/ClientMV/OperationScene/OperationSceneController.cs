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
			if(resetStageAction == null)
				resetStageAction = () =>
				{
					OperationMessage.InitStageCall msg2 = new OperationMessage.InitStageCall ();
					msg2.Data = OperationDataManager.OperationDataTable;
					msg2.ResetDate = OperationDataManager.ResetDate;
					msg2.IsResettable = OperationDataManager.IsResettable;
					msg2.Dispatch ();
				};
			Action act = resetStageAction;
			OperationDataManager.ResetStage(act);
		}

	}
}
