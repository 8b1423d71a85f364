/*
 * Plays staggered pop-in and pop-out tweens over a list of RectTransforms set in the inspector.
 * The first Show records which targets are active at that moment, and every later Show and Hide
 * reuses that list. Each call first kills the sequence this component registered in
 * ActiveTweenPool under its hash code. It then builds one DOTween sequence with a scale tweener
 * per target, plays it, registers it under the same key and returns it, so a Hide started mid-Show
 * replaces the Show. Both methods return null when there is nothing to animate.
 */
using System.Collections.Generic;
using Melvezo;
using DG.Tweening;
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.EventSystems;

namespace ClientMV.UI.Modal
{
    public class PopupUIAnimation : UIBehaviour
    {
        /// <summary>
        /// Show timing: target i waits i * 0.02 s, then scales from 0.85 to 1 over 0.25 s with
        /// overshoot. With three targets the last one finishes at 0.04 + 0.25 = 0.29 s.
        /// </summary>
        [DisplayAsString] [BoxGroup("Show")] private readonly float showDuration = 0.25f;
        [DisplayAsString] [BoxGroup("Show")] private readonly float showIntervalDelay = 0.02f;
        [DisplayAsString] [BoxGroup("Show")] private readonly Vector3 showScaleFrom = new Vector3(0.85f, 0.85f, 1);
        [DisplayAsString] [BoxGroup("Show")] private readonly Ease showEase = Ease.OutBack;
        /// <summary>
        /// Hide timing: target i waits i * 0.015 s, then shrinks to 0.9 over 0.1 s. With three
        /// targets the sequence ends at 0.03 + 0.1 = 0.13 s.
        /// </summary>
        [DisplayAsString] [BoxGroup("Hide")] private readonly float hideDuration = 0.1f;
        [DisplayAsString] [BoxGroup("Hide")] private readonly float hideIntervalDelay = 0.015f;
        [DisplayAsString] [BoxGroup("Hide")] private readonly Vector3 hideScaleTo = new Vector3(0.9f, 0.9f, 1);
        [DisplayAsString] [BoxGroup("Hide")] private readonly Ease hideEase = Ease.InCubic;

        [SerializeField] [ListDrawerSettings(HideAddButton = true)]
        private List<RectTransform> targetList = new List<RectTransform>();

        /// <summary>
        /// Built once, on the first Show, from the targets active then. It stays null until that
        /// call, so a Hide before any Show returns null.
        /// </summary>
        private List<RectTransform> showList;

        private Dictionary<RectTransform, Vector3> defaultPositionByTarget = new Dictionary<RectTransform, Vector3>();

        protected override void Awake()
        {
            base.Awake();
            targetList.ForEach(x => { defaultPositionByTarget.Add(x, x.localPosition); });
        }

        [Button(ButtonSizes.Large)]
        [ButtonGroup("button")]
        [DisableInEditorMode]
        public Tween Show()
        {
            ActiveTweenPool.Instance.Kill(GetHashCode(), false);
            if (showList == null)
            {
                showList = new List<RectTransform>();
                foreach (var target in targetList)
                {
                    if (target.GetActiveSelf())
                    {
                        showList.Add(target);
                    }
                }
            }

            if (showList.Count > 0)
            {
                var seq = DOTween.Sequence();

                for (int i = 0; i < showList.Count; i++)
                {
                    var target = showList[i];
                    var tweenTarget = target.GetOrAddComponent<CanvasGroup>();
                    // Each target is reset to the start scale and made transparent before the
                    // sequence plays. It stays invisible until its own delay ends and OnStart sets
                    // alpha to 1.
                    target.localScale = showScaleFrom;

                    if (tweenTarget == null)
                    {
                        target.SetActive(false);
                    }
                    else
                    {
                        target.SetActive(true);
                        tweenTarget.alpha = 0;
                    }

                    var tweener = target
                        .DOScale(Vector3.one, showDuration)
                        .SetEase(showEase).SetDelay(i * showIntervalDelay).OnStart(() =>
                        {
                            if (tweenTarget == null)
                            {
                                target.SetActive(true);
                            }
                            else
                            {
                                target.SetActive(true);
                                tweenTarget.alpha = 1;
                            }
                        });

                    // Join runs all tweeners in parallel, so the stagger comes only from each
                    // tweener's delay.
                    seq.Join(tweener);
                }

                seq.Play();
                ActiveTweenPool.Instance.Add(GetHashCode(), seq);
                return seq;
            }
            else
            {
                return null;
            }
        }

        [Button(ButtonSizes.Large)]
        [ButtonGroup("button")]
        [DisableInEditorMode]
        public Tween Hide()
        {
            ActiveTweenPool.Instance.Kill(GetHashCode(), false);
            if (showList != null && showList.Count > 0)
            {
                var seq = DOTween.Sequence();

                // Delays come from the index, not the loop order, so index 0 still shrinks first
                // and the reverse loop does not change timing.
                for (int i = showList.Count - 1; i >= 0; i--)
                {
                    var target = showList[i];
                    var tweenTarget = target.GetOrAddComponent<CanvasGroup>();
                    var tweener = target
                        .DOScale(hideScaleTo, hideDuration)
                        .SetEase(hideEase)
                        .SetDelay(i * hideIntervalDelay)
                        .OnComplete(() =>
                        {
                            if (tweenTarget == null)
                            {
                                target.SetActive(false);
                            }
                            else
                            {
                                tweenTarget.alpha = 0;
                            }
                        });

                    seq.Join(tweener);
                }

                seq.Play();
                ActiveTweenPool.Instance.Add(GetHashCode(), seq);
                return seq;
            }
            else
            {
                return null;
            }
        }
    }
}
