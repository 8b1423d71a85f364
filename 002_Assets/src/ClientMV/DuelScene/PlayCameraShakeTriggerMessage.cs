/*
 * Requests a camera shake through a presentation message that holds duration, strength and vibrato
 * as given.
 */
using ClientMV.Data;
using ClientMV.Presentation;
using UnityEngine;

namespace ClientMV.DuelScene {
    /// <summary>
    /// カメラシェイク発火メッセージ
    /// </summary>
    public class PlayCameraShakeTriggerMessage : PresentationMessageBase {
        public float Duration;
        public float Strength;
        public int Vibrato;

        /// <summary>
        /// Parameter order matches ShakeCharacterTriggerMessage, but here vibrato has no default.
        /// </summary>
        public PlayCameraShakeTriggerMessage(float duration, float strength, int vibrato) {
            this.Duration = duration;
            this.Strength = strength;
            this.Vibrato = vibrato;
        }
    }
}
