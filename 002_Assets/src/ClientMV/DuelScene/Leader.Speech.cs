using ClientMV.Cutscene;
using DG.Tweening;
using IxmeZa;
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

		/// <summary>
		/// 吹き出しで word を話す。duration が 0 より大きければその後に閉じる。話している途中なら前の台詞を閉じてから話す。
		/// </summary>
		public void Speak(string word, SpeechBubbleType bubbleType, float duration)
		{
			if (string.IsNullOrEmpty(word))
			{
				return;
			}

			ForceSpeakEnd();

			if (speechBubble == null)
			{
				speechBubble = Object.Instantiate(BundleResources.Load<SpeechBubble>("Prefabs/Cutscene/SpeechBubble"), transform, false);
			}

			IsSpeaking = true;
			speechBubble.gameObject.SetActive(true);
			speechBubble.Initialize(bubbleType, Name, word, FacePivot != null ? FacePivot.gameObject : gameObject);
			speechBubble.PlayAppearanceWithoutLockCutsceneController();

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
				speakingSequence.Kill(false);
				speakingSequence = null;
			}

			if (IsSpeaking && speechBubble != null)
			{
				var bubble = speechBubble;
				bubble.PlayDisappearanceWithoutLockCutsceneController(false, () => bubble.gameObject.SetActive(false));
			}

			IsSpeaking = false;
		}
	}
}
