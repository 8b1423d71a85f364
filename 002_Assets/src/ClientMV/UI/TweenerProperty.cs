/*
 * Serializable, inspector-edited description of one DOTween tween: a target object, duration,
 * delay, loops, ease and a typed end value. Apply builds a TweenParams from the shared settings,
 * creates the tween that matches tweenType on the target's transform, Graphic or CanvasGroup, and
 * returns it. Apply returns null when no target is set. The public Join flag and IsInfiniteLoops
 * are not used inside this class.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Sirenix.OdinInspector;
using DG.Tweening;

namespace ClientMV.UI
{
    [Serializable]
    internal class TweenerProperty
    {
        private enum TweenType
        {
            Alpha,
            Color,
            Move,
            Rotation,
            Scale,
            ScaleXYZ,
            ShakeScale,
            ShakePosition,
            MoveX,
            MoveY,
        }

        [SerializeField, HideLabel, GUIColor(0.937f, 1f, 0.898f, 1f)] private GameObject target;
        /// <summary>
        /// Public and never read here.
        /// </summary>
        [SerializeField, Indent(1), EnableIf("IsEnable")] public bool Join;
        [SerializeField, Indent(1), EnableIf("IsEnable")] private float duration;
        [SerializeField, Indent(1), EnableIf("IsEnable")] private float delay;
        /// <summary>
        /// Passed to DOTween's SetLoops, where -1 means infinite; IsInfiniteLoops treats any
        /// negative count that way.
        /// </summary>
        [SerializeField, Indent(1), EnableIf("IsEnable")] private int loops;
        [SerializeField, Indent(1), EnableIf("IsEnable")] private TweenType tweenType;
        [SerializeField, Indent(1), EnableIf("IsEnable")] private Ease ease = Ease.Linear;

        /// <summary>
        /// Apply reads valueFloat for Scale, Alpha, MoveX and MoveY, valueColor for Color, and
        /// valueVector3 for ScaleXYZ, Rotation, Move and both shakes.
        /// </summary>
        [SerializeField, Indent(1), ShowIf("IsFloat"), LabelText("value"), EnableIf("IsEnable")] private float valueFloat = 0f;
        [SerializeField, Indent(1), ShowIf("IsVector3"), LabelText("value"), EnableIf("IsEnable")] private Vector3 valueVector3 = Vector3.zero;
        [SerializeField, Indent(1), ShowIf("IsColor"), LabelText("value"), EnableIf("IsEnable")] private Color valueColor = Color.white;
        [SerializeField, Indent(2), ShowIf("IsLoops")] private LoopType loopType = LoopType.Yoyo;

        public Tweener Apply()
        {
            if( IsEnable())
            {
                TweenParams tweenParams = new TweenParams();
                tweenParams.SetEase(ease);
                tweenParams.SetDelay(delay);
                // SetAs copies these parameters onto the created tween, so ease, delay and loops
                // apply to every tween type.
                tweenParams.SetLoops(loops, loopType);

                switch( tweenType)
                {
                    case TweenType.Scale:
                        // A single float scales all three axes uniformly, e.g. 1.5 ends at (1.5,
                        // 1.5, 1.5).
                        return target.transform.DOScale(valueFloat, duration).SetAs(tweenParams);

                    case TweenType.ScaleXYZ:
                        return target.transform.DOScale(valueVector3, duration).SetAs(tweenParams);

                    case TweenType.Color:
                        return target.GetComponent<Graphic>().DOColor(valueColor, duration).SetAs(tweenParams);

                    case TweenType.Alpha:

                        // A Graphic is faded when present; otherwise the target must carry a
                        // CanvasGroup.
                        if( target.GetComponent<Graphic>())
                        {
                            return target.GetComponent<Graphic>().DOFade(valueFloat, duration).SetAs(tweenParams);
                        }
                        else
                        {
                            return target.GetComponent<CanvasGroup>().DOFade(valueFloat, duration).SetAs(tweenParams);
                        }

                    case TweenType.Rotation:
                        return target.transform.DOLocalRotate(valueVector3, duration).SetAs(tweenParams);

                    case TweenType.Move:
                        return target.transform.DOLocalMove(valueVector3, duration).SetAs(tweenParams);

                    case TweenType.MoveX:
                        return target.transform.DOLocalMoveX(valueFloat, duration).SetAs(tweenParams);

                    case TweenType.MoveY:
                        return target.transform.DOLocalMoveY(valueFloat, duration).SetAs(tweenParams);

                    case TweenType.ShakePosition:
                        // A duration of zero or below is raised to 0.01 seconds; the shake uses
                        // vibrato 10, randomness 90, no snapping and fades out.
                        return target.transform.DOShakePosition(duration <= 0f ? 0.01f : duration, valueVector3, 10, 90, false, true).SetAs(tweenParams);

                    case TweenType.ShakeScale:
                        return target.transform.DOShakeScale(duration <= 0f ? 0.01f : duration, valueVector3).SetAs(tweenParams);
                }
            }

            // Only reached when target is null, since every TweenType has a case.
            return null;
        }

        public bool IsInfiniteLoops()
        {
            return loops < 0;
        }

        private bool IsEnable()
        {
            return target != null;
        }
    }
}
