/*
 * Extension helpers for DOTween. Most build a tween over a dummy float, whose getter returns 0 and
 * whose setter ignores the value, and use it only as a timed slot in a Sequence or as a carrier
 * for OnComplete; others tween values held in closures. A static stack of tween sets and a
 * collector of paused and playing tweens sit beside them.
 */
using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace IxmeZa
{
    public static class DOTweenEx
    {
        /// <summary>
        /// 인터벌 딜레이 값이 정수일때 멈추는 버그 수정
        /// </summary>
        public static Sequence AppendIntervalFix(this Sequence s, float delay)
        {
            var getter = new DOGetter<float>(() => 0);
            var setter = new DOSetter<float>((v) => { });
            // The empty tween lasts delay seconds; zero or negative delays become 0.00001, so the
            // appended step always has a positive duration.
            s.Append(DOTween.To(getter, setter, 0, delay > 0 ? delay : 0.00001f));
            return s;
        }

        /// <summary>
        /// AppendCallback의 가비지 할당 문제 해결
        /// https://github.com/Demigiant/dotween/issues/124
        /// </summary>
        public static Sequence AppendCallbackFix(this Sequence s, TweenCallback callback)
        {
            var getter = new DOGetter<float>(() => 0);
            var setter = new DOSetter<float>((v) => { });

            // The callback is attached as OnComplete of a near-zero tween instead of through
            // Sequence.AppendCallback.
            var tweener = DOTween.To(getter, setter, 0, 0.00001f);
            tweener.OnComplete(callback);
            s.Append(tweener);
            return s;
        }

        /// <summary>
        /// AppendDelayedCallback 같은거... 딜레이시간이 지나고나서 1프레임 후에 콜백이 아니라, 
        /// 딜레이시간이 지나는 프레임에 바로 콜백이 호출되는 버그 수정
        /// 
        /// https://github.com/Demigiant/dotween/issues/79
        /// </summary>
        public static Sequence AppendDelayedCallback(this Sequence s, float delay, TweenCallback afterDelayCallback)
        {
            var getter = new DOGetter<float>(() => 0);
            var setter = new DOSetter<float>((v) => { });
            var tweener = DOTween.To(getter, setter, 0, delay > 0 ? delay : 0.00001f);
            // With a null callback, only the delay is appended.
            if (afterDelayCallback != null)
            {
                tweener.OnComplete(afterDelayCallback);
            }
            s.Append(tweener);
            return s;
        }

        public static Tweener DOAnchoredMove(this RectTransform target, Vector3 endValue, float duration, bool snapping=false)
        {
            // anchoredPosition is tweened as a Vector3 and its z is dropped on assignment;
            // SetTarget ties the tween to target for target-based lookups such as
            // DOTween.Kill(target).
            return DOTween.To(() => (Vector3)target.anchoredPosition, x => target.anchoredPosition = x, endValue, duration)
                .SetOptions(snapping)
                .SetTarget(target);
        }

        public static Tweener DOMoveXZ(this Transform target, Vector2 endValue, float duration, bool snapping=false)
        {
            Vector3 originPos = target.position;
            bool first = true;
            var t = 0f;

            // Tweens a fraction from 0 to 1 and lerps x and z toward endValue.x and endValue.y.
            // The start position is taken on the first setter call, not when the tween is built,
            // and y is reread each step so other changes to height are kept.
            return DOTween.To(() => t, (t_) => {
                if (first) { 
                    originPos = target.position;
                    first = false;
                }

                t = t_;
                target.position = new Vector3(Mathf.Lerp(originPos.x, endValue.x, t), target.position.y, Mathf.Lerp(originPos.z, endValue.y, t));
            }, 1, duration);
        }

        public static Tweener ToFloat(this float startValue, float endValue, float duration, 
            Action<float> onUpdate)
        {
            // The current value lives in the closure; durations of zero or less become 0.00001, as
            // in the Vector2 variant below.
            float t = startValue;
            var tweener = DOTween.To(() => t, (t_) => {
                t = t_;
                onUpdate(t);
            }, endValue, duration <= 0 ? 0.00001f : duration);
            
            return tweener;
        }

        public static Tweener ToVector2(Vector2 startValue, Vector2 endValue, float duration,
            Action<Vector2> onUpdate)
        {
            Vector2 t = startValue;
            var tweener = DOTween.To(() => t, (value) => {
                t = value;
                onUpdate(t);
            }, endValue, duration <= 0 ? 0.00001f : duration);

            return tweener;
        }

        #region tween set을 쌓고, 트윈 조각을 조각내는 함수들
        /// <summary>
        /// One stack is shared by all callers, so pushes and pops must pair up; PopTweenSet on an
        /// empty stack throws InvalidOperationException.
        /// </summary>
        private static Stack<HashSet<Tween>> tweenSet = new Stack<HashSet<Tween>>();
        public static void PushTweenSet(HashSet<Tween> set)
        {
            tweenSet.Push(set);
        }

        public static HashSet<Tween> PopTweenSet()
        {
            return tweenSet.Pop();
        }

        public static List<Tween> GetAllTweens()
        {
            List<Tween> all = new List<Tween>();
            // Either query can return null, which is skipped.
            List<Tween> temp = DOTween.PausedTweens();
            if (temp != null)
            {
                all.AddRange(temp);
            }
            temp = DOTween.PlayingTweens();
            if (temp != null)
            {
                all.AddRange(temp);
            }

            return all;
        }
        #endregion tween set을 쌓고, 트윈 조각을 조각내는 함수들
    }
}
