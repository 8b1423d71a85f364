using ClientMV.Data;
using ClientMV.UI.Modal;
using Melvezo;
using SELRINOR.Network;

namespace ClientMV
{
	/// <summary>
	/// UserLevelDataModule 의 레벨업 알림: 마지막으로 레벨업 팝업을 보여 준 레벨을 기억하고, 레벨이 그보다 오르면 IsLevelUp 에 true 로 답합니다.
	/// </summary>
	public partial class UserLevelDataModule
	{
		private int shownLevel;

		public override void OnRegistered()
		{
			base.OnRegistered();
			shownLevel = Level;
		}

		// 로그인 전에 등록되면(신규 유저) 레벨이 처음 들어올 때의 레벨을 기억합니다
		[Handler("update_levelAndExp")]
		void OnUpdateLevelAndExp(ServerDataModule.TableUpdated msg)
		{
			if (shownLevel <= 0)
			{
				shownLevel = Level;
			}
		}

		[Handler]
		bool Handler(IsLevelUp query)
		{
			int level = Level;
			if (shownLevel <= 0)
			{
				shownLevel = level;
				return false;
			}
			return level > shownLevel;
		}

		[Handler]
		void Handler(LevelUpPopupMessage msg)
		{
			int level = Level;
			shownLevel = level;

			var unlockQuery = new UnlockMessage.GetLevelUpUnlockMessage();
			LevelUnlockContentData unlockContents = unlockQuery.Query() && unlockQuery.Message != null
				? new LevelUnlockContentData(level, unlockQuery.Message)
				: new LevelUnlockContentData(level);

			new ModalModule.OpenLevelUpPopupCall
			{
				Level = level,
				UnlockContents = unlockContents,
				OnClickClose = msg.OnClickClose,
				UseTopmostLayer = msg.UseTopmostLayer,
			}.Dispatch();
		}
	}
}
