using System;
using ClientMV.Cutscene;
using ClientMV.Presentation;
using Melvezo;
using UnityEngine;
using UnityEngine.UI;

namespace ClientMV.DuelScene
{
	/// <summary>
	/// 対戦画面のリーダー表示（EvtaRel.Duel.Leader のビュー）
	/// </summary>
	public class Leader : MonoBehaviour
	{
		#region SubClass
		public enum SpeechTarget
		{
			Leader1,
			Leader2,
			MyLeader,
			OpponentLeader,
			Self = MyLeader,
			Opponent = OpponentLeader,
		}

		public enum SpeechType
		{
			UsingActionCard,
			AllAttackLoop,
			Death,
			FirstShard,
			ShardObtainA,
			ShardObtainB,
			ShardObtainC,
			MaximumShards,
		}

		public class LeaderNormalSpeech : PresentationMessageBase
		{
			public string LeaderName;
			public SpeechType SpeechType;
			public float Duration;
			public SpeechBubbleType BubbleType;
			public SpeechTarget SpeechTarget;
			public int SpeechIndex;
		}

		public class LeaderCutsceneSpeech : PresentationMessageBase
		{
			public Func<string> SpeechFunc;
			public float Duration;
			public SpeechBubbleType BubbleType;
			public SpeechTarget SpeechTarget;
			public string LeaderName;
		}

		public class HideLeaderCutsceneSpeech : PresentationMessageBase
		{
			public SpeechTarget SpeechTarget;
		}
		#endregion

		[SceneObject("./Figure")]
		[HideInInspector]
		public Transform FigureTransform;

		[SceneObject("./Figure/Image")]
		[HideInInspector]
		public Image FigureImage;

		[SceneObject("./Billboard")]
		[HideInInspector]
		public Transform BillboardTransform;

		public EvtaRel.PlayerNo PlayerNo { get; private set; }

		public EvtaRel.CardDesc Card { get; private set; }

		public string LeaderDesc { get; private set; }

		public bool IsOpponent { get; private set; }

		public bool IsAppear { get; private set; }

		public int SortingOrder { get; set; }

		public void Initialize(EvtaRel.PlayerNo playerNo, EvtaRel.CardDesc card, string leaderDesc, bool hideLeader)
		{
			PlayerNo = playerNo;
			Card = card;
			LeaderDesc = leaderDesc;
			// 相手リーダーはシーンの "OpponentLeader" に置かれている
			IsOpponent = name.StartsWith("Opponent");
			IsAppear = hideLeader == false;
			SetActive(IsAppear);
		}

		public void SetActive(bool active)
		{
			gameObject.SetActive(active);
		}

		public void PlayAppearance()
		{
			IsAppear = true;
		}

		public void DirectAppearance()
		{
			IsAppear = true;
		}

		public void PlayDisappearance()
		{
			IsAppear = false;
		}

		public void StopIdleAnimation()
		{
		}
	}
}
