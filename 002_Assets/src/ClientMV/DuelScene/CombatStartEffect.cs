/*
 * Combat version of the start-blink message; SetTiming reads timings from Data, and a null Data
 * leaves all three start times at 0.
 */
using ClientMV.Data;

namespace ClientMV.DuelScene
{
    /// <summary>
    /// 戦闘の効果処理開始時のブリンク演出の開始メッセージ
    /// </summary>
    public class CombatStartEffect : BaseStartEffect
    {
        public CombatPresentationData Data;

        public override void SetTiming()
        {
            SetTiming(Data?.Timing);
        }
    }
}
