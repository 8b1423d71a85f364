/*
 * A combat message with no fields of its own that stands for one beam shot;
 * NightmareCombatLeaderShot and SpiderWomanCombatLeaderShot queue it at their ShootStartTime.
 */
using ClientMV.Presentation;

namespace ClientMV
{
    namespace DuelScene
    {
        /// <summary>
        /// 射出口からビームを1発発射するメッセージ
        /// </summary>
        public class FireSingleBeamCombatMessage : CombatMessageBase
        {
            public FireSingleBeamCombatMessage()
            {
            }
        }
    }
}
