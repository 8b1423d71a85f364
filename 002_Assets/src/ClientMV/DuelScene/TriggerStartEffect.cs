/*
 * A blink-start message that takes its timing from the trigger data.
 */
using ClientMV.Data;

namespace ClientMV.DuelScene
{
    /// <summary>
    /// 通常トリガーの効果処理開始時のブリンク演出の開始メッセージ
    /// </summary>
    public class TriggerStartEffect : BaseStartEffect
    {
        public TriggerPresentationData Trigger;

        public override void SetTiming()
        {
            // Passes null timing when Trigger is missing.
            SetTiming(Trigger?.TriggerTiming);
        }
    }
}
