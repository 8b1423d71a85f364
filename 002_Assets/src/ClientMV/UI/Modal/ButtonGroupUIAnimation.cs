/*
 * Slides a group of UI objects up from below and back down with staggered DOTween moves. Awake
 * records each target's resting local position and an off-screen y value. Show takes the targets
 * that are active at that moment, parks them at that y and tweens them home, while Hide tweens
 * that same remembered list back down. Each call first passes this component's hash code to
 * ActiveTweenPool.Kill, then registers any new sequence under that key with Add.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;

namespace ClientMV.UI.Modal
{
    public class ButtonGroupUIAnimation : UIBehaviour
    {
        [SerializeField]
        List<GameObject> targets;

        const float SHOW_DURATION = 0.3f;
        const float HIDE_DURATION = 0.16f;
        const float SHOW_INTERVAL_DELAY = 0.02f;
        const float HIDE_INTERVAL_DELAY = 0.01f;

        /// <summary>
        /// Local y used as the off-screen position, derived from screen height: on a 1080-pixel
        /// screen it is -540 - 100 = -640.
        /// </summary>
        float hidePositionY;
        Dictionary<GameObject, Vector3> defaultPositionDict;
        /// <summary>
        /// Targets chosen by the last Show; Hide animates exactly this list, so a Hide before any
        /// Show returns null.
        /// </summary>
        List<GameObject> showList = new List<GameObject>();

        protected override void Awake()
        {
            base.Awake();
            hidePositionY = -Screen.height * 0.5f - 100f;
            defaultPositionDict = new Dictionary<GameObject, Vector3>();
            UpdateDefaultPosition();
        }

        public Tween Show()
        {
            ActiveTweenPool.Instance.Kill( GetHashCode(), false );
            showList.Clear();
            foreach ( GameObject target in targets )
            {
                // Only targets that are already active get animated; inactive ones stay hidden and
                // are also left out of the next Hide.
                if ( target.activeSelf )
                {
                    showList.Add( target );
                }
            }

            if ( showList.Count > 0 )
            {
                Sequence sequence = DOTween.Sequence();
                for ( int i = 0; i < showList.Count; i++ )
                {
                    GameObject target = showList[i];
                    Vector3 hiddenPosition = target.transform.localPosition;
                    hiddenPosition.y = hidePositionY;
                    // The target is moved to the hidden y while briefly active and then
                    // deactivated; its tween's OnStart reactivates it, so it reappears only when
                    // its own delayed move begins.
                    target.SetActive( true );
                    target.transform.localPosition = hiddenPosition;
                    target.SetActive( false );
                    Vector3 defaultPosition = defaultPositionDict[target];
                    // Item i waits i × 0.02 s, so three targets start at 0, 0.02 and 0.04 s and
                    // the whole sequence ends at 0.34 s.
                    Tweener tweener = target.transform.DOLocalMove( defaultPosition, SHOW_DURATION, false )
                        .SetEase( Ease.OutExpo )
                        .SetDelay( i * SHOW_INTERVAL_DELAY );
                    tweener.OnStart( () =>
                    {
                        target.SetActive( true );
                    } );
                    sequence.Join( tweener );
                }
                sequence.Play();
                ActiveTweenPool.Instance.Add( GetHashCode(), sequence );
                return sequence;
            }
            return null;
        }

        public Tween Hide()
        {
            ActiveTweenPool.Instance.Kill( GetHashCode(), false );
            if ( showList.Count > 0 )
            {
                Sequence sequence = DOTween.Sequence();
                // The loop runs backwards, but each delay still comes from the item's index: item
                // 0 leaves at once and item i after i × 0.01 s.
                for ( int i = showList.Count - 1; i >= 0; i-- )
                {
                    GameObject target = showList[i];
                    Vector3 hiddenPosition = target.transform.localPosition;
                    hiddenPosition.y = hidePositionY;
                    sequence.Join( target.transform.DOLocalMove( hiddenPosition, HIDE_DURATION, false )
                        .SetEase( Ease.InQuad )
                        .SetDelay( i * HIDE_INTERVAL_DELAY ) );
                }
                sequence.Play();
                ActiveTweenPool.Instance.Add( GetHashCode(), sequence );
                return sequence;
            }
            return null;
        }

        /// <summary>
        /// Show looks up every active target here, so this must run again after targets are added
        /// or repositioned, or the lookup throws.
        /// </summary>
        public void UpdateDefaultPosition()
        {
            defaultPositionDict.Clear();
            foreach ( GameObject target in targets )
            {
                defaultPositionDict[target] = target.transform.localPosition;
            }
        }
    }
}
