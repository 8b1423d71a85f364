/*
 * Older form of the status switcher, with every part nested in one component. A Status writes each
 * enabled Property back to its captured target and builds DOTween tweens from its TweenerProperty
 * entries. Finite tweens go into one sequence, and infinite-loop tweens play on their own. Every
 * started tween is registered in ActiveTweenPool under its hash code. The component remembers only
 * the codes of the last applied status and kills them through the pool before it applies the next
 * one.
 */
using DG.Tweening;
using Melvezo;
using Sirenix.OdinInspector;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace ClientMV.UI
{
	public class StatusSelector_old : UIBehaviour
	{
		public enum StatusPreset
		{
			Normal,
			Highlighted,
			Pressed,
			Disabled,
		}

		/// <summary>
		/// Captured state of one target; Apply writes active, color and interactable back only
		/// while use is set, and the component checks call GetComponent again on every use.
		/// </summary>
		[Serializable]
		public class Property
		{
			[HorizontalGroup(120), HideLabel, ReadOnly]
			[SerializeField]
			public GameObject target;

			[HorizontalGroup(30), LabelWidth(10), LabelText("A"), EnableIf("use")]
			[SerializeField]
			public bool active;

			[HorizontalGroup(30), LabelWidth(0.1f), ShowIf("UseColor"), EnableIf("use")]
			[SerializeField]
			public Color Color;

			[HorizontalGroup(30), LabelWidth(10), LabelText("I"), ShowIf("UseInteractable"), EnableIf("use")]
			[SerializeField]
			public bool interactable;

			[HorizontalGroup(20, 5), HideLabel]
            [SerializeField]
			public bool use = true;
			
			/// <summary>
			/// Reads the object's current active flag, color and interactable, so a new entry
			/// starts out matching the scene.
			/// </summary>
			public Property(GameObject target)
			{
				this.target = target;
				active = target.activeSelf;

				if (this.UseColor())
					Color = target.GetComponent<Graphic>().color;
				if (this.UseInteractable())
					interactable = target.GetComponent<Selectable>().interactable;
			}

			public void Apply()
			{
				if (use)
				{
					target.SetActive(active);
					if (this.UseColor())
						target.GetComponent<Graphic>().color = Color;
					if (this.UseInteractable())
						target.GetComponent<Selectable>().interactable = interactable;
				}
			}

			public bool IsEqualTarget(GameObject target)
			{
				return this.target == target;
			}

			public bool UseColor()
			{
				return this.target.GetComponent<Graphic>() != null;
			}

			public bool UseInteractable()
			{
				return this.target.GetComponent<Selectable>() != null;
			}
		}

		/// <summary>
		/// Describes one tween; the Odin ShowIf/EnableIf helpers below pick which value field is
		/// shown for the chosen type and lock most fields while no target is set.
		/// </summary>
		[Serializable]
		public class TweenerProperty
		{
			public enum TweenType
			{
				Alpha,
				Color,
				Rotation,
				Scale,
				ScaleXYZ,
				Move,
			}

			[HideLabel]
			[SerializeField]
			public GameObject target;

			[IndentAttribute(1)]
			[EnableIf("IsEnable"), SerializeField]
			public bool Join;

			[IndentAttribute(1)]
			[EnableIf("IsEnable"), SerializeField]
			public float duration = 0;

			[IndentAttribute(1)]
			[EnableIf("IsEnable"), SerializeField]
			public float delay;

			[IndentAttribute(1)]
			[EnableIf("IsEnable"), SerializeField]
			public int loops;

			[IndentAttribute(1)]
			[EnableIf("IsEnable"), SerializeField]
			public TweenType tweenType;

			[IndentAttribute(1)]
			[ShowIf("IsFloat"), EnableIf("IsEnable"), LabelText("value"), SerializeField]
			public float valueFloat;

			[IndentAttribute(2)]
			[ShowIf("IsLoops"), SerializeField]
			public LoopType loopType = LoopType.Yoyo;

			[IndentAttribute(1)]
			[EnableIf("IsEnable"), SerializeField]
			public Ease ease = Ease.Linear;

			[IndentAttribute(1)]
			[ShowIf("IsVector3"), EnableIf("IsEnable"), LabelText("value"), SerializeField]
			public Vector3 valueVector3 = Vector3.zero;

			[IndentAttribute(1)]
			[ShowIf("IsColor"), EnableIf("IsEnable"), LabelText("value"), SerializeField]
			public Color valueColor = Color.white;


			public TweenerProperty()
			{
			}

			/// <summary>
			/// Builds a DOTween tweener for the target with the ease, delay and loops in the
			/// fields, or returns null without a target. Scale uses valueFloat as a uniform scale.
			/// ScaleXYZ, Rotation and Move use valueVector3 in local space, and Color uses
			/// valueColor.
			/// </summary>
			public Tweener Apply()
			{
				if (this.IsEnable())
				{
					var param = new TweenParams();
					param.SetEase(this.ease);
					param.SetDelay(this.delay);
					param.SetLoops(this.loops, this.loopType);

					switch (tweenType)
					{
						case TweenType.Scale:
							return this.target.transform.DOScale(this.valueFloat, this.duration).SetAs(param);
						case TweenType.ScaleXYZ:
							return this.target.transform.DOScale(this.valueVector3, this.duration).SetAs(param);
						case TweenType.Color:
							return this.target.GetComponent<Graphic>().DOColor(this.valueColor, this.duration).SetAs(param);
						case TweenType.Alpha:
							{
								// Prefers a Graphic and falls back to a CanvasGroup to fade the
								// alpha to valueFloat.
								if (target.GetComponent<Graphic>())
									return this.target.GetComponent<Graphic>().DOFade(this.valueFloat, this.duration).SetAs(param);
								else
									return this.target.GetComponent<CanvasGroup>().DOFade(this.valueFloat, this.duration).SetAs(param);
							}
						case TweenType.Rotation:
							return this.target.transform.DOLocalRotate(this.valueVector3, this.duration).SetAs(param);
						case TweenType.Move:
							return this.target.transform.DOLocalMove(this.valueVector3, this.duration).SetAs(param);
					}
				}

				return null;
			}

			private bool IsEnable()
			{
				return this.target != null;
			}

			private bool IsFloat()
			{
				return tweenType == TweenType.Scale || tweenType == TweenType.Alpha;
			}

			private bool IsVector3()
			{
				return tweenType == TweenType.ScaleXYZ || tweenType == TweenType.Rotation || tweenType == TweenType.Move;
			}

			private bool IsColor()
			{
				return tweenType == TweenType.Color;
			}

			/// <summary>
			/// loopType only matters when the tween repeats: more than one loop, or -1 for
			/// infinite.
			/// </summary>
			private bool IsLoops()
			{
				return loops > 1 || loops < 0;
			}

			public bool IsInfiniteLoops()
			{
				return loops < 0;
			}
		}

		[Serializable]
		public class Status
		{
			[HorizontalGroup(0)]
			public string Name;

			[IndentAttribute(1)]
			[LabelText("Property"), ListDrawerSettings(DraggableItems = false, HideAddButton = true)]
			[SerializeField]
			public List<Property> propertyList;

			[IndentAttribute(1)]
			[LabelText("Tweener"), ListDrawerSettings(DraggableItems = true, HideAddButton = true)]
			[SerializeField]
			public List<TweenerProperty> tweenerList;
						
			public Status()
			{
			}

			[HorizontalGroup(50)]
			[Button]
			public List<int> Apply()
			{
				foreach (var p in this.propertyList)
					p.Apply();

				if (this.tweenerList.Count > 0)
				{
					List<int> tweenList = new List<int>();

					Sequence sequence = DOTween.Sequence();
					foreach (var tweener in this.tweenerList)
					{					
						var t = tweener.Apply();
						if (tweener.IsInfiniteLoops())
						{
                            t.Play();
                            tweenList.Add(t.GetHashCode());
                            ActiveTweenPool.Instance.Add(t.GetHashCode(), t);
                        }							
						else
						{
							// Join starts the tween together with the previously added one; Append
							// starts it after everything already in the sequence.
							if (tweener.Join)
								sequence.Join(t);
							else
								sequence.Append(t);
						}
							
					}

                    sequence.Play();
                    tweenList.Add(sequence.GetHashCode());
                    ActiveTweenPool.Instance.Add(sequence.GetHashCode(), sequence);

                    return tweenList;
				}
                return null;
			}
		}


		[SerializeField, HorizontalGroup("Default"), DisplayAsString, LabelWidth(0.1f), LabelText("Default")]
		int defaultIndex;

		[SerializeField, HorizontalGroup("Preview"), DisplayAsString, LabelWidth(0.1f), LabelText("Preview")]
		int previewIndex;

		[Title("Target")]
		[SerializeField, ListDrawerSettings(DraggableItems = true, HideAddButton = true), SceneObjectsOnly]
		public List<GameObject> targetList;
		
		[Title("Status")]
		[SerializeField, ListDrawerSettings(DraggableItems = false)]
		public List<Status> statusList;
		
		[SerializeField, HorizontalGroup("Default"), DisplayAsString, LabelText("Default")]
		private string defaultName = "--";

		public string DefaultName { get { return this.defaultName; } }
		public int DefaultIndex { get { return this.defaultIndex; } }

		/// <summary>
		/// Pool keys of the tweens started by the most recent status; KillTween stops them before
		/// another status is applied.
		/// </summary>
		private List<int> prevHashCodeList;

		protected override void Awake()
		{
			this.SetStatus(this.defaultIndex);
		}

		/// <summary>
		/// Stops the previous status's tweens before the lookup, so an unknown name still stops
		/// them while the properties stay as they were. Names must match exactly, including case.
		/// </summary>
		public void SetStatus(string name)
		{
            this.KillTween();
            var status = statusList.Find(x => x.Name == name);
			if (status != null)
			   prevHashCodeList = status.Apply();
		}

		public void SetStatus(int index)
		{
            this.KillTween();
            if (this.statusList != null && this.statusList.Count > 0)
			   prevHashCodeList = this.statusList[index].Apply();
		}
		
		public void SetStatusByPreset(StatusPreset preset)
		{
			this.SetStatus("@" + preset);
		}

        /// <summary>
        /// Kills each remembered tween through the pool by hash code, without completing it.
        /// </summary>
        private void KillTween()
        {
            if (prevHashCodeList == null)
                return;
            foreach (var i in prevHashCodeList)
            {
                ActiveTweenPool.Instance.Kill(i , false);
            }
		}
	}
}
