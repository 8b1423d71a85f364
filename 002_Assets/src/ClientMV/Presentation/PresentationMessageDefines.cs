/*
 * Board resource messages: one sets the resource maximum and the other the current amount, both
 * addressed through PlayerMessageBase.
 */
using UnityEngine;
using Tween = DG.Tweening.Tween;

namespace ClientMV.Presentation
{
    // board 연출
    public class SetResourceMaxMessage : PlayerMessageBase
    {
        public int ResourceMax;
    }

    public class SetResourceMessage : PlayerMessageBase
    {
        public int Resource;
    }
}
