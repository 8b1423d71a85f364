/*
 * Implements IStateSelector by finding a TweenState by name and running it. The tweens it starts
 * are tracked per requested name in tweenListByName and registered in ActiveTweenPool under their
 * hash codes. With isParallelTween off, each Set kills every tracked tween first; with it on, only
 * tweens started under the same name are killed. OnComplete reports the name once that state's
 * sequence finishes.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using Sirenix.OdinInspector;
using Sirenix.Utilities;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using Object = UnityEngine.Object;

namespace ClientMV.UI.StateSelector {
    public class TweenSelector_V3 : UIBehaviour, IStateSelector, IStateEditor {
        [SerializeField, LabelText("다중 실행 허용")]
        private bool isParallelTween;


        [SerializeField, HorizontalGroup("default"), ValueDropdown("StateDropdownList")]
        private string defaultStateName;

        [SerializeField, HideInInspector] private List<TweenState> stateList = new List<TweenState>();


        /// <summary>
        /// Holds the Name stored on the matched state, not the spelling passed to Set.
        /// </summary>
        [ShowInInspector, DisplayAsString] private string currentStateName = string.Empty;

        /// <summary>
        /// Keyed by the name exactly as passed to Set, so Set("Open") and Set("OPEN") match the
        /// same state but use two keys.
        /// </summary>
        private Dictionary<string, List<Tween>> tweenListByName = new Dictionary<string, List<Tween>>();

        private CompleteEvent onComplete = new CompleteEvent();

        public CompleteEvent OnComplete => onComplete;

        protected override void Awake() {
            base.Awake();
            // A default name that matches no state is skipped silently, because Set just returns
            // false.
            if (defaultStateName != null) Set(defaultStateName);
        }

        #region Set

        public bool Set(string name) {
            // Compares both names in upper case; with duplicate names the first one in the list
            // wins.
            var find = stateList.Find(x => x.Name.ToUpper() == name.ToUpper());
            if (find != null) {
                if (isParallelTween) {
                    // Killing happens before Apply, so the newly started tweens are never caught
                    // by it.
                    KillTween(name);
                } else {
                    KillTweens();
                }

                var list = find.Apply();
                currentStateName = find.Name;
                // Each tween is registered under its hash code, the same key KillTweens and
                // KillTween pass to Kill.
                list.ForEach(x => ActiveTweenPool.Instance.Add(x.GetHashCode(), x));
                tweenListByName[name] = list;

                // Plain assignment replaces any earlier handler on the sequence; looping tweens
                // outside it do not delay this event.
                list[0].onComplete = () => { onComplete.Invoke(name); };
                return true;
            }

            return false;
        }

        public void KillTweens() {
            tweenListByName.ForEach(x => {
                x.Value.ForEach(t => ActiveTweenPool.Instance.Kill(t.GetHashCode(), false));
            });

            tweenListByName.Clear();
        }

        private void KillTween(string name) {
            if (tweenListByName.ContainsKey(name)) {
                tweenListByName[name].ForEach(x => ActiveTweenPool.Instance.Kill(x.GetHashCode(), false));
                tweenListByName.Remove(name);
            }
        }

        #endregion

        public class CompleteEvent : UnityEvent<string> { }
    }
}
