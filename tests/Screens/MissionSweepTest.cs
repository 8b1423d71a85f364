using System;
using System.Collections.Generic;
using ClientMV;
using ClientMV.Data;
using ClientMV.DailyMission;
using ClientMV.UI;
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
	// Faults found by the missions and rewards sweep (issue 12), each through the screen's own code.
	[Collection("Engine")]
	public class MissionSweepTest
	{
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
			user.AddDailyMission("Mission_C", 2, 5, new List<string[]>());
			var data = new ServerDataModule();
			var missions = new DailyMissionMainModule();
			using (var net = new Connected(user, data, missions))
			{
				net.PumpUntil(() => data.User != null);
				new LoginModule.LoginSuccessMessage().Dispatch();

				var item = new GameObject("DailyMissionScrollItem", typeof(RectTransform));
				// the prefab's states (a serialized list): none here
				var states = typeof(StatusSelector).GetField("statusList", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
				states.SetValue(item.AddComponent<StatusSelector>(), Activator.CreateInstance(states.FieldType));
				foreach (string text in new[] { "Title", "MissionText", "Number", "PercentText" })
					SceneObjects.Build(text, typeof(Text), item).GetComponent<Text>().font = new Font { name = "Arial" };
				SceneObjects.Build("MoveButton", typeof(Button), item);
				SceneObjects.Build("RewardButton", typeof(Button), item);
				SceneObjects.Build("RewardsGroup", typeof(RectTransform), item);
				var reward = SceneObjects.Build("RewardsItem", typeof(StateSelector_V3), SceneObjects.Build("RewardsGroup_New", typeof(RectTransform), item));
				reward.AddComponent<UIEffect>();
				SceneObjects.Build("Count", typeof(Text), reward);
				item.AddComponent<DailyMissionScrollItem>().SetData(missions.Missions["Mission_C"]);

				Assert.Equal("2/5", item.transform.Find("Number").GetComponent<Text>().text);
				Assert.Equal("40%", item.transform.Find("PercentText").GetComponent<Text>().text);
				Assert.Equal(1, item.transform.Find("RewardsGroup").childCount);
			}
		}
	}
}
