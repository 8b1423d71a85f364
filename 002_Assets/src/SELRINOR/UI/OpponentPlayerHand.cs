/*
 * Collects public tuning values for the opponent's hand layout and its focus and no-library
 * tweens, and holds no behaviour of its own.
 */
using SELRINOR.UI;
using UnityEngine;
using UnityEngine.EventSystems;
using DG.Tweening;

namespace SELRINOR.UI
{
    class OpponentPlayerHand : UIBehaviour
    {
        public Vector3 CenterPosition;
        public float CardAngle;
        public float CardGap;
        public bool EditMode;

        public float NoLibraryDuration = 0.4f;
        public Ease NoLibraryEase = Ease.OutBack;
        public float CardScale = 1.0f;
        public float HandScale = 0.9f;
        public float DragLimit = 10f;

        public float FocusDuration = 0.5f;
        public float FocusRatio = 1.2f;
        public Ease FocusEase = Ease.OutBounce;
    }
}
