/*
 * Requests shaking the character in a slot, with a strength, a duration and a vibrato.
 */
using ClientMV.Presentation;

namespace ClientMV.DuelScene {
    /// <summary>
    /// キャラクター振動メッセージ
    /// </summary>
    public class ShakeCharacterTriggerMessage : PresentationMessageBase {
        public Slot Target;
        public float Strength;
        public float Duration;
        public int Vibrato;

        /// <summary>
        /// Duration comes before strength here, the reverse of the field order; both are float, so
        /// swapping them compiles. Vibrato defaults to 60.
        /// </summary>
        public ShakeCharacterTriggerMessage(Slot target, float duration, float strength, int vibrato = 60) {
            this.Target = target;
            this.Strength = strength;
            this.Duration = duration;
            this.Vibrato = vibrato;
        }
    }
}
