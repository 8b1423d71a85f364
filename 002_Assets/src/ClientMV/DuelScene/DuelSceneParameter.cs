/*
 * Stores what a duel scene needs to start or be rebuilt: both player names, the stage id, and the
 * latest presentation messages that set up missions and objectives. Members marked JsonProperty
 * are serialized and the rest are not. RecoverMessage replays the stored messages, and
 * AddObjectiveControllerMessage keeps one message per Type and does nothing while a replay runs.
 */
using System;
using System.Collections.Generic;
using ClientMV.Data;
using ClientMV.Presentation;
using EvtaRel;
using SELRINOR.Network;
using Newtonsoft.Json;
using UnityEngine;

namespace ClientMV.DuelScene
{
	[JsonObject(MemberSerialization.OptIn)]
	public class DuelSceneParameter
	{
		[JsonProperty] public string MyName;

		[JsonProperty] public string OpponentName;
		/// <summary>
		/// True only while RecoverMessage is running.
		/// </summary>
		private bool isRecovering;

		[JsonProperty] public string BattlefieldImage;

		[JsonIgnore] public bool IsLongFadeTransition;

		/// <summary>
		/// Leaves SetObjectiveControllerMessages and SubObjectives null, unlike the name-taking
		/// constructor; RecoverMessage skips a null list and AddObjectiveControllerMessage creates
		/// it when needed.
		/// </summary>
		public DuelSceneParameter()
		{
			var serverData = Melvezo.GameSystem.FindModule<ServerDataModule>();
			if (serverData != null)
			{
				// MyName은 서버에서 가져온 플레이어 이름으로 설정합니다.
				MyName = serverData.UserName;
			}
			else
			{
				Debug.Log("플레이어의 이름을 서버 데이터에서 가져올 수 없습니다.");
				MyName = "Player";
			}

			OpponentName = "AI Player";
		}

		public DuelSceneParameter(int stageId)
		{
			var serverData = Melvezo.GameSystem.FindModule<ServerDataModule>();
			if (serverData != null)
			{
				// MyName은 서버에서 가져온 플레이어 이름으로 설정합니다.
				MyName = serverData.UserName;
			}
			else
			{
				Debug.Log("플레이어의 이름을 서버 데이터에서 가져올 수 없습니다.");
				MyName = "Player";
			}

			OpponentName = "AI Player";
			StageId = stageId;
		}

		/// <summary>
		/// StageId defaults to 0, which the PVP and challenge subclasses pass explicitly.
		/// </summary>
		public DuelSceneParameter(string myName, string opponentName, int stageId = 0)
		{
			MyName = myName;
			OpponentName = opponentName;
			StageId = stageId;
			SetObjectiveControllerMessages = new List<SetObjectiveControllerMessage>();
			SubObjectives = new SubObjectiveBase[0];
		}

		[JsonProperty] public ChangeLeaderMessage ChangeLeaderMessage { get; set; }

		[JsonProperty] public BriefingMissionInfoMessage BriefingMessage { get; set; }

		[JsonProperty] public SetWaveProgressMessage SetWaveProgressMessage { get; set; }

		[JsonProperty] public ShowMissionMessage ShowMissionMessage { get; set; }

		[JsonProperty]
		public List<SetObjectiveControllerMessage> SetObjectiveControllerMessages { get; set; }

		[JsonProperty] public SubObjectiveBase[] SubObjectives { get; protected set; }

		[JsonProperty] public string ScoreboardScoreKey { get; set; }

		[JsonProperty] public string ScoreboardTextKey { get; set; }

		[JsonProperty] public SetLeaderHideHpMessage SetLeaderHideHpMessage { get; set; }

		[JsonProperty] public int StageId { get; private set; }


		/// <summary>
		/// Dispatches each non-null stored message with a null argument, in this order: leader
		/// change, briefing, wave progress, mission, objective controllers in list order, then
		/// leader HP hiding.
		/// </summary>
		public void RecoverMessage()
		{
			// 복구 중에는 SetObjectiveControllerMessages를 순회하면서 리스트가 변경되지 않도록 합니다.
			isRecovering = true;
			if (ChangeLeaderMessage != null)
			{
				ChangeLeaderMessage.Dispatch(null);
			}

			if (BriefingMessage != null)
			{
				BriefingMessage.Dispatch(null);
			}

			if (SetWaveProgressMessage != null)
			{
				SetWaveProgressMessage.Dispatch(null);
			}

			if (ShowMissionMessage != null)
			{
				ShowMissionMessage.Dispatch(null);
			}

			if (SetObjectiveControllerMessages != null)
			{
				foreach (var controllerMsg in SetObjectiveControllerMessages)
				{
					controllerMsg.Dispatch(null);
				}
			}

			if (SetLeaderHideHpMessage != null)
			{
				SetLeaderHideHpMessage.Dispatch(null);
			}

			isRecovering = false;
		}

		/// <summary>
		/// Keeps only the latest message per Type: with [A(type 1), B(type 2)], adding C(type 1)
		/// leaves [B, C], so a replay sends only the last message of each Type.
		/// </summary>
		public void AddObjectiveControllerMessage(SetObjectiveControllerMessage msg)
		{
			if (isRecovering) return;

			var type = msg.Type;
			if (SetObjectiveControllerMessages == null) SetObjectiveControllerMessages = new List<SetObjectiveControllerMessage>();

			// Goes backward so RemoveAt doesn't shift entries not yet visited.
			for (var i = SetObjectiveControllerMessages.Count - 1; i >= 0; i--)
			{
				var savedMsg = SetObjectiveControllerMessages[i];
				// 같은 타입의 메시지는 하나만 남기도록 이전 메시지를 제거합니다.
				if (savedMsg.Type == type)
				{
					SetObjectiveControllerMessages.RemoveAt(i);
				}
			}

			SetObjectiveControllerMessages.Add(msg);
		}

		/// <summary>
		/// Replaces the array with the one given, including null.
		/// </summary>
		public void SetSubObjectives(SubObjectiveBase[] subObjectives)
		{
			SubObjectives = subObjectives;
		}
	}
}
