using ClientMV.Presentation;
using ClientMV.Presentation.EffectSequence;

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
