/*
 * Shows the level-up popup. Initialize writes the new level, passes the unlocked contents on,
 * plays the level-up sound, shows the leader HP gained at this level or hides that panel, then
 * opens the popup. The confirm listener from Awake plays a sound, dispatches a tutorial check and
 * closes; a caller's callback is added after it.
 */
using UnityEngine.UI;
using ClientMV.Data;
using ClientMV.Sound;
using ClientMV.Localization;
using System;
using Assets.Scripts.UserLevelUp;
using Melvezo;

namespace ClientMV.UI
{
	public class UserLevelUpPopup : BasePopup
	{
		[SceneObject("./TopMessageGroup/LevelGroup/NumberText")]
		private Text levelText;		

		[SceneObject("./OptionMessageGroup")]
		private UnlockContentsController unlockContents;

		[SceneObject("./TopMessageGroup/BonusHpGroup")]
		private UnityEngine.GameObject bonusHpPanel;

		[SceneObject("./TopMessageGroup/BonusHpGroup/ValueText")]
		private UnityEngine.UI.Text totalHpText;

		[SceneObject("./TopMessageGroup/BonusHpGroup/IncreaseText")]
		private UnityEngine.UI.Text bonusHpText;

		[SceneObject("./ConfirmButton")]
		private Button confirmButton;

		protected override void Awake()
		{
			base.Awake();
			this.confirmButton.onClick.AddListener(()=>
			{
				SoundModule.PlayUISound(UISound.Confirm);
				new TutorialModule.CheckCall().Dispatch();
				base.QuickClose();
			});
		}

		public void Initialize(int level, LevelUnlockContentData unlockContents, Action onClickClose)
		{
			// Each call with a non-null callback adds one more listener, and none are removed
			// here.
			if (onClickClose != null)
			{
				this.confirmButton.onClick.AddListener(()=>
				{
					onClickClose();					
				});
			}
			
			this.levelText.CheckDefaultFont().text = level.ToString();
			
			this.unlockContents.InitContents(unlockContents);

			SoundModule.PlaySoundGroup("UI_LevelUP");

			var levelBonus = LevelBonusTableData.LevelBonusTable;
			// With table bonuses of 300 at level 5 and 200 at level 4, level 5 gives bonusHp 100;
			// level 1 makes beforeLevel 0, so bonusHp is 0 and the panel is hidden.
			var beforeLevel = level - 1;
			var bonusHp = beforeLevel <= 0 ? 0 : levelBonus[level].BonusHp - levelBonus[beforeLevel].BonusHp; //현재 레벨에서 이전 레벨의 보너스 체력을 뺀 값인 배틀용 보너스 체력 증가치

			if(bonusHp > 0)
			{
				this.bonusHpPanel.SetActive(true);
				
				var totalBonusHp = levelBonus[level].BonusHp; //레벨업으로 얻게 되는 총 보너스 체력
				var defaultLeaderHp = DB.CommonConstants.GetOrDefault("LeaderHpDefault", 1000); //리더 체력 기본값
				
				// With a leader default of 1000 and a total bonus of 300, this shows 1300.
				this.totalHpText.CheckDefaultFont().text = (defaultLeaderHp + totalBonusHp).ToString(); //리더 체력 기본값 + 레벨업 보너스 체력 => 신규 총 HP
				this.bonusHpText.CheckDefaultFont().text = "+" + bonusHp; //배틀용 보너스 체력 증가치 노출
			}
			else
			{
				this.bonusHpPanel.SetActive(false);
			}

			this.Open();
		}
	}
}
