/*
 * Exposes the board's slide show/hide and its mask effect show/hide as Odin Inspector buttons,
 * each one only forwarding to the matching method of the partial class so it can be triggered from
 * the inspector.
 */
using DG.Tweening;
using Sirenix.OdinInspector;
using UnityEngine;

namespace ClientMV.UI
{
    public partial class BattlefieldBoard
    {
        [Button]
        void SimpleShowDebug()
        {
            SimpleShow();
        }

        [Button]
        void SimpleHideDebug()
        {            
            SimpleHide();
        }

        [Button]
        void EffectShowDebug()
        {
            ShowEffect();
        }

        [Button]
        void EffectHideDebug()
        {
            HideEffect();
        }
    }
}
