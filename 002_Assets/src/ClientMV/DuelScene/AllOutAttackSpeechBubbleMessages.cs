/*
 * Message types for showing and closing the all-out-attack speech bubble. All of them derive from
 * a base that carries an optional ExtraAction, and the two show messages share a Description
 * holding the bubble type, speaker, text and typing speed.
 */
using System;
using Melvezo;
using UnityEngine;
using UnityEngine.UI;

namespace ClientMV.DuelScene
{
    public class AllOutAttackShowSpeechBubbleMessage : AllOutAttackSpeechBubbleMessageBase
    {
        public Vector3 SpeechBubblePosition;
        public Vector3 SpeechBubbleScale = Vector3.one;
        public Vector3 TailEndPointInWorldSpace;
        public AllOutAttackShowSpeechBubbleDescription Description;
    }

    public class AllOutAttackCloseSpeechBubbleMessage : AllOutAttackSpeechBubbleMessageBase
    {
        public bool IsImmediateClose;
    }

    /// <summary>
    /// Show+ScreenSpaceAutoPosition
    /// </summary>
    public class AllOutAttackShowScreenSpaceAutoPositioningSpeechBubbleMessage : AllOutAttackSpeechBubbleMessageBase
    {
        public Vector2 SpeakerPositionInScreenSpace;
        /// <summary>
        /// Applied per axis, pushing the bubble from the speaker position toward the origin;
        /// ignored when UseDefaultSpeechBubbleOffset is true.
        /// </summary>
        public Vector2 SpeechBubbleOffset;
        public bool UseDefaultSpeechBubbleOffset;
        public Vector2 SpeechBubbleScale = Vector2.one;
        public AllOutAttackShowSpeechBubbleDescription Description;
    }

    public class AllOutAttackSpeechBubbleMessageBase : MessageBase
    {
        /// <summary>
        /// Receives the bubble holder's RectTransform after the bubble starts speaking; a null
        /// action is skipped.
        /// </summary>
        public Action<RectTransform> ExtraAction;
    }

    public class AllOutAttackShowSpeechBubbleDescription
    {
        public ClientMV.Cutscene.SpeechBubbleType SpeechBubbleType;
        /// <summary>
        /// When true, the bubble type is parsed from tags in SpeechContents and SpeechBubbleType is
        /// ignored.
        /// </summary>
        public bool UseAutomaticSpeechBubbleType;

        public bool IsSpeakingWithoutTail;
        public string SpeakerName = string.Empty;
        public string SpeechContents = string.Empty;
        public float DurationPerLetter = .02f;
    }
}
