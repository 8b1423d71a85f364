using System;
using ClientMV.Cutscene;
using ClientMV.Presentation;
using Melvezo;
using UnityEngine;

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
		}

		public enum SpeechType
		{
			UsingActionCard,
			AllAttackLoop,
			Death,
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

		[SceneObject("./Billboard")]
		[HideInInspector]
		public Transform BillboardTransform;

		public EvtaRel.PlayerNo PlayerNo { get; private set; }

		public bool IsOpponent { get; private set; }

		public int SortingOrder { get; set; }

		public void Initialize(EvtaRel.PlayerNo playerNo, bool isOpponent)
		{
			PlayerNo = playerNo;
			IsOpponent = isOpponent;
		}
	}
}
