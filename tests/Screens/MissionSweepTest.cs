/*
 * Mission reward widgets are rendered from the real data tables. Each test hand-builds the object
 * tree that a view component looks up and uses reflection to fill the private fields a prefab
 * would have serialized. It then feeds the view and reads its Text components. The daily mission
 * test gets its mission from DailyMissionMainModule after a login message. The chapter test
 * dynamically registers SpecialMissionCollection and dispatches the reward popup call for chapter
 * 1.
 */
using System;
using System.Collections.Generic;
using ClientMV;
using ClientMV.Data;
using ClientMV.DailyMission;
using ClientMV.UI;
using ClientMV.UI.SpecialMission;
using ClientMV.UI.StateSelector;
using GameServer;
using IxmeZa;
using Melvezo;
using SELRINOR.Network;
using Tests.Network;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Assert = Xunit.Assert;

namespace Tests.Screens
{
	// Faults found by the missions and rewards sweep, each through the screen's own code.
	[Collection("Engine")]
	public class MissionSweepTest
	{
		/// <summary>
		/// xUnit creates a new instance for each test, so the tables are loaded before every test.
		/// </summary>
		public MissionSweepTest()
		{
			BundleResources.LocalPath = AppDomain.CurrentDomain.BaseDirectory;
			DB.PreAssetBundleInit();
			DB.PostAssetBundleInit();
		}

		// the daily mission popup's item (DailyMissionScrollItem.SetData) shows a mission's progress and reward from the
		// reward its DailyMissionData names (Data/RewardData "DailyMission_Mission_C"); without that row it showed nothing
		[Fact]
		public void ADailyMissionsItemShowsItsProgress()
		{
			var user = new UserState(7, "tester", 5);
			// The progress is 2 toward a goal of 5, so the item should show "2/5" and 2 / 5 = 0.4,
			// which shows as "40%".
			user.AddDailyMission("Mission_C", 2, 5, new List<string[]>());
			var data = new ServerDataModule();
			var missions = new DailyMissionMainModule();
			using (var net = new Connected(user, data, missions))
			{
				net.PumpUntil(() => data.User != null);
				// The login message makes DailyMissionMainModule read its missions; without it,
				// Missions would lack "Mission_C".
				new LoginModule.LoginSuccessMessage().Dispatch();

				var item = new GameObject("DailyMissionScrollItem", typeof(RectTransform));
				// the prefab's states (a serialized list): none here
				var states = typeof(StatusSelector).GetField("statusList", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
				// statusList gets an empty instance of its own field type, so the selector holds
				// no statuses.
				states.SetValue(item.AddComponent<StatusSelector>(), Activator.CreateInstance(states.FieldType));
				foreach (string text in new[] { "Title", "MissionText", "Number", "PercentText" })
					SceneObjects.Build(text, typeof(Text), item).GetComponent<Text>().font = new Font { name = "Arial" };
				SceneObjects.Build("MoveButton", typeof(Button), item);
				SceneObjects.Build("RewardButton", typeof(Button), item);
				SceneObjects.Build("RewardsGroup", typeof(RectTransform), item);
				// The reward entry goes under RewardsGroup_New, with a UIEffect and a Count text
				// as the item expects.
				var reward = SceneObjects.Build("RewardsItem", typeof(StateSelector_V3), SceneObjects.Build("RewardsGroup_New", typeof(RectTransform), item));
				reward.AddComponent<UIEffect>();
				SceneObjects.Build("Count", typeof(Text), reward);
				// SetData is called only after every child exists, since the item looks them up.
				item.AddComponent<DailyMissionScrollItem>().SetData(missions.Missions["Mission_C"]);

				Assert.Equal("2/5", item.transform.Find("Number").GetComponent<Text>().text);
				Assert.Equal("40%", item.transform.Find("PercentText").GetComponent<Text>().text);
				// One child under RewardsGroup means the reward row of Mission_C's data produced
				// exactly one entry.
				Assert.Equal(1, item.transform.Find("RewardsGroup").childCount);
			}
		}

		// a special mission chapter's reward popup (SpecialMissionUI.SpecialMissionRewardPopupCall, SpecialMissionCollection)
		// shows each star gauge's reward from the chapter collection's "<key>_Repeat"/"<key>_Complete" Data/RewardData rows;
		// without them the gauges threw
		[Fact]
		public void AChaptersStarGaugesShowTheirRewards()
		{
			var data = new ServerDataModule();
			using (var net = new Connected(new UserState(7, "tester", 5), data, new MailModule(), new CardModule(), new StoryHistoryModule()))
			{
				net.PumpUntil(() => data.User != null);
				// Registered by name only after the user document has arrived.
				GameSystem.DynamicRegisterModule("SpecialMissionCollection");
				var ui = new GameObject("SubMissionRewardUI", typeof(RectTransform));
				SceneObjects.Build("StarIcon", typeof(StatusSelector), ui);
				SceneObjects.Build("Text_NumberOfCards", typeof(Text), ui).GetComponent<Text>().font = new Font { name = "Arial" };
				Text amount = null;
				var states = typeof(StatusSelector).GetField("statusList", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
				foreach (string name in new[] { "Repeat", "Complete" })
				{
					// The Finds below rely on Build having created the gauge's RewardIcon,
					// Text_Amount, Gauge and RewardItem children.
					var gauge = SceneObjects.Build(name, typeof(SpecialMissionCollectionGauge), ui);
					var icon = gauge.transform.Find("RewardIcon").gameObject;
					// RewardIcon's private selector is set by hand to a StateSelector_V3 on the
					// same icon.
					typeof(RewardIcon).GetField("selector", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(icon.GetComponent<RewardIcon>(), icon.AddComponent<StateSelector_V3>());
					// Overwritten on each pass, so after the loop it holds the Complete gauge's
					// amount text.
					amount = gauge.transform.Find("Text_Amount").GetComponent<Text>();
					amount.font = new Font { name = "Arial" };
					foreach (var part in new[] { "Gauge", "RewardItem" })
						states.SetValue(gauge.transform.Find(part).GetComponent<StatusSelector>(), Activator.CreateInstance(states.FieldType));
				}
				states.SetValue(ui.transform.Find("StarIcon").GetComponent<StatusSelector>(), Activator.CreateInstance(states.FieldType));
				// Added last, once StarIcon and both gauges are fully built.
				ui.AddComponent<SubMissionRewardUI>();

				new SpecialMissionUI.SpecialMissionRewardPopupCall { ChapterData = DB.SpecialMissionDataManager.ChapterDataTable[1] }.Dispatch();

				// This is the Complete gauge's amount, taken from the chapter collection's reward
				// row.
				Assert.Equal("20", amount.text);
			}
		}
	}
}
