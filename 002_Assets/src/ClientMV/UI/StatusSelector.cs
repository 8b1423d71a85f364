/*
 * Switches a UI object between named statuses set up in the inspector. StatusSelector finds a
 * Status by index or by a name that ignores case. The Status writes its stored active flag, color,
 * interactable flag or nested status name back onto each captured target, then starts its tweens
 * through one DOTween sequence. Started tweens are kept per target-set name, so applying a status
 * with the same target-set name kills them first, while other target sets keep running.
 * Infinite-loop tweens of statuses named with "Match" go to TweenSync, which aligns their playback
 * time.
 */
using DG.Tweening;
using Melvezo;
using IxmeZa;
using Sirenix.OdinInspector;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace ClientMV.UI
{
	/// <summary>
	/// Snapshot of one target's state: the constructor reads it from the object as it is now, and
	/// Apply writes it back, passing statusName to a StatusSelector on the target.
	/// </summary>
	[Serializable]
	class Property
	{
		[HorizontalGroup(100), HideLabel, ReadOnly, SerializeField]
		GameObject target;

		[HorizontalGroup(30), LabelWidth(10), LabelText("A"), SerializeField]
		bool active;

		[HorizontalGroup(30), LabelWidth(0.1f), ShowIf("HasGraphic"), SerializeField]
		Color Color;

		[HorizontalGroup(30), LabelWidth(10), LabelText("I"), ShowIf("HasSelectable"), SerializeField]
		bool interactable;

		[HorizontalGroup(0), HideLabel, ValueDropdown("GetStatusNameDropdownList"), ShowIf("HasStatusSelector"), SerializeField]
		string statusName;

		/// <summary>
		/// Component caches filled lazily by the Has* methods; each isInited flag becomes true
		/// after the first lookup even when the component is missing, so each GetComponent runs at
		/// most once per instance.
		/// </summary>
		Graphic graphic;
		Selectable selectable;
		StatusSelector statusSelector;
		bool isInitedGraphic;
		bool isInitedSelectable;
		bool isInitedStatusSelector;

		public Property(GameObject target)
		{
			// A null target leaves every field at its default and turns Apply into a no-op.
			if (target == null)
			{
				Debug.LogWarning("StatusSelector에서 삭제된 오브젝트에 접근하고 있습니다.");
				return;
			}

			this.target = target;
			active = target.activeSelf;

			if (HasGraphic())
				Color = graphic.color;
			if (HasSelectable())
				interactable = selectable.interactable;
		}

		public void Apply()
		{
			if (target == null)
				return;

			target.SetActive(active);

			// An inactive target skips color, interactable and nested status; these are written
			// only when the status switches the target on.
			if (!active)
				return;

			if (HasGraphic())
				graphic.color = Color;
			if (HasSelectable())
				selectable.interactable = interactable;
			if (HasStatusSelector())
				statusSelector.Set(statusName);
		}

		public bool IsEqualTarget(GameObject target)
		{
			return this.target == target;
		}

		bool HasGraphic()
		{
			if (isInitedGraphic == false)
			{
				isInitedGraphic = true;
				graphic = target.GetComponent<Graphic>();
			}

			return graphic != null;
		}

		bool HasSelectable()
		{
			if (isInitedSelectable == false)
			{
				isInitedSelectable = true;
				selectable = target.GetComponent<Selectable>();
			}

 			return selectable != null;
		}

		bool HasStatusSelector()
		{
			if (isInitedStatusSelector == false)
			{
				isInitedStatusSelector = true;
				statusSelector = target.GetComponent<StatusSelector>();
			}

			return statusSelector != null;
		}
	}

	/// <summary>
	/// Keeps looping tweens registered under one name in phase by moving each new tween, and the
	/// others, to the elapsed time of the first live entry.
	/// </summary>
	static class TweenSync
	{
		static Dictionary<string, List<IxmeZa.WeakReference<Tween>>> data = new Dictionary<string, List<IxmeZa.WeakReference<Tween>>>();

		public static void Add(string name, Tween tw)
		{
			IxmeZa.WeakReference<Tween> weak = new IxmeZa.WeakReference<Tween>(tw);
			List<IxmeZa.WeakReference<Tween>> list;

			if (data.TryGetValue(name, out list) == false)
			{
				list = new List<IxmeZa.WeakReference<Tween>>();
				data.Add(name, list);
			}

			// Drops entries whose tween is gone or no longer active; after a removal the same
			// index is checked again.
			for(int i = 0; i < list.Count; i++)
			{
				if (list[i].IsAlive == false || list[i].Target.IsActive() == false)
				{
					list.SwitchingRemoveAt(i);
					--i;
				}
			}

            // 복수의 Tween인 경우 싱크를 맞춤.
            if (list.Count > 0)
			{
				// Loops() is -1 for infinite loops. Elapsed(true) counts completed loops, so 2.5 s
				// into a 1 s loop gives 2.5. Every later entry and the new tween is restarted with
				// zero delay and sent there playing, while the first entry runs on untouched.
				if (list.First().Target.Loops() == -1 || list.First().Target.Loops() > 0)
				{
					var elapsedTime = list.First().Target.Elapsed(true);
					for(int i = 1; i < list.Count; ++i)
					{
						list[i].Target.Restart(true, 0f);
						list[i].Target.Goto(elapsedTime, true);
					}

					tw.Restart(true, 0f);
					tw.Goto(elapsedTime, true);
				}
			}

			list.Add(weak);
		}
	}

	[Serializable]
	class TargetSet
	{
		public string Name;

		[SerializeField]
		[IndentAttribute(1)]
		public List<GameObject> TargetList;		
	}

	[Serializable]
	class Status
	{
        [HorizontalGroup(0)]
		[GUIColor(0f, 1f, 0.992f, 1f)]
        public string Name;
		
        [SerializeField]
        [IndentAttribute(1)]
		public string TargetSetName;

		[IndentAttribute(1)]
		[LabelText("Property"), ListDrawerSettings(DraggableItems = false, HideAddButton = true)]
		[SerializeField]
		List<Property> propertyList;

		[IndentAttribute(1)]
		[LabelText("Tweener"), ListDrawerSettings(DraggableItems = true, HideAddButton = true, OnTitleBarGUI = "AddTweener")]
		[SerializeField]
		List<TweenerProperty> tweenerList;

		public Status()
		{
		}

		/// <summary>
		/// Writes every property, then builds a sequence from the tweeners in list order, joining
		/// or appending each finite tween. An infinite-loop tweener gets a callback at its position
		/// that creates, plays and records its tween when the sequence reaches it. That tween lands
		/// in the returned list after Apply has returned, so later kills still reach it. Returns
		/// null when there is no tweener list.
		/// </summary>
		[HorizontalGroup(50)]
		[Button]
		[GUIColor(0.56f, 0.88f, 1f, 1f)]
		public List<Tween> Apply()
		{
			foreach (var property in propertyList)
				property.Apply();

			if (this.tweenerList != null)
			{
				List<Tween> tweenList = new List<Tween>();

				Sequence sequence = DOTween.Sequence();
                foreach (var tweener in this.tweenerList)
                {
                    if (tweener.IsInfiniteLoops())
					{
						sequence.AppendCallbackFix(() => 
						{
							var t = tweener.Apply();
							t.Play();
							tweenList.Add(t);
							// Case-sensitive test; a status named "MatchBlink" joins the shared
							// "Match" group.
							if (Name.Contains("Match"))
								TweenSync.Add("Match", t);
						});

					}
                    else
                    {
                        var t = tweener.Apply();

                        if (tweener.Join)
                            sequence.Join(t);
                        else
                            sequence.Append(t);
                    }
                }

                sequence.Play();
				tweenList.Add(sequence);

				return tweenList;
			}

			return null;
		}
	}

	public class StatusSelector : UIBehaviour, StateSelector.IStateSelector
	{
		[SerializeField, HorizontalGroup("Default"), DisplayAsString, LabelWidth(0.1f), LabelText("Default")]
		int defaultIndex;

		[Title("Status")]
		[SerializeField, PropertyOrder(1), ListDrawerSettings(DraggableItems = false, HideAddButton = true)]
		List<Status> statusList;

		[SerializeField, HorizontalGroup("Default"), DisplayAsString, LabelText("Default")]
		string defaultName = "--";

		public string DefaultName { get { return this.defaultName; } }
		public int DefaultIndex { get { return this.defaultIndex; } }

		/// <summary>
		/// Tweens of the last status applied per target-set name; each value is the same list
		/// instance that Status.Apply keeps filling from callbacks.
		/// </summary>
		private Dictionary<string, List<Tween>> tweenListDic = new Dictionary<string, List<Tween>>();

		protected override void Awake()
		{
			SetStatus(defaultIndex);
		}

		/// <summary>
		/// Takes the first status whose name matches without regard to case; an unknown name
		/// changes nothing and returns false.
		/// </summary>
		public bool Set(string name)
		{
			string nameUpper = name.ToUpper();
			var status = statusList.Find(x => x.Name.ToUpper() == nameUpper);
			if (status != null)
			{
				KillTween(status.TargetSetName);
				AddTweenListDic(status.TargetSetName, status.Apply());
				return true;
			}

			return false;
		}

		public bool SetStatus(int index)
		{
			if (statusList != null && statusList.Count > 0)
			{
				KillTween(statusList[index].TargetSetName);
				AddTweenListDic(statusList[index].TargetSetName, statusList[index].Apply());
				return true;
			}
			return false;
		}

		public bool SetStatus(string name)
		{
			return Set(name);
		}

		private void AddTweenListDic(string key, List<Tween> tweenList)
		{
			if (tweenListDic.ContainsKey(key) == false)
				tweenListDic.Add(key, null);
			tweenListDic[key] = tweenList;
		}

        /// <summary>
        /// Pauses and kills each stored tween without sending it to its end, then clears the entry
        /// so a second call does nothing.
        /// </summary>
        private void KillTween(string targetSetName)
		{
			if (tweenListDic.ContainsKey(targetSetName) == false)
				return;

			if (tweenListDic[targetSetName] == null)
				return;

			foreach(var tween in tweenListDic[targetSetName])
            {
				tween.Pause();
				tween.Kill(false);
            }

			tweenListDic[targetSetName] = null;
        }
	}
}
