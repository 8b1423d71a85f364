/*
 * A message asking for a web shot fired from the From slot toward a world position, with its
 * combat presentation data.
 */
using ClientMV.Data;
using ClientMV.Presentation;
using UnityEngine;

namespace ClientMV.DuelScene
{
    /// <summary>
    /// スパイダーマンのリーダー攻撃: From のスロットから TargetPosition へ蜘蛛の糸を撃つ
    /// </summary>
    public class WebShootCombatLeaderMessage : PresentationMessageBase
    {
        public Slot From;
        public CombatPresentationData Data;
        public Vector3 TargetPosition;
    }
}
