/*
 * A combat message that adds no fields or logic beyond CombatMessageBase, used for the leader
 * attack it is named after.
 */
using ClientMV.Presentation;
using ClientMV.Data;
using UnityEngine;

namespace ClientMV
{
    namespace DuelScene
    {
        /// <summary>
        /// トールリーダー攻撃のメッセージ
        /// </summary>
        public class ThorCombatLeaderMessage : CombatMessageBase
        {
            public ThorCombatLeaderMessage()
            {
            }
        }
    }
}
