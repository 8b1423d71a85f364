/*
 * Slides one battle menu item from startPosition to endPosition with a DOTween move. An optional
 * delay lets a parent stagger several items.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using DG.Tweening;
using Sirenix.OdinInspector;

namespace ClientMV.UI.Battle
{
    public class BattleContentsItem : UIBehaviour
    {
        [SerializeField]
        Vector3 startPosition = new Vector3(-1200.0f, 0.0f, 0.0f);
        [SerializeField]
        Vector3 endPosition = Vector3.zero;

        [SerializeField]
        float duration = 0.7f;

        [SerializeField]
        Ease ease = Ease.OutExpo;

        protected override void Awake()
        {
            // Parks the item at the start offset so it does not sit at its final spot before the
            // first tween.
            transform.localPosition = startPosition;
        }

        public void PlayTween(float delay = 0.0f)
        {
            // Resetting first makes every replay start from the same offset, even if an earlier
            // tween is unfinished.
            transform.localPosition = startPosition;
            transform.DOLocalMove(endPosition, duration).SetEase(ease).SetDelay(delay);
        }

        [Button()]
        void Play()
        {
            PlayTween(0.0f);
        }
    }
}
