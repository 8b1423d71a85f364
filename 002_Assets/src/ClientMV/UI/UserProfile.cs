/*
 * Drives the profile header: user name, level and experience bar, gold and gem counters,
 * activity-point bar and equipped title, plus the back, menu, shop and title buttons. Dispatched
 * messages reach the [Handler] methods. Login success and server table updates both lead to
 * UpdateProfile, which reads the injected data modules and refreshes each counter. Awake wires the
 * buttons, resets the widgets through Init and then hides the object until a Show message arrives.
 * Counters either jump to a value or animate toward it, depending on the skip flag. Navigation
 * messages switch the shared status selector between header layouts.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using EvtaRel;
using EvtaRel.Data;
using ClientMV.Data;
using ClientMV.Localization;
using ClientMV.Sound;
using ClientMV.UI.Shop;
using ClientMV.UI.StateSelector;
using Melvezo;
using DG.Tweening;
using SELRINOR.Network;
using UnityEngine;
using UnityEngine.UI;
using Newtonsoft.Json.Linq;
using ClientMV.UI.Modal;

namespace ClientMV.UI
{
	public class UserProfile : MVUIPartBehaviour
	{
		public class ChangePanelState : MessageBase
		{
			public PanelState State;
		}

		public class ChangeInfoState : MessageBase
		{
			public InfoState State;
		}

		public class Show : MessageBase
		{
			public bool IsShow;
		}

		public class ShowResourcesGroup : MessageBase
		{
			public bool IsShow;
		}

		public class SetMenuButtonVisible : MessageBase
		{
			public bool IsVisible;
		}

		public class ResetUserProfileMessage : MessageBase
		{
		}

		/// <summary>
		/// Bound to the root object itself. SetPanelState and SetInfoState both pass enum names to
		/// it as state strings, so the last of either call decides what it shows.
		/// </summary>
		[SceneObject("./")] 
		StatusSelector statusSelector;

		[SceneObject("./ExpBarGroup")]
		GameObject expBarGroup;

		[SceneObject("./ExpBarGroup/BarFill")]
		MVProgressBar expBar;

		[SceneObject("./ExpText")]
		Text expText;

		[SceneObject("./ExpValueUpdater")]
		ValueTextUpdater expUpdater;

		[SceneObject("./ActivityPointBarGroup")]
		StateSelector_V3 activityPointBarGroup;

		[SceneObject("./ActivityPointBarGroup/ReceiveGroup/Button")]
		Button activityPointButton;

		[SceneObject("./ActivityPointBarGroup/BarFill")]
		MVProgressBar avtivityPointBar;

		[SceneObject("./ActivityPointText")]
		Text activityPointText;

		[SceneObject("./ActivityPointValueUpdater")]
		ValueTextUpdater activityUpdater;

		[SceneObject("./GuildEmblem")]
		Image guildEmblem;

		[SceneObject("./GuildText")]
		Text guildNameText;

		[SceneObject("./CharNameText")]
		Text userNameText;

		[SceneObject("./CharLevelText")]
		Text levelText;

		[SceneObject("./MenuText")]
		Text menuNameText;

		[SceneObject("./Button_Back")]
		Button backButton;

		[SceneObject("./ResourcesGroup")]
		GameObject resourcesGroup;

		/// <summary>
		/// GemGroup, like GoldGroup below, is bound twice: once as the animated counter and once as
		/// the button that opens the matching shop category.
		/// </summary>
		[SceneObject("./GemGroup")]
		ValueTextUpdater gemUpdater;

		[SceneObject("./GoldGroup")]
		ValueTextUpdater goldUpdater;

		[SceneObject("./GemGroup")]
		Button gemButton;

		[SceneObject("./GoldGroup")]
		Button goldButton;

		[SceneObject("./Button_Menu")]
		Button menuButton;

		[SceneObject("./Button_Menu/Button")]
		GameObject button;

		[SceneObject("./UserTitle")]
		StateSelector_V3 userTitle;

		[SceneObject("./UserTitle/UserTitleText")]
		Text userTitleText;

		[SceneObject("./UserTitle")]
		Button titleButton; //title button


		[Injection]
		ServerDataModule serverDataModule;
		[Injection]
		UserLevelDataModule levelDataModule;

		bool isSkip = false;

		bool isShow = false;

		/// <summary>
		/// Set while an extra-experience claim is in flight so repeated taps send one request. Both
		/// the success and failure callbacks clear it.
		/// </summary>
		bool isReceiveExtraExp = false;

		/// <summary>
		/// Both start at the enum default (DefaultFrame, Top). A first SetPanelState(DefaultFrame)
		/// or SetInfoState(Top) therefore returns early without touching the selector.
		/// </summary>
		PanelState panelState;
		InfoState infoState;

		/// <summary>
		/// The setter acts only on a change. Switching to true fast-forwards the experience, gem
		/// and gold counters to their targets.
		/// </summary>
		public bool IsSkip
		{
			get
			{
				return isSkip;
			}
			set
			{
				if (isSkip == value)
				{
					return;
				}

				isSkip = value;

				if (isSkip == true)
				{
					expUpdater.Skip();

					gemUpdater.Skip();
					goldUpdater.Skip();
				}
			}
		}


		protected override void Awake()
		{
			base.Awake();

			// Back pops one UI history entry, and a second listener plays the cancel sound.
			backButton.onClick.AddListener(() =>
			{
				new UIHistoryModule.PopHistory().Dispatch();
			});
			backButton.onClick.AddListener(() =>
			{
				SoundModule.PlayUISound(UISound.Cancel, backButton.gameObject);
			});

			menuButton.onClick.AddListener(() =>
			{
				new ModalModule.OpenOptionMenu().Dispatch();
			});
			menuButton.onClick.AddListener(() =>
			{
				SoundModule.PlayUISound(UISound.Click, menuButton.gameObject);
			});

			// Does nothing until the shop tutorial preference is set. Inside the shop state it
			// only moves to the gem recharge category; anywhere else it switches state into the
			// shop at that category.
			gemButton.onClick.AddListener(() =>
			{
				if (!CheckShopTutorialComplete())
				{
					return;
				}

				var state = GameSystem.FindModule<MVStateModule>().CurrentState;
				if (state == MVStateModule.State.Shop)
				{
					new ShopUI.MoveToCategory()
					{
						ShopType = ShopType.GemRecharge,
					}.Dispatch();
				}
				else
				{
					new MVStateModule.SwitchToShop()
					{
						ShopType = ShopType.GemRecharge,
					}.Dispatch();
				}

				SoundModule.PlayUISound(UISound.Click, menuButton.gameObject);
			});

			goldButton.onClick.AddListener(() =>
			{
				if (!CheckShopTutorialComplete())
				{
					return;
				}

				var state = GameSystem.FindModule<MVStateModule>().CurrentState;
				if (state == MVStateModule.State.Shop)
				{
					new ShopUI.MoveToCategory()
					{
						ShopType = ShopType.GoldRecharge,
					}.Dispatch();
				}
				else
				{
					new MVStateModule.SwitchToShop()
					{
						ShopType = ShopType.GoldRecharge,
					}.Dispatch();
				}

				SoundModule.PlayUISound(UISound.Click, menuButton.gameObject);
			});


			// Claims the extra-experience reward from the server. On success it clears stored
			// preferences whose keys contain "ActivityPointMaxAt" and opens the mail reward popup.
			activityPointButton.onClick.AddListener(() =>
			{
				if (isReceiveExtraExp == true)
				{
					return;
				}

				isReceiveExtraExp = true;

				var rpcModule = GameSystem.FindModule<RPCModule>();

				rpcModule.Account.ReceiveExtraExpRewardAsync(result =>
				{
					var prefModule = GameSystem.FindModule<PlayerPrefsModule>();
					prefModule.DeleteAll(x => x.Contains("ActivityPointMaxAt"));

					isReceiveExtraExp = false;

					var list = new List<MailRewardData>();
					// A null parcel still opens the popup, with an empty reward list.
					if (result.parcel != null)
					{
						list.AddRange(MailParser.Parse(result.parcel.Data));
					}

					new ModalModule.OpenMailRewardCall()
					{
						RewardKey = "EXTRA_EXP_REWARD",
						RewardDataList = list,
					}.Dispatch();

				}, result =>
				{
					isReceiveExtraExp = false;
					Trace.Error("ReceiveExtraExpRewardAsync is Failed: " + result.msg);
				});
			});

			// Reads the owned titles and the current title fresh on each tap, so the popup
			// reflects the latest server data.
			titleButton.onClick.AddListener(() => {
				var serverDataModule = GameSystem.FindModule<ServerDataModule>();
				var titleList = serverDataModule.User.Title.ReadAll().Select(x => x.TitleName).ToList();
				var myTitleName = serverDataModule.TitleName as TitleName;

				new ModalModule.OpenUserTtileSelectPopup()
				{
					TitleList = titleList,
					MyTitleName = myTitleName,
				}.Dispatch();
			});
			

			// Init runs before the object is hidden, so the first Show message reveals reset
			// values rather than scene defaults.
			Init();
			gameObject.SetActive(false);
		}


		void Update()
		{
		}

		[Handler]
		void Handler(ResetUserProfileMessage msg)
		{
			Init();
		}

		[Handler]
		void Handler(LoginModule.LoginSuccessMessage msg)
		{
			// Login refreshes with skip set, so counters jump straight to the server values
			// instead of counting up.
			UpdateProfile(true);
		}

		[Handler]
		void Handler(Show msg)
		{
			isShow = msg.IsShow;
			gameObject.SetActive(msg.IsShow);
		}

		[Handler]
		void Handler(SetMenuButtonVisible msg)
		{
			button.SetActive(msg.IsVisible);
		}



		/// <summary>
		/// Each of these table updates refreshes the whole profile with animation, not only the
		/// changed part.
		/// </summary>
		[Handler("update_account")]
		void OnUpdateAccount(ServerDataModule.TableUpdated msg)
		{
			UpdateProfile();
		}

		[Handler("update_levelAndExp")]
		void OnUpdateLevelAndExp(ServerDataModule.TableUpdated msg)
		{
			UpdateProfile();
		}

		[Handler("update_money")]
		void OnUpdateMoney(ServerDataModule.TableUpdated msg)
		{
			UpdateProfile();
		}

		[Handler("update_progressReward")]
		void OnUpdateProgressReward(ServerDataModule.TableUpdated msg)
		{
			UpdateProfile();
		}

		[Handler]
		void Handler(UIHistoryModule.ClearHistory msg)
		{
			SetInfoState(InfoState.Top);
		}

		[Handler]
		void Handler(UIHistoryModule.UpdateHistory msg)
		{
			// A history entry without a name key leaves the menu text and the header layout
			// unchanged.
			if(msg.NameKey == null)
			{
				return;
			}

			menuNameText.SetTextTranslator(msg.NameKey);

			if (msg.IsHideBackButton)
			{
				SetInfoState(InfoState.Sub_TitleOnly);

				return;
			}
			SetInfoState(InfoState.Sub);
		}

		[Handler]
		void Handler(UIHistoryModule.SetBackButton msg)
		{
			// A missing lock flag counts as unlocked. Either lock being true disables the back
			// button.
			var lockPopupClose = (msg.LockPopupClose ?? false);
			var lockSceneTranslate = (msg.LockSceneTranslate ?? false);
			backButton.interactable = !lockPopupClose && !lockSceneTranslate;
		}

		[Handler]
		void Handler(ShowResourcesGroup msg)
		{
			resourcesGroup.SetActive(msg.IsShow);
		}

		[Handler]
		void Handler(ChangePanelState msg)
		{
			SetPanelState(msg.State);
		}

		[Handler]
		void Handler(ChangeInfoState msg)
		{
			SetInfoState(msg.State);
		}

		/// <summary>
		/// Winds the display back to the values before a reward so that a later animated update
		/// counts up to the real totals. Example: level 5 with 30 exp and addedExp 50 gives -20,
		/// which becomes level 4 with that level's requiredExp minus 20. Only one level is rolled
		/// back, and level 1 stays at 1.
		/// </summary>
		public void InitProductReward(int addedExp, int addedGold, int addedGem)
		{
			int level = levelDataModule.Level;
			int exp = levelDataModule.Exp - addedExp;
			if (exp < 0)
			{
				level = level - 1;
				if (level == 0)
				{
					level = 1;
				}
				var levelTableData = LevelTableData.GetLevelTableData();
				LevelData levelData = levelTableData.levelTable[level];
				exp = levelData.requiredExp + exp;
			}
			UpdateExp(level, exp, immediatly: true);

			MoneyModule.GetMoneyQuery goldQuery = new MoneyModule.GetMoneyQuery("Gold");
			int gold = goldQuery.Query() ? goldQuery.Money : 0;
			UpdateGold(gold - addedGold, immediatly: true);

			MoneyModule.GetMoneyQuery gemQuery = new MoneyModule.GetMoneyQuery(MoneyType.Gem.RawValue);
			int gem = gemQuery.Query() ? gemQuery.Money : 0;
			UpdateGem(gem - addedGem, immediately: true);
		}

		public void SkipProduct()
		{
			expUpdater.Skip();
			goldUpdater.Skip();
			gemUpdater.Skip();
		}

		/// <summary>
		/// Null arguments fall back to the level data module. A level found in the level table
		/// shows the experience bar. A level missing from it is treated as max level, which shows
		/// the activity-point group with a full bar.
		/// </summary>
		public void UpdateExp(int? level = null, int? exp = null, bool immediatly = false)
		{
			if (this.IsDestroyed())
			{
				return;
			}

			if (level == null)
			{
				level = levelDataModule.Level;
			}

			if (exp == null)
			{
				exp = levelDataModule.Exp;
			}

			var tableData = LevelTableData.GetLevelTableData();
			if (tableData.levelTable.ContainsKey(level.Value))
			{
				expBarGroup.SetActive(true);
				activityPointBarGroup.SetActive(false);

				var levelData = tableData.levelTable[level.Value];

				// Held as a float so the division yields a fraction. For example, 45 of 60 gives
				// 0.75, and the cast truncates it to 75%.
				float requiredExp = levelData.requiredExp;

				// Text Update
				levelText.CheckDefaultFont().text = $"LV.{level.Value}";
				expText.CheckDefaultFont().text = $"{(int)((exp.Value / requiredExp) * 100)}%";

				// Bar
				if (immediatly == true)
				{
					expBar.Value = exp.Value / requiredExp;
					expUpdater.InitValue(exp.Value);
				}
				else
				{
					// Kills any running tween registered under this bar's hash before starting a
					// new one, so rapid updates do not fight over the bar value.
					ActiveTweenPool.Instance.Kill(expBar.GetHashCode(), false);
					Sequence seq = DOTween.Sequence();
					// Linear 0.3-second fill from the current bar value to the new fraction.
					seq.Append(DOTween.To(() => expBar.Value, (v) => expBar.Value = v, exp.Value / requiredExp, 0.3f).SetEase(Ease.Linear));
					seq.Play();
					ActiveTweenPool.Instance.Add(expBar.GetHashCode(), seq);

					expUpdater.UpdateValue(exp.Value, UISound.MoneyCount);
				}
			}
			// Maxlevel (Activity)
			else
			{
				expBarGroup.SetActive(false);
				activityPointBarGroup.SetActive(true);
				levelText.CheckDefaultFont().text = $"LV.{level.Value}";
				expText.CheckDefaultFont().text = $"100%";
				expBar.Value = 1f;
				expUpdater.InitValue(exp.Value);
			}


		}

		/// <summary>
		/// A null gold value is read from the money module, and a failed query shows 0. With
		/// immediatly set, the counter jumps to the value; otherwise it counts toward it with the
		/// money sound.
		/// </summary>
		public void UpdateGold(int? gold = null, bool immediatly = false)
		{
			if (this.IsDestroyed())
			{
				return;
			}

			if (gold == null)
			{
				MoneyModule.GetMoneyQuery query = new MoneyModule.GetMoneyQuery("Gold");
				if (query.Query())
				{
					gold = query.Money;
				}
				else
				{
					gold = 0;
				}
			}

			if (immediatly == true)
			{
				goldUpdater.InitValue(gold.Value);
			}
			else
			{
				goldUpdater.UpdateValue(gold.Value, UISound.MoneyCount);
			}
		}

		/// <summary>
		/// Same flow as UpdateGold, but for the gem balance.
		/// </summary>
		public void UpdateGem(int? gem = null, bool immediately = false)
		{
			if (this.IsDestroyed())
			{
				return;
			}

			if (gem == null)
			{
				MoneyModule.GetMoneyQuery query = new MoneyModule.GetMoneyQuery("Gem");
				if (query.Query())
				{
					gem = query.Money;
				}
				else
				{
					gem = 0;
				}
			}

			if (immediately == true)
			{
				gemUpdater.InitValue(gem.Value);
			}
			else
			{
				gemUpdater.UpdateValue(gem.Value, UISound.MoneyCount);
			}
		}

		/// <summary>
		/// A null value reads the progress of the server's "ExtraExp" progress-reward row, or 0 if
		/// the row is absent. The maximum comes from the common constants table.
		/// </summary>
		public void UpdateActivityPoint(int? activityPoint = null, bool immediately = false)
		{
			if (this.IsDestroyed())
			{
				return;
			}

			if (activityPoint == null)
			{
				string progressRewardKey = "ExtraExp";
				var progressReward = serverDataModule.User.ProgressRewardRow.ReadByKey(progressRewardKey);
				if (progressReward != null)
				{
					activityPoint = progressReward.progress;
				}
				else
				{
					activityPoint = 0;
				}
			}

			int max = ClientMV.Data.DB.CommonConstants["ExtraExp"];
			float point = activityPoint.Value;

			avtivityPointBar.Value = point / max;

			// Floored percentage. For example, 30 of 120 gives 0.25, which shows as 25%.
			activityPointText.CheckDefaultFont().text = $"{Mathf.Floor(((point / max) * 100))}%";

			// A bar at or above 1 switches the group to its "FullLevel" state, otherwise
			// "Default".
			activityPointBarGroup.Set(avtivityPointBar.Value >= 1f ? "FullLevel" : "Default");

			if (immediately == true)
			{
				activityUpdater.InitValue(activityPoint.Value);
			}	
			else
			{
				activityUpdater.UpdateValue(activityPoint.Value, UISound.MoneyCount);
			}
		}
		
		/// <summary>
		/// Passing true returns at once, as Init does. With no owned titles the title widget is
		/// hidden. Otherwise it shows the equipped title's localized name, or the "no title" text
		/// when the equipped name is null or not a TitleName.
		/// </summary>
		public void UpdateTitle(bool isSkip = false)
		{
			if(isSkip)	{ return; }

			var titleList = serverDataModule.User.Title.ReadAll().Select(x => x.TitleName).ToList();

			var titleCount = titleList.Count;

			if(titleCount == 0)
			{
				// 칭호가 없다
				userTitle.SetActive(false);
			}
			else
			{
				var myTitleName = serverDataModule.TitleName as TitleName;
				userTitle.SetActive(true);
				userTitle.Set(myTitleName == null ? "NoTitle" : "UseTitle");
				if (myTitleName == null)
				{
					userTitleText.CheckDefaultFont().text = DB.LocalizationDataRepository.TranslateText(@"Text/Title/NoTitle");
				}
				else
				{
					var titleData = DB.TitleDataRepository.Get(myTitleName);
					var displayName = DB.LocalizationDataRepository.TranslateText(titleData.DisplayNameKey);
					userTitleText.CheckDefaultFont().text = displayName;
				}
			}
		}

		[Handler]
		void UpdateTitleHandler(UserProfileModule.UpdateTitle msg)
		{
			UpdateTitle(false);
		}

		/// <summary>
		/// Clears the name and guild display and zeroes the counters immediately, leaving the title
		/// untouched.
		/// </summary>
		void Init()
		{
			userNameText.CheckDefaultFont().text = string.Empty;
			guildNameText.CheckDefaultFont().text = string.Empty;
			guildEmblem.SetActive(false);

			UpdateExp(1, 0, immediatly: true);
			UpdateGold(0, immediatly: true);
			UpdateGem(0, immediately: true);
			UpdateActivityPoint(0, immediately: true);

			UpdateTitle(isSkip: true);
		}

		/// <summary>
		/// Sets IsSkip before the counters update, so a skipping refresh also fast-forwards any
		/// counter animation already running.
		/// </summary>
		void UpdateProfile(bool skip = false)
		{
			IsSkip = skip;

			string userName = serverDataModule.UserName;
			// A "UserNameOverride" config entry replaces the server user name on screen.
			if (GameSystem.Config.Contain("UserNameOverride") == true)
			{
				userName = GameSystem.Config.Get("UserNameOverride");
			}
			userNameText.CheckDefaultFont().text = userName;

			// IsSkip is passed as the immediate flag: skipping refreshes jump, and normal ones
			// animate.
			UpdateExp(null, null, IsSkip);

			UpdateGold(null, IsSkip);
			UpdateGem(null, IsSkip);

			UpdateActivityPoint(null, IsSkip);

			UpdateTitle();
		}

		/// <summary>
		/// Only the three listed states reach the selector, and repeating the current state is
		/// ignored.
		/// </summary>
		void SetPanelState(PanelState state)
		{
			if (panelState == state)
			{
				return;
			}

			switch (state)
			{
				case PanelState.DefaultFrame:
				case PanelState.NoShadow:
				case PanelState.NoFrame:
					Debug.Log($"<UI> {GetType().Name} {name} : SetPanelState {state}");
					statusSelector.Set(state.ToString());
					panelState = state;
					break;
			}
		}

		/// <summary>
		/// Same guard as SetPanelState, but its stored state is separate, so a panel change in
		/// between does not reset it.
		/// </summary>
		void SetInfoState(InfoState state)
		{
			if (infoState == state)
			{
				return;
			}

			switch (state)
			{
				case InfoState.Top:
				case InfoState.Sub:
				case InfoState.Sub_TitleOnly:
					Debug.Log($"<UI> {GetType().Name} {name} : SetInfoState {state}");
					statusSelector.Set(state.ToString());
					infoState = state;
					break;
			}
		}

		/// <summary>
		/// Reads the shop-tutorial completion flag from player preferences and gates both currency
		/// buttons on it.
		/// </summary>
		private bool CheckShopTutorialComplete()
		{
			var prefModule = Melvezo.GameSystem.FindModule<PlayerPrefsModule>();
			return prefModule.GetBool(TutorialConstants.SHOP_COMPLETE_PREF);
		}

		/// <summary>
		/// Member names are sent as selector state strings, so renaming one changes which selector
		/// state is requested.
		/// </summary>
		public enum InfoState
		{
			Top,
			Sub,
			Sub_TitleOnly,
		}

		public enum PanelState
		{
			DefaultFrame,
			NoShadow,
			NoFrame,
		}
	}
}
