/*
 * Builds a new Sequence holding only AppendDelayedCallback's delay and callback, updating in the
 * normal loop and optionally ignoring Time.timeScale.
 */
using DG.Tweening;

namespace IxmeZa
{
    public static class DOVirtualEx
    {
        /// <summary>
        /// DOVirtual.DelayedCall의 버그 수정 버전
        /// </summary>
        public static Sequence DelayedCallFix(this float delay, TweenCallback action, bool ignoreTimeScale = false)
        {
            var s = DOTween.Sequence();
            s.AppendDelayedCallback(delay, action);
            s.SetUpdate(UpdateType.Normal, ignoreTimeScale);
            return s;
        }
    }
}
