using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace ClientMV.UI
{
    /// <summary>
    /// BattlefieldLifeGauge 의 나머지: Awake 에서 찾는 UI, 현재/최대 값, 연출 시간과 이징, 피해 숫자 풀
    /// </summary>
    partial class BattlefieldLifeGauge
    {
        /// <summary>
        /// Durations and delays are in seconds, the unit DOTween takes, and each Ease goes with the
        /// duration just above it.
        /// </summary>
        [SerializeField] float foreDuration = 0.3f;
        [SerializeField] Ease foreEase = Ease.OutQuad;
        [SerializeField] float backDuration = 0.5f;
        [SerializeField] Ease backEase = Ease.InQuad;
        [SerializeField] float backDelay = 0.3f;
        [SerializeField] float diffMoveDuration = 1f;
        [SerializeField] Ease diffMoveEase = Ease.OutCubic;
        [SerializeField] float diffAlphaDuration = 0.5f;
        [SerializeField] Ease diffAlphaEase = Ease.Linear;
        [SerializeField] float diffAlphaDelay = 0.5f;

        Text lifeText;
        Text diffText;
        Image foreBar;
        Image backBar;
        Image lightEffect;

        float lightEffectParentWidth;
        float diffTextParentHeight;

        int max;
        int current;
        bool isHideHp;
        bool isToggledLight;
        Sequence maxTweener;

        /// <summary>
        /// One pool per gauge, so damage numbers are cloned from this gauge's own Original.
        /// </summary>
        readonly Pool pool = new Pool();

        partial class Pool
        {
            /// <summary> 복제해 쓰는 원본 피해 숫자 </summary>
            public Text Original;
        }
    }
}
