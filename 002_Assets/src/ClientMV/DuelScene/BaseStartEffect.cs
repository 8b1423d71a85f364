/*
 * Message that names the targets of the three start blinks (trigger source, hit targets, effect
 * targets) and when each one starts. Each subclass implements SetTiming by passing its
 * presentation data's timing table to the protected overload, which fills the three start times
 * from fixed keys.
 */
using System.Collections.Generic;
using ClientMV.Presentation;

namespace ClientMV.DuelScene
{
    /// <summary>
    /// 効果処理開始時のブリンク演出の開始メッセージ
    /// 白ブリンク(発動元)、赤ブリンク(被弾対象)、効果ブリンク(効果対象)の対象と開始時間を持つ
    /// </summary>
    public abstract class BaseStartEffect : PresentationMessageBase
    {
        public Slot From;
        /// <summary>
        /// Only this list is created up front; HitBlinkList and EffectBlinkList stay null until a
        /// sender assigns them.
        /// </summary>
        public List<Slot> WhiteBlinkList = new List<Slot>();
        public List<Slot> HitBlinkList;
        public List<Slot> EffectBlinkList;

        public float TriggerBlinkStartTime;
        public float HitBlinkStartTime;
        public float EffectBlinkStartTime;

        /// <summary>
        /// 演出データのタイミングから各ブリンクの開始時間を設定する
        /// </summary>
        public abstract void SetTiming();

        protected void SetTiming(Dictionary<string, float> timing)
        {
            TriggerBlinkStartTime = GetTiming(timing, "TriggerBlinkStartTime");
            HitBlinkStartTime = GetTiming(timing, "HitBlinkStartTime");
            EffectBlinkStartTime = GetTiming(timing, "EffectBlinkStartTime");
        }

        private static float GetTiming(Dictionary<string, float> timing, string key)
        {
            float value;
            // A null table or a missing key gives 0 instead of throwing. For example, a table
            // holding only HitBlinkStartTime = 0.3 sets the trigger, hit and effect start times to
            // 0, 0.3 and 0.
            return timing != null && timing.TryGetValue(key, out value) ? value : 0.0f;
        }
    }
}
