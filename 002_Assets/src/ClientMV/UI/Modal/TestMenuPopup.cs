/*
 * Builds a debug popup with a main column of buttons. Each button either runs an action at once or
 * fills the single shared subMenu panel with items for one game area. The items mostly call
 * testingModule, dispatch module messages or start duels, then call FlashResultText to show a
 * short confirmation. Every submenu is rebuilt from the data repositories and modules each time it
 * opens, so its lists reflect the state at that moment. Initialize must run first: it creates the
 * main buttons and fills languageList, which the three language handlers then index and cycle.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using EvtaRel;
using EvtaRel.Data;
using EvtaRel.Duel;
using DG.Tweening;
using Melvezo;
using IxmeZa;
using MoreMountains.NiceVibrations;
using SELRINOR.Network;
using Newtonsoft.Json.Utilities;
using Sirenix.Utilities;
using UnityEngine;
using UnityEngine.UI;
using ClientMV.AssetBundle;
using ClientMV.Data;
using ClientMV.DeckEditor;
using ClientMV.DuelScene;
using ClientMV.Localization;
using ClientMV.Presentation;
using ClientMV.Protocol;
using ClientMV.Sound;
using ClientMV.UI.DeckEditor;
using ClientMV.Unlock;
using ClientMV.UI.Modal.TestMenu;
using DeckType = ClientMV.DeckEditor.DeckType;
using DuelType = EvtaRel.Duel.DuelType;

namespace ClientMV.UI.Modal
{
	using static ClientMV.Data.DB;
	/// <summary>
	/// UI part whose fields are filled by [Injection] and by [SceneObject] path lookups relative to
	/// this object; the handler methods are bound by their [Handler] click keys.
	/// </summary>
	public class TestMenuPopup : MVUIPartBehaviour
	{
#pragma warning disable 649
		/// <summary>
		/// Injected module that carries most of the cheat operations (money, exp, guild, cards,
		/// stage progress and resets).
		/// </summary>
		[Injection]
		TestingModule testingModule;

		[SceneObject("./ButtonGroup")]
		GameObject buttonGroup;

		/// <summary>
		/// One panel shared by every Popup*SubMenu method; ResetSubMenu swaps its contents and the
		/// caller then shows it, while the close handler only hides it.
		/// </summary>
		[SceneObject("./SubMenu")]
		GameObject subMenu;

		[SceneObject("./SubMenu/TitleText")]
		Text subMenuTitle;

		[SceneObject("./SubMenu/Contents")]
		GameObject subMenuContents;

		/// <summary>
		/// Shared by every FlashResultText call; each call schedules its own hide, and nothing here
		/// cancels an earlier pending hide when a new message is shown.
		/// </summary>
		[SceneObject("./ApplyText")]
		Text applyText;

		[SceneObject("./Change Language Button/Text")]
		Text changeLanguageText;
#pragma warning restore 649

		/// <summary>
		/// Languages the arrow buttons cycle through, in the order they were added; cleared and
		/// refilled by SetLanguageButton.
		/// </summary>
		readonly List<Language> languageList = new List<Language>();
		/// <summary>
		/// Position in languageList of the language currently shown on the button; it is not
		/// applied until OnChangeLanguageButton runs.
		/// </summary>
		int languageListIndex;

		public TestMenuPopup() {}

		/// <summary>
		/// Entry point after the popup is created; both steps clear their previous state, so
		/// calling it again rebuilds without duplicates.
		/// </summary>
		public void Initialize()
		{
			SetMainMenu();
			SetLanguageButton();
		}

		void SetMainMenu()
		{
			// Clearing first keeps repeated calls from stacking a second set of buttons under the
			// group.
			buttonGroup.transform.ClearChildren();
			// CreateButton and CreatePopupButton both take a parameterless action; Daily Mission
			// is wrapped in a lambda because its method needs a mission key, and an empty key
			// opens the menu with no mission selected.
			var items = new List<TestMenuItemButton>
			{
				TestMenuItemButton.CreateButton("Delete Player", Color.red, DeletePlayer),
				TestMenuItemButton.CreateButton("Restart Game", Color.red, RestartGame),
				TestMenuItemButton.CreateButton("Remove HQ Bundles", Color.red, RemoveHQBundles),

				TestMenuItemButton.CreatePopupButton("Logs", new Color(1f, 0.4f, 0f), PopupLogSubMenu),
				TestMenuItemButton.CreatePopupButton("Stage", Color.green, PopupStageSubMenu),
				TestMenuItemButton.CreatePopupButton("Tutorial", Color.green, PopupTutorialSubMenu),
				TestMenuItemButton.CreatePopupButton("Challenge", Color.green, PopupChallengeSubMenu),
				TestMenuItemButton.CreatePopupButton("Arena", Color.green, PopupArenaSubMenu),
				TestMenuItemButton.CreatePopupButton("Blitz Arena", Color.green, PopupBlitzArenaSubMenu),
				TestMenuItemButton.CreatePopupButton("Guild", Color.yellow, PopupGuildSubMenu),
				TestMenuItemButton.CreatePopupButton("Deck Code", Color.yellow, PopupDeckCodeSubMenu),
				TestMenuItemButton.CreatePopupButton("Attendance", Color.magenta, PopupAttendanceSubMenu),
				TestMenuItemButton.CreatePopupButton("Daily Mission", Color.magenta, () => PopupDailyMissionSubMenu(string.Empty)),
				TestMenuItemButton.CreatePopupButton("Event Quest", Color.magenta, PopupEventQuestSubMenu),
				TestMenuItemButton.CreatePopupButton("Money", Color.yellow, PopupMoneySubMenu),
				TestMenuItemButton.CreatePopupButton("Exp/Level/Title", Color.yellow, PopupExpLevelSubMenu),
				TestMenuItemButton.CreatePopupButton("Card/Leader", Color.yellow, PopupCardSubMenu),
				TestMenuItemButton.CreatePopupButton("Replay Duel", Color.cyan, PopupReplaySubMenu),
				TestMenuItemButton.CreatePopupButton("Enter Dev Mode", Color.cyan, PopupDevModeSubMenu),
				TestMenuItemButton.CreatePopupButton("Horde Mode", Color.cyan, PopupHordeModeSubMenu),
				TestMenuItemButton.CreatePopupButton("Drop Reward Table", Color.red, PopupDropRewardTablePopup),
				TestMenuItemButton.CreateButton("AI Practice", Color.cyan, PopupAIPracticeSubMenu),
				TestMenuItemButton.CreatePopupButton("Vibration Test", Color.cyan, PopupVibrationSubMenu),
				TestMenuItemButton.CreateButton("Clear Mail List", Color.grey, ClearMailList),
				TestMenuItemButton.CreateButton("Reset Shop", Color.grey, ResetShop),
			};

			// Buttons are attached in list order, which is the order they appear on screen.
			foreach (var item in items)
				buttonGroup.AttachChild(item.GameObject);
		}

		void SetLanguageButton()
		{
			languageList.Clear();

			// The optional config value is split on commas and spaces with empty pieces dropped,
			// so "A, B" gives the tokens "A" and "B"; each token is parsed case-insensitively and
			// tokens that are not Language names are skipped.
			if (GameSystem.Config.Contain("LanguageList"))
			{
				var list = GameSystem.Config.Get("LanguageList").Split(new[] { ',', ' ' }, StringSplitOptions.RemoveEmptyEntries);
				foreach (var x in list)
				{
					if (EnumEx.IsParsable(typeof(Language), x, true))
						languageList.Add((Language)EnumEx.Parse(typeof(Language), x, true));
				}
			}

			// Falls back to every Language value when the config key is absent or none of its
			// tokens parsed.
			if (languageList.Count <= 0)
			{
				foreach (var x in LanguageEx.Values)
					languageList.Add(x);
			}

			// Index 0 is the default when the current target language is not in the list; the
			// label below still shows the current target language in that case.
			languageListIndex = 0;

			if (languageList.Contains(LocalizationDataRepository.TargetLanguage))
				languageListIndex = languageList.IndexOf(LocalizationDataRepository.TargetLanguage);

			// The label shows the language name on the first line followed by "Change Language";
			// the arrow handlers write the same format.
			changeLanguageText.CheckDefaultFont().text = string.Format("{0}\nChange Language", LocalizationDataRepository.TargetLanguage.ToString());
		}

		/// <summary>
		/// Replaces the title and all items of the shared panel; it does not show the panel, so
		/// every caller follows it with subMenu.SetActive(true).
		/// </summary>
		void ResetSubMenu(string title, IEnumerable<TestMenuItemBase> items)
		{
			subMenuTitle.text = title;

			subMenuContents.transform.ClearChildren();
			foreach(var item in items)
				subMenuContents.AttachChild(item.GameObject);

			// Forces the content size fitter to recompute height now rather than waiting for the
			// next layout pass, so the new item list is sized right away.
			subMenuContents.GetComponent<ContentSizeFitter>().SetLayoutVertical();
		}

		/// <summary>
		/// Shows text on applyText and hides it after time seconds through a delayed call; defaults
		/// are "APPLIED!" for half a second, and error messages pass 1 second.
		/// </summary>
		void FlashResultText(string text = "APPLIED!", float time = 0.5f)
		{
			applyText.CheckDefaultFont().text = text;
			applyText.SetActive(true);
			IxmeZa.DOVirtualEx.DelayedCallFix(time, delegate { applyText.SetActive(false); }, false);
		}

		/// <summary>
		/// Debug display toggles; the panel title passed here is "Dev Mode".
		/// </summary>
		void PopupLogSubMenu()
		{
			var items = new List<TestMenuItemBase>
			{
				TestMenuItemButton.CreateButton("Toggle DebugInfo", Color.yellow, () => GameSystem.FindModule<DebugInfoCanvasController>().ToggleDisplay()),
				TestMenuItemButton.CreateButton("Toggle Log", Color.yellow, () => LogCanvasController.ToggleDisplay()),
				TestMenuItemButton.CreateButton("Toggle SoundLog", Color.yellow, () =>
				{
					// Flips a static flag on SoundModule and logs the new state, so the change
					// lasts until toggled again.
					SoundModule.IsDebugging = !SoundModule.IsDebugging;
					Debug.LogFormat("Sound log is {0}", SoundModule.IsDebugging ? "enabled." : "disabled.");
				})
			};

			ResetSubMenu("Dev Mode", items);
			subMenu.SetActive(true);
		}

		/// <summary>
		/// Collects stage IDs as strings for each dropdown; campaign and special-ops lists contain
		/// every table key, while the trial list is narrowed below.
		/// </summary>
		void PopupStageSubMenu()
		{
			var campaignStageList = new List<string>();
			var specialOpStageList = new List<string>();
			var trialStageList = new List<string>();

			foreach (var stageID in CampaignStageDataManager.stageDataTable.Keys)
				campaignStageList.Add(stageID.ToString());

			foreach (var stageID in SpecialMissionDataManager.MissionDataTable.Keys)
				specialOpStageList.Add(stageID.ToString());

			// If the query fails, lastFinished stays 0 and every trial stage with an ID above 0 is
			// listed.
			var lastFinished = 0;
			var maxFinishedQuery = new StoryHistoryModule.GetMaxFinishedQuery(DuelType.Trial, StageDifficulty.Normal);
			if(maxFinishedQuery.Query())
				lastFinished = maxFinishedQuery.LastID;

			// Only trial stages after the last finished normal-difficulty trial are offered,
			// sorted by ID ascending; for example with last finished 3 and IDs 1 to 6, the list is
			// 4, 5, 6.
			var unfinishedTrialStages = OperationDataManager.OperationDataTable.Values.Where(x => x.ID > lastFinished);
			foreach (var stageID in unfinishedTrialStages.OrderBy(x => x.ID).ToList())
				trialStageList.Add(stageID.ID.ToString());

			// Fixed IDs offered for the blitz tutorial, the same IDs used by the Blitz PVE script
			// buttons in the dev-mode menu.
			var tutorialStageList = new List<string>() { "700001", "700002" };

			// Each dropdown form passes the selected string to its callback, which parses it back
			// to an int ID.
			var items = new List<TestMenuItemBase>
			{
				TestMenuItemButton.CreateButton("Clear All Stages", Color.green, ClearAllStages),
				TestMenuItemButton.CreateButton("Reset All Stages", Color.green, ResetAllStages),
				TestMenuItemSeparator.CreateSeparator(10f),
				TestMenuItemForm.CreateFormWithDropdown("Campaign Stages", campaignStageList, "Clear", Color.green, ClearCampaignStages),
				TestMenuItemButton.CreateButton("Reset All", Color.red, ResetCampaignStages),

				TestMenuItemForm.CreateFormWithDropdown("Special Ops Stages", specialOpStageList, "Clear", Color.green, ClearSpecialOpsStages),
				TestMenuItemButton.CreateButton("Reset All", Color.red, ResetSpecialOpsStages),

				TestMenuItemForm.CreateFormWithDropdown("Trial Stages", trialStageList, "Clear", Color.green, ClearOperationStages),
				TestMenuItemButton.CreateButton("Reset All", Color.red, ResetOperationStages),

				TestMenuItemForm.CreateFormWithDropdown("Blitz Tutorial Stage", tutorialStageList, "Clear", Color.green, ClearBlitzTutorial),
				TestMenuItemButton.CreateButton("Reset All", Color.red, ResetBlitzTutorial),
				TestMenuItemSeparator.CreateSeparator(10f),
				TestMenuItemButton.CreateButton("Reset All Event Stages", Color.red, ResetEventMode)
			};

			ResetSubMenu("Stage", items);
			subMenu.SetActive(true);
		}

		/// <summary>
		/// Registers TutorialModule if absent before any tutorial debug call is dispatched from
		/// this menu.
		/// </summary>
		void PopupTutorialSubMenu()
		{
			var tutorialModule = GameSystem.FindModule<TutorialModule>();
			if (tutorialModule == null)
			{
				GameSystem.RegisterModule(new TutorialModule(), ModulePriority.Default);
			}

			// Keys of all tutorials; the first key seeds the status text, so an empty key set
			// would throw at the index below.
			var tutorialKeys = TutorialDataRepository.GetAllKeys();
			var tutorialStatusText = TestMenuItemText.CreateText(string.Empty);
			// Refreshes the status line for a key by reading its cleared flag from
			// TutorialDataRepository at call time.
			Action<string> setTextBySelectedTutorial = tutorialKey => {
				tutorialStatusText.SetText(string.Format("{0} : {1}", tutorialKey, TutorialDataRepository.Cleared(tutorialKey) ? "Cleared" : "Not Cleared"));
			};
			setTextBySelectedTutorial(tutorialKeys[0]);
			// The single button toggles the chosen tutorial: it dispatches a clear call when the
			// tutorial is not cleared and a reset call when it is, then rereads the status.
			var tutorialSetForm = TestMenuItemForm.CreateFormWithDropdown("Clear/Reset Target Tutorial", tutorialKeys, "Clear/Reset", Color.cyan, tutorialKey => {
				if (!TutorialDataRepository.Cleared(tutorialKey))
				{
					new TutorialModule.DebugClearCall { Key = tutorialKey }.Dispatch();
				}
				else
				{
					new TutorialModule.DebugResetCall { Key = tutorialKey }.Dispatch();
				}

				setTextBySelectedTutorial(tutorialKey);
				FlashResultText("APPLIED!");
			});
			// Keeps the status line in step with the dropdown by reading the option text at the
			// new index.
			tutorialSetForm.Dropdown.onValueChanged.AddListener(index => setTextBySelectedTutorial(tutorialSetForm.Dropdown.options[index].text));

			var items = new List<TestMenuItemBase>
			{
				TestMenuItemButton.CreateButton("Reset Tutorial Progress", Color.green, () => {
					new TutorialModule.DebugResetAllCall().Dispatch();

					FlashResultText("APPLIED!");
				}),
				TestMenuItemButton.CreateButton("Clear All Tutorial", Color.green, () => {
					new TutorialModule.DebugClearAllCall().Dispatch();

					FlashResultText("APPLIED!");
				}),
				TestMenuItemButton.CreateButton("Reset Tutorial Shop Product", Color.green, ResetTutorialShopProduct),
				TestMenuItemButton.CreateButton("Register Tutorial Module", Color.green, RegisterTutorialModule),

				TestMenuItemButton.CreateButton("Clear All Unlock", Color.green, ClearUnlock),
				TestMenuItemButton.CreateButton("Register Unlock Controller", Color.green, RegisterUnlockController),

				tutorialSetForm,
				tutorialStatusText,
			};

			ResetSubMenu("Tutorial", items);
			subMenu.SetActive(true);
		}

		/// <summary>
		/// Both forms pass raw input text; SetChallengeScore and SetChallengeWinCount parse and
		/// validate it.
		/// </summary>
		void PopupChallengeSubMenu()
		{
			var items = new List<TestMenuItemBase>
			{
				TestMenuItemForm.CreateFormWithInputField("Challenge Score", "Score", "Set", Color.green, score => { SetChallengeScore(score); }),
				TestMenuItemForm.CreateFormWithInputField("Challenge Win Count" ,"Win Count", "Set", Color.green, count => { SetChallengeWinCount(count); })
			};

			ResetSubMenu("Challenge", items);
			subMenu.SetActive(true);
		}

		/// <summary>
		/// Builds one dropdown entry per tier per star count from 0 to Trophy inclusive; a tier
		/// with key K, Trophy 2 and name N gives "K/0/N - 0", "K/1/N - 1" and "K/2/N - 2". Tiers
		/// that Find cannot resolve are skipped.
		/// </summary>
		void PopupArenaSubMenu()
		{
			var tierList = new List<string>();
			var tierDataKeys = DuelPVPTierDataRepository.GetAllKeys();
			foreach (var key in tierDataKeys)
			{
				var tier = DuelPVPTierDataRepository.Find(key);
				if (tier == null) continue;

				for (var i = 0; i <= tier.Trophy; i++)
				{
					// Only the first two '/' parts (key and star count) are read back by
					// SetArenaTier; the rest is for display.
					var tierDesc = string.Format("{0}/{1}/{2} - {1}", key, i, tier.DisplayName);
					tierList.Add(tierDesc);
				}
			}

			var items = new List<TestMenuItemBase>
			{
				TestMenuItemButton.CreateButton("Arena PVP Win +1", Color.green, IncreaseArenaWin),
				TestMenuItemButton.CreateButton("Arena PVP Lose +1", Color.green, IncreaseArenaLose),
				TestMenuItemButton.CreateButton("Clear Arena Record", Color.cyan, ClearArenaRecord),
				TestMenuItemButton.CreateButton("Reset Recent Match", Color.cyan, ResetArenaRecentMatch),

				TestMenuItemForm.CreateFormWithDropdown("Arena Tier and Star", tierList, "Set", Color.yellow, value => { SetArenaTier(value); })
			};

			ResetSubMenu("Arena", items);
			subMenu.SetActive(true);
		}

		/// <summary>
		/// Same tier-and-star list as the arena menu but built from the blitz tier data and applied
		/// by SetBlitzArenaTier.
		/// </summary>
		void PopupBlitzArenaSubMenu()
		{
			var tierList = new List<string>();
			var tierDataKeys = BlitzPVPTierDataRepository.GetAllKeys();
			foreach (var key in tierDataKeys)
			{
				var tier = BlitzPVPTierDataRepository.Find(key);
				if (tier == null) continue;

				for (var i = 0; i <= tier.Trophy; i++)
				{
					// Same "key/star/name - star" layout as the arena list, written with
					// interpolation.
					var tierDesc = $"{key}/{i}/{tier.DisplayName} - {i}";
					tierList.Add(tierDesc);
				}
			}

			var items = new List<TestMenuItemBase>
			{
				TestMenuItemButton.CreateButton("Blitz Arena PVP Win +1", Color.green, IncreaseBlitzArenaWin),
				TestMenuItemButton.CreateButton("Blitz Arena PVP Lose +1", Color.green, IncreaseBlitzArenaLose),
				TestMenuItemButton.CreateButton("Clear Blitz Arena Record", Color.cyan, ClearBlitzArenaRecord),
				TestMenuItemButton.CreateButton("Reset Recent Match", Color.cyan, ResetArenaRecentMatch),

				TestMenuItemForm.CreateFormWithDropdown("Blitz Arena Tier and Star", tierList, "Set", Color.yellow, value => { SetBlitzArenaTier(value); })
			};

			ResetSubMenu("Blitz Arena", items);
			subMenu.SetActive(true);
		}
		
		/// <summary>
		/// Each form parses its input as an int and rejects bad values with "Invalid Value!" for 1
		/// second; level and dummy-user count must be above 0, while exp and donation count may be
		/// 0.
		/// </summary>
		void PopupGuildSubMenu()
		{
			var items = new List<TestMenuItemBase>
			{
				TestMenuItemForm.CreateFormWithInputField("Set Guild Level", "level", "Set", Color.yellow, levelString => {
					if (int.TryParse(levelString, out var level) == false || level <= 0)
					{
						FlashResultText("Invalid Value!", 1f);
						return;
					}
					testingModule.SetGuildLevel(level);
					FlashResultText();
				}),
				TestMenuItemForm.CreateFormWithInputField("Add Guild Exp", "exp", "Add", Color.yellow, expString => {
					if (int.TryParse(expString, out var exp) == false || exp < 0)
					{
						FlashResultText("Invalid Value!", 1f);
						return;
					}
					testingModule.AddGuildExp(exp);
					FlashResultText();
				}),
				TestMenuItemForm.CreateFormWithInputField("Add Dummy Users" ,"count", "Add", Color.yellow, countString => {
					if (int.TryParse(countString, out var count) == false || count <= 0)
					{
						FlashResultText("Invalid Value!", 1f);
						return;
					}
					testingModule.JoinDummyUserToGuild(count);
					FlashResultText();
				}),
				TestMenuItemForm.CreateFormWithInputField("Set Donation Count" ,"count", "Set", Color.yellow, countString => {
					if (int.TryParse(countString, out var count) == false || count < 0)
					{
						FlashResultText("Invalid Value!", 1f);
						return;
					}
					testingModule.SetDailyCardDonationCount(count);
					FlashResultText();
				}),
				TestMenuItemButton.CreateButton("Remove Card Request", Color.green, () => {
					testingModule.RemoveGuildCardRequest();
					FlashResultText();
				})
			};

			ResetSubMenu("Guild", items);
			subMenu.SetActive(true);
		}

		/// <summary>
		/// Text item that shows the last encoded deck code; it is built before the list so the
		/// Create button's lambda can update it.
		/// </summary>
		void PopupDeckCodeSubMenu()
		{
			TestMenuItemText encodedDeckCode = TestMenuItemText.CreateText(string.Empty);

			var items = new List<TestMenuItemBase>
			{
				TestMenuItemForm.CreateFormWithInputField("Apply Deck Code", "Deck Code", "Apply", Color.yellow, deckCode =>
				{
					// Decodes a pasted code into card IDs; a null or empty result counts as a
					// decode failure and nothing is dispatched.
					List<int> cardIDList = DeckCodeHelper.Decode(deckCode);
					if (cardIDList.IsNullOrEmpty())
					{
						FlashResultText("Decode Failed!", 1f);
						return;
					}

					new DeckEditorMessage.AddDeckByDeckCode { CardIDList = cardIDList }.Dispatch();
					FlashResultText();
				}),
				TestMenuItemButton.CreateButton("Create Deck Code", Color.green, () =>
				{
					// Encodes the current deck: each card name is looked up in the card repository
					// and names with no card data are left out of the code.
					var deck = GameSystem.FindModule<DeckModule>();
					var cardInfos = deck.CurrentDeckInfo.Cards;
					var cardDataList = new List<CardData>();
					foreach (var cardInfo in cardInfos)
					{
						var card = CardDataRepository.GetCardData(cardInfo.CardName);
						if (card != null) cardDataList.Add(card);
					}
					var deckCode = DeckCodeHelper.Encode(cardDataList);

					if (deckCode.IsNullOrEmpty())
					{
						FlashResultText("Encode Failed!", 1f);
						return;
					}

					// The code is shown in the panel and also copied to the clipboard.
					encodedDeckCode.SetText(deckCode);
					UniClipboard.SetText(deckCode);
					FlashResultText("Copied to Clipboard!", 1f);
				}),
				encodedDeckCode
			};

			ResetSubMenu("Deck", items);
			subMenu.SetActive(true);
		}

		/// <summary>
		/// Reset All and Reset Today differ only by the boolean passed to ResetAttendance; the add
		/// buttons pass fixed counts of 1, 5 and 10.
		/// </summary>
		void PopupAttendanceSubMenu()
		{
			var items = new List<TestMenuItemBase>
			{
				TestMenuItemButton.CreateButton("Reset All", Color.green, () => {
					testingModule.ResetAttendance(true);
					FlashResultText();
				}),
				TestMenuItemButton.CreateButton("Reset Today", Color.green, () => {
					testingModule.ResetAttendance(false);
					FlashResultText();
				}),
				TestMenuItemButton.CreateButton("Add Attendance +1", Color.green, () => {
					testingModule.AddAttendance(1);
					FlashResultText();
				}),
				TestMenuItemButton.CreateButton("Add Attendance +5", Color.green, () => {
					testingModule.AddAttendance(5);
					FlashResultText();
				}),
				TestMenuItemButton.CreateButton("Add Attendance +10", Color.green, () => {
					testingModule.AddAttendance(10);
					FlashResultText();
				})
			};

			ResetSubMenu("Attendance", items);
			subMenu.SetActive(true);
		}

		/// <summary>
		/// Rebuilds the whole Daily Mission panel; missionName is the internal key of the selected
		/// mission, or empty for none, and every change reopens this method so the counts shown
		/// stay current.
		/// </summary>
		void PopupDailyMissionSubMenu(string missionName)
		{
			var module = GameSystem.FindModule<DailyMission.DailyMissionMainModule>();
			var missions = module.Missions;
			// Maps display title to mission key; titles include the translated name and progress
			// like "Name - 2/5", and when two missions produce the same title only the first is
			// kept.
			var titles = new Dictionary<string, string>();
			var selectedTitle = string.Empty;
			foreach (var missionPair in missions)
			{
				var mission = missionPair.Value;

				// Missions that are not available are left out of both the selector and the title
				// map.
				if (mission.IsAvailable == false)
					continue;

				var missionKey = mission.Data.Name;
				var title = string.Format("{0} - {1}/{2}", LocalizationDataRepository.TranslateText(mission.GetTitleKey()), mission.CurrentCount, mission.Data.ObjectiveCount);

				if (titles.ContainsKey(title) == false)
					titles.Add(title, missionKey);

				if (missionName == missionKey)
					selectedTitle = title;
			}


			var items = new List<TestMenuItemBase>();

			// Selecting a title reopens this menu with that mission's key, which adds the detail
			// items below.
			var selectForm = TestMenuItemForm.CreateFormWithFilterDropdown("Select Daily Mission", titles.Keys.ToList(), "Select", Color.yellow, x => PopupDailyMissionSubMenu(titles[x]));
			// Sets the dropdown to the selected title's position among the map's entries; this
			// matches the option order because Keys and the map enumerate in the same order.
			selectForm.Dropdown.value = titles.IndexOf(x => x.Key == selectedTitle);
			items.Add(selectForm);


			if (!missionName.IsNullOrEmpty())
			{
				// The key came from the map built above, so it is present in missions.
				var mission = missions[missionName];
				items.Add(TestMenuItemSeparator.CreateSeparator(10f));
				items.Add(TestMenuItemText.CreateText(selectedTitle));

				// Count and Clear controls are offered only while the mission is not completed.
				if (mission.IsCompleted() == false)
				{
					items.Add(TestMenuItemForm.CreateFormWithInputField("Add Objective Count", "count", "Add", Color.yellow, countString =>
					{
						// Unparsable input falls back to 1 here; only counts above 0 are sent,
						// others are ignored without a message.
						var count = countString.ToInt(1);


						if (count > 0)
						{
							// The completion callback reopens this menu so the title shows the new
							// count.
							testingModule.AddDailyMissionObjectiveCount(missionName, count, () => PopupDailyMissionSubMenu(missionName));
							FlashResultText();
						}
					}));

					items.Add(TestMenuItemButton.CreateButton("Clear", Color.green, () => {
						// Clear adds the full objective count regardless of current progress.
						testingModule.AddDailyMissionObjectiveCount(missionName, mission.Data.ObjectiveCount, () => PopupDailyMissionSubMenu(missionName));
						FlashResultText();
					}));
				}

				items.Add(TestMenuItemSeparator.CreateSeparator(10f));
				
			}

			items.Add(TestMenuItemButton.CreateButton("Reset All Daily Mission", Color.cyan, () => {
				testingModule.ResetDailyMission();
				FlashResultText();
			}));

			items.Add(TestMenuItemButton.CreateButton("Receive Daily Reward", Color.green, () => {
				testingModule.ReceiveDailyReward();
				FlashResultText();
			}));

			ResetSubMenu("Daily Mission", items);
			subMenu.SetActive(true);
		}

		/// <summary>
		/// Lists one entry per objective of every event quest whose group is linked from a current
		/// news item; without EventNewsModule it only flashes a message and the panel is not
		/// opened.
		/// </summary>
		void PopupEventQuestSubMenu()
		{
			var eventNewsModule = GameSystem.FindModule<EventNewsModule>();
			if (eventNewsModule == null)
			{
				FlashResultText("Event News Module Not Exists", 1f);
				return;
			}

			var eventQuestList = new List<string>();
			var eventNewsItems = eventNewsModule.GetEventNewsItems();
			foreach (var newsItem in eventNewsItems)
			{
				if (EventQuestDataRepository.EventQuestGroupDatas.TryGetValue(newsItem.LinkTarget, out var group))
				{
					var groupName = LocalizationDataRepository.TranslateText(group.TitleKey);
					var questList = EventQuestDataRepository.EventQuestDatas.Values.Where(x => x.Group == group.Name);
					foreach (var eventQuestData in questList)
					{
						var questName = LocalizationDataRepository.TranslateText(eventQuestData.TitleKey);
						foreach (var objectiveData in eventQuestData.ObjectiveDatas)
						{
							// The translated objective description is a format string filled with
							// the count, target text and condition text.
							var objDescKey = LocalizationDataRepository.TranslateText(MissionObjectiveDataRepository.GetObjectiveDescKey(objectiveData.Type));
							var targetDesc = MissionTargetDataRepository.GetTargetDesc(objectiveData.Type, objectiveData.Target);
							var conditionDesc = MissionTargetDataRepository.GetConditionDesc(objectiveData.Type, objectiveData.Condition);
							var objDesc = string.Format(objDescKey, objectiveData.Count, targetDesc, conditionDesc);
							// Entry fields joined by '*': translated group, quest and objective
							// text for display, then group, quest name, objective type and target
							// that the callback reads back at indexes 3 to 6.
							var entry = $"{groupName}*{questName}*{objDesc}*{eventQuestData.Group}*{eventQuestData.Name}*{objectiveData.Type}*{objectiveData.Target}";
							eventQuestList.Add(entry);
						}
					}
				}
			}

			var items = new List<TestMenuItemBase>
			{
				TestMenuItemForm.CreateFormWithDropdownAndInputField("Clear Event Quest", eventQuestList, "count", "Clear", Color.yellow, (value, countString) =>
				{
					// The count must parse and be at least 1.
					if (!int.TryParse(countString, out var count) || count < 1)
					{
						FlashResultText("Invalid Count!", 1f);
						return;
					}

					var values = value.Split(new[] { '*' });
					// An empty target field is sent as null.
					string target = !values[6].IsNullOrEmpty() ? values[6] : null;

					// Passing PopupEventQuestSubMenu as the completion callback rebuilds the menu
					// after the server applies the count.
					testingModule.AddQuestObjectiveCount(values[3], values[4], (ObjectiveType)Enum.Parse(typeof(ObjectiveType), values[5]), target, count, PopupEventQuestSubMenu);

					FlashResultText();
				}),
				TestMenuItemButton.CreateButton("Reset Event Quest", Color.cyan, () => {
					testingModule.ResetEventQuest();
					FlashResultText();
				})
			};

			ResetSubMenu("Event Quest", items);
			subMenu.SetActive(true);
		}

		void PopupMoneySubMenu()
		{
			// Raw values of all money types except "None" feed the dropdown and the Clear All
			// loop.
			var moneyTypes = EvtaRel.EnumImpl<MoneyType>.Values.Select(x => x.RawValue).ToList();
			moneyTypes.Remove("None");

			// Sets a balance by sending the difference: with 300 held, a target of 100 consumes
			// 200 and a target of 500 adds 200; an equal target returns without flashing. A
			// negative or unparsable amount is rejected.
			TestMenuItemForm moneySetForm = TestMenuItemForm.CreateFormWithDropdownAndInputField("Money Amount", moneyTypes, "Amount", "Set", Color.green, (moneyType, amountString) => {
				if (int.TryParse(amountString, out var amount) == false || amount < 0)
				{
					FlashResultText("Invalid Amount", .5f);
					return;
				}

				var getMoneyQuery = new MoneyModule.GetMoneyQuery(moneyType);
				if (getMoneyQuery.Query())
				{
					var currentMoney = getMoneyQuery.Money;
					if (amount < currentMoney)
					{
						testingModule.ConsumeMoney(moneyType, currentMoney - amount);
					}
					else if(amount > currentMoney)
					{
						testingModule.AddMoney(moneyType, amount - currentMoney);
					}
					else
					{
						return;
					}
				}

				FlashResultText();
			});

			// When the selection changes, the input is prefilled with the current balance of the
			// newly selected type, read from the caption text.
			moneySetForm.Dropdown.onValueChanged.AddListener(index => {
				var value = moneySetForm.Dropdown.captionText.text;
				var getMoneyQuery = new MoneyModule.GetMoneyQuery(value);
				if (getMoneyQuery.Query())
				{
					moneySetForm.InputField.text = getMoneyQuery.Money.ToString();
				}
			});

			// Adds a fixed amount of one money type; the quick buttons below use it.
			Action<MoneyType, int> addMoneyAndFlashResult = (moneyType, amount) =>
			{
				testingModule.AddMoney(moneyType.ToString(), amount);
				FlashResultText();
			};

			var items = new List<TestMenuItemBase>
			{
				moneySetForm,

				TestMenuItemSeparator.CreateSeparator(10f),
				TestMenuItemButton.CreateButton("+10000 Gold", Color.yellow, () => addMoneyAndFlashResult(MoneyType.Gold, 10000)),
				TestMenuItemButton.CreateButton("+1000 Gem", Color.yellow, () => addMoneyAndFlashResult(MoneyType.Gem, 1000)),
				TestMenuItemButton.CreateButton("+5000 SpecialOps", Color.yellow, () => addMoneyAndFlashResult(MoneyType.SpecialMission, 5000)),
				TestMenuItemButton.CreateButton("+4000 Challenge", Color.yellow, () => addMoneyAndFlashResult(MoneyType.RChallenge, 4000)),
				TestMenuItemButton.CreateButton("+3000 Arena", Color.yellow, () => addMoneyAndFlashResult(MoneyType.Arena, 3000)),
				TestMenuItemButton.CreateButton("+2000 Trial", Color.yellow, () => addMoneyAndFlashResult(MoneyType.Trial, 2000)),
				TestMenuItemButton.CreateButton("+5 Instant Complete Ticket", Color.yellow, () => addMoneyAndFlashResult(MoneyType.InstantCompleteTicket, 5)),
				TestMenuItemButton.CreateButton("+5 Horde Mode Entrance Ticket", Color.yellow, () => addMoneyAndFlashResult(MoneyType.InfinityEntranceTicket, 5)),
				TestMenuItemButton.CreateButton("+5 All Particles", Color.yellow, () => {
					testingModule.AddMoney(MoneyType.CommonParticle.ToString(), 5);
					testingModule.AddMoney(MoneyType.UncommonParticle.ToString(), 5);
					testingModule.AddMoney(MoneyType.RareParticle.ToString(), 5);
					testingModule.AddMoney(MoneyType.EpicParticle.ToString(), 5);
					FlashResultText();
				}),
				TestMenuItemButton.CreateButton("+5 All ChestKey", Color.yellow, () => {
					// Adds 5 to every money type whose raw value contains "Chest".
					foreach (var moneyType in MoneyType.Values.Where(x => x.RawValue.Contains("Chest")))
						testingModule.AddMoney(moneyType.ToString(), 5);
					FlashResultText();
				}),

				TestMenuItemButton.CreateButton("Clear All Money", Color.red, () => {
					// Consumes the full balance of every listed type that reports more than 0.
					foreach (var moneyType in moneyTypes)
					{
						var getMoneyQuery = new MoneyModule.GetMoneyQuery(moneyType);
						if (getMoneyQuery.Query() && getMoneyQuery.Money > 0)
						{
							testingModule.ConsumeMoney(moneyType, getMoneyQuery.Money);
						}
					}
					FlashResultText();
				})
			};

			ResetSubMenu("Money", items);
			subMenu.SetActive(true);
		}

		/// <summary>
		/// Exp buttons add fixed amounts; Set Level either adds the exp needed to reach a higher
		/// level or calls SetUserLevel directly for the same or a lower level.
		/// </summary>
		void PopupExpLevelSubMenu()
		{
			Action<int> addExpAndFlashResult = amount => {
				testingModule.AddUserExp(amount);
				FlashResultText();
			};
			Action addAllTitle = () => {
				testingModule.AddAllTitle();
				FlashResultText();
			};

			var items = new List<TestMenuItemBase>
			{
				TestMenuItemButton.CreateButton("Get All Title", Color.red, addAllTitle),
				TestMenuItemButton.CreateButton("+5 exp", Color.yellow, () => addExpAndFlashResult(5)),
				TestMenuItemButton.CreateButton("+20 exp", Color.yellow, () => addExpAndFlashResult(20)),
				TestMenuItemButton.CreateButton("+100 exp", Color.yellow, () => addExpAndFlashResult(100)),
				TestMenuItemButton.CreateButton("+1000 exp", Color.yellow, () => addExpAndFlashResult(1000)),
				TestMenuItemButton.CreateButton("+5000 exp", Color.yellow, () => addExpAndFlashResult(5000)),
				TestMenuItemButton.CreateButton("Add exp just before level up", Color.yellow, testingModule.AddUserExpJustBeforeLevelUp),
				TestMenuItemForm.CreateFormWithInputField("Set Level", "Level...", "Set", Color.yellow, value => {
					// Negative or unparsable levels are rejected; 0 passes this check and goes to
					// SetUserLevel.
					if (int.TryParse(value, out var level) == false || level < 0)
					{
						FlashResultText("Invalid Value!", 1f);
						return;
					}

					var levelTableData = LevelTableData.GetLevelTableData();
					// Levels above MaxUserLevel are refused with a message showing the maximum.
					if (level > levelTableData.MaxUserLevel)
					{
						FlashResultText($"Max Level : {levelTableData.MaxUserLevel}", 1f);
						return;
					}

					var userLevelModule = GameSystem.FindModule<UserLevelDataModule>();
					var currentLevel = userLevelModule.Level;
					if (level > currentLevel)
					{
						// Exp needed is what remains in the current level's requiredExp plus
						// requiredExp of each level from current+1 to target-1; at level 3 with 40
						// exp, table[3]=100 and table[4]=150, a target of 5 needs 60+150=210. The
						// sum stops at the first level missing from the table.
						var needExp = levelTableData.levelTable[currentLevel].requiredExp - userLevelModule.Exp;
						for (var i = currentLevel + 1; i < level; i++)
						{
							if (levelTableData.levelTable.ContainsKey(i))
							{
								needExp += levelTableData.levelTable[i].requiredExp;
							}
							else
							{
								break;
							}
						}

						// Nothing is sent when the computed amount is not positive.
						if (needExp > 0)
						{
							testingModule.AddUserExp(needExp);
							FlashResultText();
						}
					}
					else
					{
						testingModule.SetUserLevel(level);
						FlashResultText();
					}
				})
			};

			ResetSubMenu("Exp & Level", items);
			subMenu.SetActive(true);
		}

		/// <summary>
		/// Builds dropdown sources: fixed progress, type and season strings, rarity raw values, and
		/// three maps from display name to internal card name.
		/// </summary>
		void PopupCardSubMenu()
		{
			var progressTypes = new List<string>
			{
				"Completed",
				"Testing"
			};

			var cardTypes = new List<string>
			{
				"Character",
				"Action"
			};

			var rarities = EvtaRel.EnumImpl<EvtaRel.CardRarity>.Values.Select(x => x.RawValue).ToList();

			var seasons = new List<string>
			{
				"G1",
				"G2",
				"G3"
			};

			Dictionary<string, string> cardNameDictionary = new Dictionary<string, string>();

			// Translated names become keys; a name already present, or a null translation, gets
			// "(internal name)" appended, so a second card translating to "X" becomes "X(name)"
			// and a null translation becomes "(name)".
			foreach (var cardData in CardDataRepository.GetAllCard())
			{
				var translatedCardName = LocalizationDataRepository.TranslateText(cardData.currentAliasKey);
				if (translatedCardName == null || cardNameDictionary.ContainsKey(translatedCardName))
				{
					translatedCardName = translatedCardName + "(" + cardData.name + ")";
				}

				cardNameDictionary.Add(translatedCardName, cardData.name);
			}

			Dictionary<string, string> myCardNameDictionary = new Dictionary<string, string>();
			var cardModule = GameSystem.FindModule<CardModule>();
			// Owned cards are mapped only when CardModule is registered; otherwise the card-level
			// controls below work on an empty list.
			if (cardModule != null)
			{
				foreach (var cardData in cardModule.GetAllCards())
				{
					var cardName = cardData.cardName.RawValue;
					var cardTable = CardDataRepository.GetCardData(cardName);
					var translatedCardName = LocalizationDataRepository.TranslateText(cardTable.currentAliasKey);
					if (translatedCardName == null || myCardNameDictionary.ContainsKey(translatedCardName))
					{
						translatedCardName = translatedCardName + "(" + cardTable.name + ")";
					}

					myCardNameDictionary.Add(translatedCardName, cardName);
				}
			}

			Dictionary<string, string> leaderNameDictionary = new Dictionary<string, string>(); ;
			// Leaders use the same naming rule, with names resolved through their card data.
			foreach (var leaderData in LeaderDataRepository.GetAllLeader())
			{
				var cardName = leaderData.Name;
				var cardTable = CardDataRepository.GetCardData(cardName);
				var translatedCardName = LocalizationDataRepository.TranslateText(cardTable.currentAliasKey);
				if (translatedCardName == null || leaderNameDictionary.ContainsKey(translatedCardName))
				{
					translatedCardName = translatedCardName + "(" + cardName + ")";
				}

				leaderNameDictionary.Add(translatedCardName, cardName);
			}

			var items = new List<TestMenuItemBase>
			{
				TestMenuItemForm.CreateFormWithFilterDropdown("Add Card (By Name)", cardNameDictionary.Keys.ToList(), "Add", Color.yellow, alias =>
				{
					// Selecting a name adds one copy of that card; unknown names add nothing but
					// still flash.
					if (cardNameDictionary.TryGetValue(alias, out var name))
						testingModule.AddSortedCards(new List<string> { name }, 1);

					FlashResultText();
				}),
				TestMenuItemForm.CreateFormWithDropdownAndInputField("Add Cards (By Progress)", progressTypes, "amount", "Add", Color.yellow, (selected, amountString) =>
				{
					// Amount is optional and defaults to 1; if given it must parse to a positive
					// int.
					var amount = 1;
					if (!amountString.IsNullOrEmpty())
					{
						if (!int.TryParse(amountString, out amount) || amount <= 0)
						{
							FlashResultText("Invalid amount!", 1f);
							return;
						}
					}

					// The selected string must match a Progress enum name or Enum.Parse throws.
					var progress = (EvtaRel.Data.Progress)Enum.Parse(typeof(Progress), selected);
					var cardNames = CardDataRepository.GetAllCardNamesbyProgress(progress);
					if (cardNames.IsEmpty())
					{
						FlashResultText("No Cards To Add!", 1f);
						return;
					}
					testingModule.AddSortedCards(cardNames, amount);
					FlashResultText();
				}),
				TestMenuItemForm.CreateFormWithDropdownAndInputField("Add Cards (By Rarity)", rarities, "amount", "Add", Color.yellow, (selected, amountString) =>
				{
					var amount = 1;
					if (!amountString.IsNullOrEmpty())
					{
						if (!int.TryParse(amountString, out amount) || amount <= 0)
						{
							FlashResultText("Invalid amount!", 1f);
							return;
						}
					}

					var rarity = EvtaRel.EnumImpl<EvtaRel.CardRarity>.FromRawValue(selected);
					// Rarity is matched by converting the raw value back to the enum.
					var cardNames = CardDataRepository.GetAllCard().Where(x => x.rarity == rarity).Select(x => x.name).ToList();

					if (cardNames.IsEmpty())
					{
						FlashResultText("No Cards To Add!", 1f);
						return;
					}

					testingModule.AddSortedCards(cardNames, amount);
					FlashResultText();
				}),
				TestMenuItemForm.CreateFormWithDropdownAndInputField("Add Cards (By Season)", seasons, "amount", "Add", Color.yellow, (selected, amountString) =>
				{
					var amount = 1;
					if (!amountString.IsNullOrEmpty())
					{
						if (!int.TryParse(amountString, out amount) || amount <= 0)
						{
							FlashResultText("Invalid amount!", 1f);
							return;
						}
					}

					// Season is matched by plain string equality with each card's season.
					var cardNames = CardDataRepository.GetAllCard().Where(x => x.season == selected).Select(x => x.name).ToList();

					if (cardNames.IsEmpty())
					{
						FlashResultText("No Cards To Add!", 1f);
						return;
					}

					testingModule.AddSortedCards(cardNames, amount);
					FlashResultText();
				}),
				TestMenuItemForm.CreateFormWithDropdownAndInputField("Add Cards (By Type)", cardTypes, "amount", "Add", Color.yellow, (selected, amountString) =>
				{
					var amount = 1;
					if (!amountString.IsNullOrEmpty())
					{
						if (!int.TryParse(amountString, out amount) || amount <= 0)
						{
							FlashResultText("Invalid amount!", 1f);
							return;
						}
					}

					var cardNames = new List<string>();
					// An unmatched selection leaves the list empty, which reports "No Cards To
					// Add!".
					switch (selected)
					{
						case "Character":
							cardNames = CardDataRepository.GetAllCharacterCardNames();
							break;
						case "Action":
							cardNames = CardDataRepository.GetAllActionCardNames();
							break;
					}

					if (cardNames.IsEmpty())
					{
						FlashResultText("No Cards To Add!", 1f);
						return;
					}

					testingModule.AddSortedCards(cardNames, amount);
					FlashResultText();
				}),
				TestMenuItemForm.CreateFormWithFilterDropdown("Add Leader (By Name)", leaderNameDictionary.Keys.ToList(), "Add", Color.yellow, alias =>
				{
					if (leaderNameDictionary.TryGetValue(alias, out var name))
						testingModule.AddLeader(name);

					FlashResultText();
				}),
				TestMenuItemButton.CreateButton("Get Complete Leaders", Color.yellow, () => {
					testingModule.AddCompletedLeader();
					FlashResultText();
				}),
				TestMenuItemButton.CreateButton("Card Renewal Cheat", Color.yellow, () => {
					testingModule.ClearCardGrind();
					FlashResultText();
				}),

				TestMenuItemSearchForm.CreateWithInputField("Set My Card Level", myCardNameDictionary.Keys.ToList(), "level", "Set", Color.yellow, (alias, levelString) =>
				{
					// Level must parse to a positive int; a name not found in the owned-card map
					// sends nothing but still flashes.
					if (int.TryParse(levelString, out var level) == false || level <= 0)
					{
						FlashResultText("Invalid level!", 1f);
						return;
					}

					if (myCardNameDictionary.TryGetValue(alias, out var name))
						testingModule.SetCardLevel(name, level);

					FlashResultText();
				}),

				TestMenuItemButton.CreateButton("Set my cards as max level", Color.yellow, () => {
					// Sends one SetCardLevel call per owned card, using each card's maxCardLevel.
					foreach (var cardName in myCardNameDictionary.Values)
					{
						var cardData = CardDataRepository.GetCardData(cardName);
						var maxLevel = cardData.maxCardLevel;
						testingModule.SetCardLevel(cardName, maxLevel);
					}

					FlashResultText();
				}),

				TestMenuItemButton.CreateButton("Set my deck as max level", Color.yellow, () => {
					var deckModule = GameSystem.FindModule<DeckModule>();

					// Same as above, limited to cards in the current deck.
					foreach (var c in deckModule.CurrentDeckInfo.Cards)
					{
						var cardData = CardDataRepository.GetCardData(c.CardName);
						testingModule.SetCardLevel(c.CardName, cardData.maxCardLevel);
					}

					FlashResultText();
				})
			};

			ResetSubMenu("Card & Leader", items);
			subMenu.SetActive(true);
		}

		/// <summary>
		/// Both buttons replay the stored JSON duel, differing only in the player number passed.
		/// </summary>
		void PopupReplaySubMenu()
		{
			var items = new List<TestMenuItemBase>
			{
				TestMenuItemButton.CreateButton("Replay Duel(P1)", Color.yellow, () => {
					DuelSnapshot.ReplayJsonDuel(PlayerNo.Player1);
				}),
				TestMenuItemButton.CreateButton("Replay Duel(P2)", Color.yellow, () => {
					DuelSnapshot.ReplayJsonDuel(PlayerNo.Player2);
				})
			};

			ResetSubMenu("Dev Mode", items);
			subMenu.SetActive(true);
		}

		/// <summary>
		/// Starts blitz stages by fixed stage IDs or switches the app state through MVStateModule
		/// messages.
		/// </summary>
		void PopupDevModeSubMenu()
		{
			var items = new List<TestMenuItemBase>
			{
				TestMenuItemButton.CreateButton("Blitz PVE", Color.cyan, () => {
					var blitzData = BlitzModeDataRepository.GetStageData(700000);
					DuelFactory.CreateDuel(blitzData);
				}),
				TestMenuItemButton.CreateButton("Blitz PVE(Script 700001)", Color.cyan, () => {
					var blitzData = BlitzModeDataRepository.GetStageData(700001);
					DuelFactory.CreateDuel(blitzData);
				}),
				TestMenuItemButton.CreateButton("Blitz PVE(Script 700002)", Color.cyan, () => {
					var blitzData = BlitzModeDataRepository.GetStageData(700002);
					DuelFactory.CreateDuel(blitzData);
				}),
				TestMenuItemButton.CreateButton("Enter EliminationHome", Color.cyan, () =>
				{
					new MVStateModule.SwitchToContentsDeckEditor { DeckType = DeckType.Elimination }.Dispatch();
				}),
				TestMenuItemButton.CreateButton("Enter Roguelike Mode", Color.cyan, () => {
					new MVStateModule.SwitchToRoguelike().Dispatch();
				}),
				TestMenuItemButton.CreateButton("Enter BlitzHome", Color.cyan, () => {
					new MVStateModule.SwitchToState(MVStateModule.State.Blitz).Dispatch();
				})
			};

			ResetSubMenu("Dev Mode", items);
			subMenu.SetActive(true);
		}

		/// <summary>
		/// Opens the deck-select popup; on select the current deck becomes the scripted deck, is
		/// saved as the recent PVE deck, and the AI practice duel starts.
		/// </summary>
		void PopupAIPracticeSubMenu()
		{
			new ModalModule.OpenDeckSelectPopup()
			{
				OnClickSelect = delegate {
					var deck = GameSystem.FindModule<DeckModule>();
					deck.ScriptedDeckInfo = deck.CurrentDeckInfo;
					RecentDeckHandler.SaveCurrentDuel(deck.ScriptedDeckInfo, DuelType.PVE);

					DuelFactory.CreateDuel(JoinBattleLineModule.TUTORIAL_AI_PRACTICE_ID);
				}
			}.Dispatch();
		}

		void PopupHordeModeSubMenu()
		{
			// Dropdown keys are "Wave n" for stages with a nonzero chapter and "Tutorial n"
			// otherwise; ToDictionary throws if two stages produce the same key.
			var stageDatas = InfinityModeDataRepository.GetStageDatas().ToDictionary(x => x.Chapter != 0 ? "Wave " + x.Number : "Tutorial " + x.Number, x => x);

			var items = new List<TestMenuItemBase>
			{
				TestMenuItemForm.CreateFormWithDropdown("Select Stages", stageDatas.Keys.ToList(), "Start", Color.green, stageName => {
					// Pops pending infinity rewards before the server-side reset.
					MailModule.GetInstance().PopInfinityRewards();

					var rpc = GameSystem.FindModule<RPCModule>();
					// Forces the server to reset infinity progress first; the chosen stage starts
					// only inside the success callback, and failures are logged with the server
					// message.
					rpc.Testing.ForceResetInfinityAsync(delegate(Testing_ForceResetInfinity.Ret result) {
						//강제 진행 초기화
						var stageData = stageDatas[stageName];
						var chapterData = InfinityModeDataRepository.GetChapterDataByStageId(stageData.ID);
						// The first stage of its chapter starts directly; any other stage first
						// has story progress set to its ID minus 1, and the duel starts in that
						// call's success callback.
						if (chapterData.StageIDFrom == stageData.ID) {
							var rawStageData = InfinityModeDataRepository.GetStageData(stageData.ID);
							DuelFactory.CreateDuel(rawStageData);
						}
						else {
							//리셋 후 스모크 스토리 진행도 강제설정
							var smokedProgress = stageData.ID - 1;
							rpc.Testing.SetStoryProgressAsync(StageType.Infinity, smokedProgress.ToString(), delegate(ClientMV.Protocol.Testing_SetStoryProgress.Ret result2) {
								var rawStageData = InfinityModeDataRepository.GetStageData(stageData.ID);
								DuelFactory.CreateDuel(rawStageData);
							}, (result2) => {
								Trace.Error("SetStoryProgressAsync is Failed:" + result2.msg);
							});
						}
					}, (result) => {
						Trace.Error("ForceResetInfinityAsync is Failed:" + result.msg);
					});
				}),

				TestMenuItemSeparator.CreateSeparator(10f),

				TestMenuItemButton.CreateButton("Toggle RefreshMode", Color.yellow, () =>
				{
					// Only acts when the FeatureMatrix config is "Dev"; otherwise the button does
					// nothing and shows no message.
					if (GameSystem.Config.Get("FeatureMatrix") == "Dev")
					{
						// Flips the stored boolean (default false) and shows "On" or "Off".
						var cur = GameSystem.Config.GetBool("Defence_ScriptLoadingMode", false);
						var next = !cur;
						GameSystem.Config.SetBool("Defence_ScriptLoadingMode", next);
						FlashResultText(next ? "On" : "Off");
					}
				}),
				TestMenuItemText.CreateText("해당 기능을 켜면 수정한 스크립트를 즉각 반영합니다.\n대신 스테이지를 시작할 때 로딩시간이 발생합니다.\n시연할 때는 기능을 꺼주세요."),
				TestMenuItemButton.CreateButton("Reset All Horde Stages", Color.red, ResetInfinityMode)
			};

			ResetSubMenu("HordeMode", items);
			subMenu.SetActive(true);
		}

		/// <summary>
		/// Shows a drop reward table for one duel type in a large text item and lets it be reset;
		/// only duel types with drop reward available are listed, and the first one is rendered at
		/// once, so the list must not be empty.
		/// </summary>
		void PopupDropRewardTablePopup()
		{
			var duelTypes = new List<string>();

			foreach (var duelType in Enum.GetValues(typeof(DuelType)).Cast<DuelType>())
				if (DropRewardHelper.IsDropRewardAvailable(duelType))
					duelTypes.Add(duelType.ToString());


			// Rarities in the order their rows are printed.
			var rarityList = new List<CardRarity>()
			{
				CardRarity.Common,
				CardRarity.Uncommon,
				CardRarity.Rare,
				CardRarity.Epic,
				CardRarity.Legendary
			};

			// The text item is restyled to a fixed 420x360 box with 36pt centred text, with best
			// fit turned off.
			var textItem = TestMenuItemText.CreateText(string.Empty);
			var text = textItem.GameObject.GetComponentInChildren<Text>();
			text.fontSize = 36;
			text.resizeTextForBestFit = false;
			text.alignment = TextAnchor.MiddleCenter;
			textItem.GameObject.GetComponent<RectTransform>().sizeDelta = new Vector2(420, 360);

			// Writes a rich-text header legend, then one row per rarity: the first two letters of
			// its name followed by one coloured glyph per drop slot, for example "Co G E -" for
			// gold, exp and empty slots.
			Action<DuelType> refreshText = duelType =>
			{
				var sb = new StringBuilder($"{duelType.ToString()}\n\n");
				sb.Append("<color=#ffff00>G</color>:Gold/");
				sb.Append("<color=#33aaff>E</color>:Exp/");
				sb.Append("<color=#ff6600>L</color>:Legend/\n");
				sb.Append("<color=#008800>R</color>:Random/");
				sb.Append("<color=#00ff00>C</color>:Card\n\n");

				var dropRewardData = DropRewardHelper.GetDropRewardData(duelType);

				foreach (var rarity in rarityList)
				{
					sb.Append(rarity.ToString().FromLeft(2));
					sb.Append(' ');

					// A duel type with no data, or no entry for this rarity, prints a dashed row
					// instead.
					if (dropRewardData == null || !dropRewardData.ContainsKey(rarity))
					{
						sb.Append("-------------\n");
						continue;
					}
					for (int i = 0; i < dropRewardData[rarity].Count; i++)
					{
						switch (dropRewardData[rarity][i].DropType)
						{
							case DuelDropType.Gold: sb.Append("<color=#ffff00>G</color> "); break;
							case DuelDropType.Exp: sb.Append("<color=#33aaff>E</color> "); break;
							case DuelDropType.Legendary: sb.Append("<color=#ff6600>L</color> "); break;
							case DuelDropType.Random: sb.Append("<color=#008800>R</color> "); break;
							case DuelDropType.Self: sb.Append("<color=#00ff00>C</color> "); break;
							case DuelDropType.Empty: sb.Append("<color=#555555>-</color> "); break;
							// Any drop type not in this switch throws.
							default: throw new ArgumentOutOfRangeException();
						}
					}

					sb.Append('\n');
				}

				textItem.SetText(sb.ToString());
			};

			var items = new List<TestMenuItemBase>
			{
				TestMenuItemForm.CreateFormWithDropdown("DuelType to Reset Drop Table", duelTypes, "Reset", Color.red, (duelTypeString) =>
				{
					var duelType = (DuelType)Enum.Parse(typeof(DuelType), duelTypeString);
					// The table is redrawn only from the reset callback, so the text shows data
					// after the reset.
					testingModule.ResetDropRewardTable(duelTypeString, () => refreshText(duelType));
				}),
				textItem
			};

			// Renders the first listed duel type before the panel opens.
			refreshText((DuelType)Enum.Parse(typeof(DuelType), duelTypes[0]));

			(items[0] as TestMenuItemForm).Dropdown.onValueChanged.AddListener((index) =>
			{
				// Dropdown index matches duelTypes because the options were built from that list
				// in order.
				var duelType = (DuelType)Enum.Parse(typeof(DuelType), duelTypes[index]);
				refreshText(duelType);
			});

			ResetSubMenu("DropReward", items);
			subMenu.SetActive(true);
		}

		/// <summary>
		/// One button per HapticTypes value; each lambda captures its own loop variable, since a
		/// foreach variable is new on every pass.
		/// </summary>
		void PopupVibrationSubMenu()
		{
			var items = new List<TestMenuItemBase>();
			foreach (HapticTypes targetHaptic in Enum.GetValues(typeof(HapticTypes)))
			{
				items.Add(TestMenuItemButton.CreateButton(
					targetHaptic.ToString(),
					Color.yellow,
					() =>
					{
						VibrationModule.VibrateDevice(targetHaptic, VibrationModule.VibrationConfig.Etc);
					}));
			}

			ResetSubMenu("VibrationTest", items);
			subMenu.SetActive(true);
		}

		/// <summary>
		/// Moves left with wraparound: with 3 languages, index 0 goes to 2. Only the label changes.
		/// </summary>
		[Handler("Test/Change Language Left")]
		void OnChangeLanguageLeftButton(MVUIInputModule.MVUIClick msg)
		{
			languageListIndex--;
			if (languageListIndex < 0)
				languageListIndex = languageList.Count - 1;

			var language = languageList[languageListIndex];
			changeLanguageText.CheckDefaultFont().text = string.Format("{0}\nChange Language", language.ToString());
		}

		/// <summary>
		/// Moves right with wraparound: with 3 languages, index 2 goes to 0.
		/// </summary>
		[Handler("Test/Change Language Right")]
		void OnChangeLanguageRightButton(MVUIInputModule.MVUIClick msg)
		{
			languageListIndex++;
			if (languageListIndex >= languageList.Count)
				languageListIndex = 0;

			var language = languageList[languageListIndex];
			changeLanguageText.CheckDefaultFont().text = string.Format("{0}\nChange Language", language.ToString());
		}

		/// <summary>
		/// Stores the enum's int value under "TargetLanguage", saves PlayerPrefs to disk and sets
		/// the repository's target language.
		/// </summary>
		[Handler("Test/Change Language")]
		void OnChangeLanguageButton(MVUIInputModule.MVUIClick msg)
		{
			var language = languageList[languageListIndex];

			PlayerPrefs.SetInt("TargetLanguage", (int)language);
			PlayerPrefs.Save();
			LocalizationDataRepository.TargetLanguage = language;
			FlashResultText();

			Debug.Log("언어 변경: " + language);
		}

		/// <summary>
		/// The modal is destroyed through ModalModule rather than directly.
		/// </summary>
		[Handler("Test/Close Test Menu")]
		void OnCloseTestMenu(MVUIInputModule.MVUIClick msg)
		{
			new ModalModule.DestroyModalInstanceMessage { Target = gameObject }.Dispatch();
		}

		/// <summary>
		/// Hides the panel; its items stay until the next ResetSubMenu.
		/// </summary>
		[Handler("Test/Close Test Sub Menu")]
		void OnCloseTestSubMenu(MVUIInputModule.MVUIClick msg)
		{
			subMenu.SetActive(false);
		}

		/// <summary>
		/// Asks for confirmation; on confirm it dispatches the unregister message, deletes all
		/// PlayerPrefs (stored language and UnlockSkip included), deletes snapshot data and quits.
		/// Application.Quit has no effect in the Unity editor.
		/// </summary>
		void DeletePlayer()
		{
			SoundModule.PlayUISound(UISound.Click);

			new ModalModule.OpenDialogueMessage {
				Color = FrameColor.Red,
				Description = "DELETE PLAYER?",
				ConfirmText = "OK",
				CancelText = "Cancel",
				OnConfirmAction = delegate {
					new Melvezo.ToyModule.UnRegisterToyDev().Dispatch();
					PlayerPrefs.DeleteAll();
					DuelSnapshot.DeleteData();

					Application.Quit();
				}
			}.Dispatch();
		}

		void RestartGame()
		{
			IxmeZa.RestartManager.Restart();
			FlashResultText();
		}

		void RemoveHQBundles()
		{
			GameSystem.FindModule<AssetBundleModule>().RemoveAllAdditional_DebugOnly();
			FlashResultText();
		}

		/// <summary>
		/// Does nothing if MailModule is not registered; otherwise the message flashes only in the
		/// cleanup callback.
		/// </summary>
		void ClearMailList()
		{
			var module = GameSystem.FindModule<MailModule>();
			if (module != null)
			{
				module.CleanUpMailList(() => FlashResultText());
			}
		}

		void ResetShop()
		{
			testingModule.ForceRefreshShop();
			FlashResultText();
		}

		/// <summary>
		/// Writes UnlockSkip as 1 and unregisters the unlock controller if present;
		/// RegisterUnlockController below reverses both.
		/// </summary>
		void ClearUnlock()
		{
			PlayerPrefs.SetInt("UnlockSkip", 1);
			PlayerPrefs.Save();

			var module = GameSystem.FindModule<UnlockController>();
			if (module != null)
			{
				GameSystem.UnregisterModule(module);
			}
			FlashResultText();
		}

		/// <summary>
		/// Writes UnlockSkip as -1, registers the controller if missing, and asks it to recompute
		/// unlocks.
		/// </summary>
		void RegisterUnlockController()
		{
			PlayerPrefs.SetInt("UnlockSkip", -1);
			PlayerPrefs.Save();

			var module = GameSystem.FindModule<UnlockController>();
			if (module == null)
			{
				GameSystem.RegisterModule(new UnlockController(), ModulePriority.Default);
			}

			new UnlockMessage.UpdateUnlock().Dispatch();
			FlashResultText();
		}

		/// <summary>
		/// Same registration as the tutorial menu performs on open; no result text is shown.
		/// </summary>
		void RegisterTutorialModule()
		{
			var tutorialModule = GameSystem.FindModule<TutorialModule>();
			if (tutorialModule == null)
			{
				GameSystem.RegisterModule(new TutorialModule(), ModulePriority.Default);
			}
		}

		/// <summary>
		/// Resets the tutorial shop state and clears the purchase record for "TutorialRandomBox".
		/// </summary>
		void ResetTutorialShopProduct()
		{
			new TutorialModule.DebugShopResetCall().Dispatch();
			testingModule.ClearShopPurchaseRecord("TutorialRandomBox");
		}

		/// <summary>
		/// Sets the campaign and both special-ops progress keys to their last stage IDs;
		/// ResetAllStages sets the same keys to their first IDs.
		/// </summary>
		void ClearAllStages()
		{
			testingModule.SetStoryProgress("story", CampaignStageDataManager.GetLastStageID());
			testingModule.SetStoryProgress("special", SpecialMissionDataManager.GetLastStageID(StageDifficulty.Normal));
			testingModule.SetStoryProgress("special_hard", SpecialMissionDataManager.GetLastStageID(StageDifficulty.Hard));
			FlashResultText();
		}

		void ResetAllStages()
		{
			testingModule.SetStoryProgress("story", CampaignStageDataManager.GetFirstStageID());
			testingModule.SetStoryProgress("special", SpecialMissionDataManager.GetFirstStageID(StageDifficulty.Normal));
			testingModule.SetStoryProgress("special_hard", SpecialMissionDataManager.GetFirstStageID(StageDifficulty.Hard));
			FlashResultText();
		}

		/// <summary>
		/// A value of -1 from ToInt marks an unparsable ID, and the call is dropped without a
		/// message.
		/// </summary>
		void ClearCampaignStages(string stageId)
		{
			var id = stageId.ToInt(-1);
			if (id == -1)
				return;

			testingModule.SetStoryProgress("story", id);
			FlashResultText();
		}

		void ResetCampaignStages()
		{
			testingModule.SetStoryProgress("story", CampaignStageDataManager.GetFirstStageID());
			FlashResultText();
		}

		void ClearSpecialOpsStages(string stageId)
		{
			var id = stageId.ToInt(-1);
			if (id == -1)
				return;

			// The stage's own difficulty chooses whether "special_hard" or "special" progress is
			// set.
			var difficulty = SpecialMissionDataManager.GetStageDifficultyByID(id);
			if (difficulty == StageDifficulty.Hard)
			{
				testingModule.SetStoryProgress("special_hard", id);
			}
			else
			{
				testingModule.SetStoryProgress("special", id);
			}

			FlashResultText();
		}

		void ResetSpecialOpsStages()
		{
			testingModule.SetStoryProgress("special", SpecialMissionDataManager.GetFirstStageID(StageDifficulty.Normal));
			testingModule.SetStoryProgress("special_hard", SpecialMissionDataManager.GetFirstStageID(StageDifficulty.Hard));
			FlashResultText();
		}

		/// <summary>
		/// Coroutine that clears trial stages one at a time by playing and finishing each with a
		/// dummy win record and three true flags; for example with last finished 3, target 5 and
		/// keys 1 to 6, it runs 4 then 5, in the table's key order with no sorting here.
		/// </summary>
		IEnumerator ClearOperationStages(string stageIdToClear)
		{
			var qry = new StoryHistoryModule.GetMaxFinishedQuery(DuelType.Trial, StageDifficulty.Normal);
			var lastFinished = qry.Query() ? qry.LastID : 0;

			// If parsing fails, clearTo stays 0 and no stage qualifies.
			int.TryParse(stageIdToClear, out var clearTo);

			var orerationDataList = OperationDataManager.OperationDataTable.Keys.Where(x => x > lastFinished && !(x > clearTo)).ToList();
			foreach (var stageId in orerationDataList)
			{
				if (stageId >= lastFinished)
				{
					var storyModule = GameSystem.FindModule<StoryModule>();
					var deckModule = GameSystem.FindModule<DeckModule>();
					storyModule.Start(DuelType.Trial, StageDifficulty.Normal, stageId, deckModule.CurrentDeckIndex, () =>
					{
						var deckInfo = deckModule.CurrentDeckInfo;
						storyModule.Finish(DuelType.Trial, StageDifficulty.Normal, stageId,
							DuelFinishRecord.CreateDummy(true, EvtaRel.EnumImpl<LeaderName>.FromRawValue(deckInfo.LeaderCard)),
							new List<bool> {true, true, true },
							() => {
								FlashResultText();
								// Every start or finish callback dispatches WaitRPCResultMessage,
								// which the wait below consumes.
								new WaitRPCResultMessage().DispatchResult(true);
							},
							() => {
								new WaitRPCResultMessage().DispatchResult(false);
							});
					}, () => {
						new WaitRPCResultMessage().DispatchResult(false);
					});
				}

				// Waits for that result before the next stage starts; a failed result ends the
				// loop.
				var waitMsg = WaitFor.Message<WaitRPCResultMessage>();
				yield return waitMsg;

				if (!waitMsg.Message.Success)
					break;
			}
		}

		void ResetOperationStages()
		{
			testingModule.ForceResetOperation();
			FlashResultText();
		}
		
		/// <summary>
		/// A value of -1 marks an unparsable ID; otherwise the "blitz" progress key is set to the
		/// chosen ID.
		/// </summary>
		void ClearBlitzTutorial(string stageId)
		{
			var id = stageId.ToInt(-1);
			if (id == -1)
				return;

			testingModule.SetStoryProgress("blitz", id);
			FlashResultText();
		}
		
		void ResetBlitzTutorial()
		{
			// Sets "blitz" progress to the fixed ID 700000.
			testingModule.SetStoryProgress("blitz", 700000);
			FlashResultText();
		}

		void ResetEventMode()
		{
			testingModule.ResetEventMode();
			FlashResultText();
		}

		void ResetInfinityMode()
		{
			testingModule.ForceResetInfinity();
			FlashResultText();
		}
		
		/// <summary>
		/// A competition arena gets the win through testingModule; other arenas get a dispatched
		/// IncreaseWinCall. The result text flashes in both cases.
		/// </summary>
		void IncreaseArenaWin()
		{
			var module = GameSystem.FindModule<RankingArenaModule>();
			if (module.IsCompetitionArena())
			{
				testingModule.IncreaseRankingArenaWin();
			}
			else
			{
				new DuelRankingManagerModule.IncreaseWinCall().Dispatch();
			}
			FlashResultText();
		}

		/// <summary>
		/// Only non-competition arenas receive a lose call; the result text flashes in both cases.
		/// </summary>
		void IncreaseArenaLose()
		{
			var module = GameSystem.FindModule<RankingArenaModule>();
			if (module.IsCompetitionArena())
			{
			}
			else
			{
				new DuelRankingManagerModule.IncreaseLoseCall().Dispatch();
			}
			FlashResultText();
		}

		void ClearArenaRecord()
		{
			new DuelRankingManagerModule.ClearRecordCall().Dispatch();
			FlashResultText();
		}

		void ResetArenaRecentMatch()
		{
			testingModule.ResetRecentArenaMatch();
			FlashResultText();
		}

		/// <summary>
		/// Parses "key/star/..." from the dropdown entry, looks the tier up again and clamps the
		/// star count to its Trophy, so "K/7/N - 7" with Trophy 5 sets 5.
		/// </summary>
		void SetArenaTier(string popupValue)
		{
			var popupValues = popupValue.Split(new[] { '/' });
			var tierName = popupValues[0];
			if (int.TryParse(popupValues[1], out var starCount) == false)
			{
				FlashResultText("Star Count Parse Error", .5f);
				return;
			}

			var tier = DuelPVPTierDataRepository.Find(tierName);
			if (tier == null)
			{
				FlashResultText("PVP Tier Data Not Found", .5f);
				return;
			}

			testingModule.SetRankingPVPTier(tier.Name, Math.Min(tier.Trophy, starCount));
			FlashResultText();
		}

		/// <summary>
		/// Only non-competition blitz arenas receive the win call; the result text flashes in both
		/// cases.
		/// </summary>
		void IncreaseBlitzArenaWin()
		{
			var module = GameSystem.FindModule<BlitzArenaModule>();
			if (module.IsCompetitionArena())
			{
			}
			else
				new BlitzDuelRankingManagerModule.IncreaseBlitzWinCall().Dispatch();
			FlashResultText();
		}

		/// <summary>
		/// Same pattern as the blitz win for losses.
		/// </summary>
		void IncreaseBlitzArenaLose()
		{
			var module = GameSystem.FindModule<BlitzArenaModule>();
			if (module.IsCompetitionArena())
			{
			}
			else
				new BlitzDuelRankingManagerModule.IncreaseBlitzLoseCall().Dispatch();
			FlashResultText();
		}

		void ClearBlitzArenaRecord()
		{
			new BlitzDuelRankingManagerModule.ClearBlitzRecordCall().Dispatch();
			FlashResultText();
		}

		/// <summary>
		/// Same parse-and-clamp as SetArenaTier, using the blitz tier data and setter.
		/// </summary>
		void SetBlitzArenaTier(string popupValue)
		{
			var popupValues = popupValue.Split('/');
			var tierName = popupValues[0];
			if (int.TryParse(popupValues[1], out var starCount) == false)
			{
				FlashResultText("Star Count Parse Error", .5f);
				return;
			}

			var tier = BlitzPVPTierDataRepository.Find(tierName);
			if (tier == null)
			{
				FlashResultText("PVP Tier Data Not Found", .5f);
				return;
			}

			testingModule.SetBlitzRankingPVPTier(tier.Name, Math.Min(tier.Trophy, starCount));
			FlashResultText();
		}
		
		/// <summary>
		/// Returns without any message unless challenge mode is playable, the player has a tier
		/// when ChallengeModule is registered, and the score parses as an int.
		/// </summary>
		void SetChallengeScore(string score)
		{
			var query = new ChallengeModule.Playable { ShowMessage = false };
			if (!query.Query())
				return;

			var module = GameSystem.FindModule<ChallengeModule>();
			if (module != null && module.MyTier.IsNullOrEmpty())
				return;

			if (!int.TryParse(score, out var scoreInt))
				return;

			testingModule.SetChallengeScore(scoreInt);
			FlashResultText();
		}

		/// <summary>
		/// Same preconditions as SetChallengeScore, then sets the daily challenge win count.
		/// </summary>
		void SetChallengeWinCount(string count)
		{
			var query = new ChallengeModule.Playable { ShowMessage = false };
			if (!query.Query())
				return;

			var module = GameSystem.FindModule<ChallengeModule>();
			if (module != null && module.MyTier.IsNullOrEmpty())
				return;

			if (!int.TryParse(count, out var countInt))
				return;

			testingModule.SetChallengeDailyWinCount(countInt);
			FlashResultText();
		}
	}
}
