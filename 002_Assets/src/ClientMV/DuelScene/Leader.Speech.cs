/*
 * Speech bubbles for a leader, driven by presentation messages. A message names a side, and each
 * leader checks whether that side is its own before it acts. A normal speech looks up the script
 * line and voice for the leader and plays both. Speak always closes the current line first, then
 * reuses or lazily creates one bubble and can schedule its own close. ForceSpeakEnd cancels that
 * schedule and plays the bubble's disappearance.
 */
using ClientMV.Cutscene;
using DG.Tweening;
using IxmeZa;
using Melvezo;
using UnityEngine;

namespace ClientMV.DuelScene
{
	/// <summary>
	/// Leader の台詞: 顔(FacePivot)の横に出す吹き出し。総攻撃の演出の前には ForceSpeakEnd で閉じる。
	/// </summary>
	public partial class Leader
	{
		private SpeechBubble speechBubble;
		private Tween speakingSequence;

		public bool IsSpeaking { get; private set; }

		void Awake()
		{
			GameSystem.RegisterObject(this);
		}

		void OnDestroy()
		{
			if (GameSystem.IsInitialized)
				GameSystem.UnregisterObject(this);
		}

		// 台詞の相手: 総攻撃の演出は自分のリーダーを Leader2、相手のリーダーを Leader1 と呼ぶ (AllOutAttackLeaderSpeechShot)
		bool IsSpeechTarget(SpeechTarget target)
		{
			// Leader1 and OpponentLeader name the opponent's side; Leader2 and MyLeader (Self)
			// name the player's own side.
			var isOpponentTarget = target == SpeechTarget.OpponentLeader || target == SpeechTarget.Leader1;
			return isOpponentTarget == IsOpponent;
		}

		static VoiceHelper.VoiceType VoiceTypeOf(SpeechType type)
		{
			switch (type)
			{
				case SpeechType.AllAttackLoop: return VoiceHelper.VoiceType.SPECIALATTACK02;
				case SpeechType.Death: return VoiceHelper.VoiceType.END;
				// Any other speech type must have a VoiceType member with the same name, or
				// Enum.Parse throws.
				default: return (VoiceHelper.VoiceType)System.Enum.Parse(typeof(VoiceHelper.VoiceType), type.ToString());
			}
		}

		/// <summary>
		/// 対戦中の台詞: リーダーの LeaderSpeechData のその種類の台詞 (SpeechIndex 番目、負なら無作為) を吹き出しで話し、その声を鳴らす。
		/// </summary>
		[Handler]
		void OnHandle(LeaderNormalSpeech msg)
		{
			if (!IsSpeechTarget(msg.SpeechTarget))
				return;

			var duel = GameSystem.FindModule<DuelModule>().Duel;
			// With no name in the message, the leader's name is taken from the duel.
			var leaderName = msg.LeaderName ?? duel.GetLeader(PlayerNo).Name;
			var voiceType = VoiceTypeOf(msg.SpeechType);
			var index = msg.SpeechIndex;
			// The index is passed by ref, so the voice below plays the index as it stands after
			// this call; an empty script means nothing is said or played.
			var word = VoiceHelper.GetVoiceScript(leaderName, !IsOpponent, voiceType, duel.DuelType, ref index);
			if (string.IsNullOrEmpty(word))
				return;

			VoiceHelper.PlayVoiceAnywhere(leaderName, voiceType, index);
			Speak(word, msg.BubbleType, msg.Duration);
		}

		[Handler]
		void OnHandle(LeaderCutsceneSpeech msg)
		{
			if (IsSpeechTarget(msg.SpeechTarget))
				Speak(msg.SpeechFunc(), msg.BubbleType, msg.Duration);
		}

		[Handler]
		void OnHandle(HideLeaderCutsceneSpeech msg)
		{
			if (IsSpeechTarget(msg.SpeechTarget))
				ForceSpeakEnd();
		}

		/// <summary>
		/// 吹き出しで word を話す。duration が 0 より大きければその後に閉じる。話している途中なら前の台詞を閉じてから話す。
		/// </summary>
		public void Speak(string word, SpeechBubbleType bubbleType, float duration)
		{
			if (string.IsNullOrEmpty(word))
			{
				return;
			}

			// Closing first keeps an earlier close timer from ending this new line early.
			ForceSpeakEnd();

			if (speechBubble == null)
			{
				// One bubble per leader, created under this leader on first use and reused after
				// that.
				speechBubble = Object.Instantiate(BundleResources.Load<SpeechBubble>("Prefabs/Cutscene/SpeechBubble"), transform, false);
			}

			IsSpeaking = true;
			speechBubble.gameObject.SetActive(true);
			speechBubble.Initialize(bubbleType, Name, word, FacePivot != null ? FacePivot.gameObject : gameObject);
			speechBubble.PlayAppearanceWithoutLockCutsceneController();

			// With a duration of 0 or less, the bubble stays until ForceSpeakEnd is called.
			if (duration > 0f)
			{
				speakingSequence = DOVirtualEx.DelayedCallFix(duration, ForceSpeakEnd);
			}
		}

		/// <summary>
		/// 話している吹き出しをすぐ閉じる。
		/// </summary>
		public void ForceSpeakEnd()
		{
			if (speakingSequence != null)
			{
				// Kill(false) drops the pending close without running it.
				speakingSequence.Kill(false);
				speakingSequence = null;
			}

			if (IsSpeaking && speechBubble != null)
			{
				// The local copy is what the completion callback hides.
				var bubble = speechBubble;
				bubble.PlayDisappearanceWithoutLockCutsceneController(false, () => bubble.gameObject.SetActive(false));
			}

			IsSpeaking = false;
		}
	}
}
