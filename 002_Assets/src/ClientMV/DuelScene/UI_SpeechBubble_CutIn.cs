/*
 * Declares two contracts for the all-out-attack cut-in: one exposes its float timing values,
 * including slow-motion start and end times, and the other updates a speech bubble.
 */
using UnityEngine;
using UnityEngine.Events;
using DG.Tweening;
using UnityEngine.UI;
using Melvezo;

namespace ClientMV.DuelScene
{
    interface IAllOutAttackCharacterCutInTiming
    {
        float TimelineDuration { get; }
        float DurationPerCharacter { get; }
        float DelayBeforeSpeech { get; }
        float DelayAfterSpeech { get; }
        float SlomoStartTime { get; }
        float SlomoEndTime { get; }
    }
    
    public interface IAllOutAttackSpeechBubbleBehaviour
    {
        void Update(AllOutAttackSpeechBubble speechBubble);
    }
}
