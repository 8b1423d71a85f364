/*
 * A message asking for a stun effect on the character in the From slot, timed by the trigger data.
 */
using ClientMV.Data;
using ClientMV.Presentation;

namespace ClientMV.DuelScene
{
    /// <summary>
    /// トリガーで気絶したキャラクターに気絶演出を再生するメッセージ
    /// </summary>
    public class TriggerGroggyEffect : PresentationMessageBase
    {
        public Slot From;
        public TriggerPresentationData Trigger;
        /// <summary>
        /// trueならキャラクターが除去されたときに気絶演出も消す
        /// </summary>
        public bool SelfDestroy;

        public float TriggerGroggyStartTime
        {
            // 0 when no trigger data is set.
            get { return Trigger != null ? Trigger.TryGetTriggerTiming("TriggerGroggyStartTime") : 0.0f; }
        }
    }
}
