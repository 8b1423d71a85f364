/*
 * A blink-start message for leaders. It holds three lists of leaders, one each for the white, hit
 * and effect blinks, each with a start time read from the trigger data by key.
 */
using System.Collections.Generic;
using ClientMV.Data;
using ClientMV.Presentation;

namespace ClientMV.DuelScene
{
    /// <summary>
    /// リーダーに対する、効果処理開始時のブリンク演出の開始メッセージ
    /// </summary>
    public class TriggerStartLeaderEffect : PresentationMessageBase
    {
        public TriggerPresentationData Trigger;
        public List<Leader> WhiteBlinkList;
        public List<Leader> HitBlinkList;
        public List<Leader> EffectBlinkList;

        public float TriggerBlinkStartTime
        {
            get { return GetTiming("TriggerBlinkStartTime"); }
        }

        public float HitBlinkStartTime
        {
            get { return GetTiming("HitBlinkStartTime"); }
        }

        public float EffectBlinkStartTime
        {
            get { return GetTiming("EffectBlinkStartTime"); }
        }

        private float GetTiming(string key)
        {
            // Each start time is 0 when no trigger data is set.
            return Trigger != null ? Trigger.TryGetTriggerTiming(key) : 0.0f;
        }
    }
}
