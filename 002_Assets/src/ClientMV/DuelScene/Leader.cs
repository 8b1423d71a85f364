/*
 * The duel-scene view of one leader. Initialize records the player, card and description, works
 * out the side from the GameObject name and shows or hides the object. The appearance calls only
 * change IsAppear, while PlaySpawn also activates the object. A child PlayableDirector serves as
 * the break effect. Speech handling lives in the other part of this partial class.
 */
using System;
using ClientMV.Cutscene;
using ClientMV.Presentation;
using Melvezo;
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.UI;

namespace ClientMV.DuelScene
{
	/// <summary>
	/// 対戦画面のリーダー表示（EvtaRel.Duel.Leader のビュー）
	/// </summary>
	public partial class Leader : MonoBehaviour
	{
		#region SubClass
		public enum SpeechTarget
		{
			Leader1,
			Leader2,
			MyLeader,
			OpponentLeader,
			/// <summary>
			/// Aliases: Self is the same value as MyLeader, and Opponent is the same value as
			/// OpponentLeader.
			/// </summary>
			Self = MyLeader,
			Opponent = OpponentLeader,
		}

		public enum SpeechType
		{
			UsingActionCard,
			AllAttackLoop,
			Death,
			CardSwitch,
			InsufficientShards,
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
			// 台詞の番号: 負なら無作為に選ぶ
			public int SpeechIndex = -1;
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
		public RectTransform FigureTransform;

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
			// Hidden leaders start inactive; PlaySpawn or SetActive shows them later.
			IsAppear = hideLeader == false;
			SetActive(IsAppear);
		}

		public void SetActive(bool active)
		{
			gameObject.SetActive(active);
		}

		public void PlayAppearance()
		{
			// Only the flag changes here; the object's active state is left as it is.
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

		/// <summary>
		/// Found by InitiailzeImageBreakEffect; null until then, or if the leader has no director.
		/// </summary>
		PlayableDirector breakEffect;
		bool isPlayingBreak;

		/// <summary> 리더 카드 (EvtaRel.Card) 로 초기화한다: 그 카드 이름의 CardDesc 를 쓴다 </summary>
		public void Initialize(EvtaRel.PlayerNo playerNo, EvtaRel.Card card, string leaderDesc, bool hideLeader)
		{
			var cardData = card.CardData;
			// Builds a CardDesc from the card's data name and cost, then shares the main
			// Initialize.
			Initialize(playerNo, new EvtaRel.CardDesc(cardData.name, -1, 0, playerNo, cardData.cost), leaderDesc, hideLeader);
		}

		/// <summary> 듀얼의 이 리더 플레이어의 지금 HP </summary>
		public int CurrentHp
		{
			// Read from the duel on each access, so it always reflects the current HP and not a
			// cached value.
			get { return GameSystem.FindModule<DuelModule>().Duel.GetPlayer(PlayerNo).HP; }
		}

		public void PlaySpawn()
		{
			IsAppear = true;
			SetActive(true);
		}

		/// <summary> 리더 아래에 놓인 파괴 연출 (PlayableDirector) 을 찾아 둔다 </summary>
		public void InitiailzeImageBreakEffect()
		{
			if (breakEffect == null)
				breakEffect = GetComponentInChildren<PlayableDirector>(true);
		}

		public bool IsPlayingBreakEffect()
		{
			return isPlayingBreak;
		}

		public float GetBreakEffectDuration()
		{
			// 0 when no director was found, so callers can wait on this value without checking.
			return breakEffect != null ? (float)breakEffect.duration : 0f;
		}

		public void PlayBreak()
		{
			// The flag is set even without a director, so IsPlayingBreakEffect reports true
			// regardless.
			isPlayingBreak = true;
			if (breakEffect != null)
			{
				breakEffect.gameObject.SetActive(true);
				breakEffect.Play();
			}
		}

		// 말풍선/컷신이 가리키는 리더 얼굴의 기준점 (CharacterBox.FacePivot 처럼 그림 아래에 둔다)
		[SceneObject("./Figure/Image/FacePivot")]
		[HideInInspector]
		public Transform FacePivot;
	}
}
