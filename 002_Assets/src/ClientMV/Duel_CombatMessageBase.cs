/*
 * Base class for combat messages that holds both combat targets and the presentation settings.
 * AttackerSlot is looked up from Attacker on every read, so Attacker must be set before it is
 * used.
 */
using ClientMV.Presentation;
using ClientMV.Data;

namespace ClientMV
{
    namespace DuelScene
    {
        /// <summary>
        /// 攻撃演出に関連するメッセージの基底クラス
        /// </summary>
        public abstract class CombatMessageBase : PresentationMessageBase
        {
            /// <summary>攻撃側</summary>
            public CombatTargetData Attacker;

            /// <summary>被攻撃側</summary>
            public CombatTargetData Defender;

            /// <summary>攻撃演出設定</summary>
            public CombatPresentationData Data;

            public Slot AttackerSlot
            {
                get { return Attacker.GetSlot(); }
            }
        }
    }
}
