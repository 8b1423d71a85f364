/*
 * Message describing a speech bubble that follows a target transform: the target, a position and
 * scale local to it, a screen offset, a flag for using a default offset instead, and the text
 * description.
 */
using UnityEngine;

namespace ClientMV.DuelScene
{
	public class AllOutAttackShowFollowingAutoPositioningSpeechBubbleMessage : AllOutAttackSpeechBubbleMessageBase
	{
        public Transform FollowedTarget;
        public Vector3 SpeechBubbleLocalPosition;
        public Vector3 SpeechBubbleLocalScale = Vector2.one;
        public Vector2 SpeechBubbleOffset;
        public bool UseDefaultSpeechBubbleOffset;
        public AllOutAttackShowSpeechBubbleDescription Description;
	}
}
