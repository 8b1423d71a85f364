/*
 * Defines range-limited meter values that drive a visual through OnApply, either at once or eased
 * over time, plus a group that fans settings out to several meters. Meter clamps its value into
 * its range. Each change to the value, range, step or step flag calls Apply. Apply either calls
 * OnApply directly or starts a coroutine chore that waits EasingDelay, then interpolates from the
 * previous target to the new one. Subclasses read ApplyValue inside OnApply, so they see
 * intermediate eased values. Nothing is applied while the component is inactive, and enabling it
 * reapplies the value without animation.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Melvezo;
using Sirenix.OdinInspector;

namespace ClientMV.UI
{
	public abstract class MeterBase : UIBehaviour
	{
		public abstract float Value { get; set; }

		public abstract float ValueMin { get; set; }
		public abstract float ValueMax { get; set; }
		public abstract float ValueStep { get; set; }

		public abstract void SetValueAndRange(float value_, float valueMin_, float valueMax_);
	}

	[ExecuteInEditMode]
	public abstract class Meter : MeterBase
	{
		#region Serialized fields.

		[SerializeField] [HideInInspector]
		private float value = 0.0f;

		[SerializeField] [HideInInspector]
		private float valueMin = 0.0f;

		[SerializeField] [HideInInspector]
		private float valueMax = 1.0f;

		[SerializeField] [HideInInspector]
		private bool useValueStep = false;

		[SerializeField] [HideInInspector]
		private float valueStep = 0.0f;

		[SerializeField] [HideInInspector]
		private bool useEasing = true;

		[SerializeField] [HideInInspector]
		private ClockType easingClockType = ClockType.UnityFrameTime;

		[SerializeField] [HideInInspector]
		private float easingInterval = 0.2f;

		[SerializeField] [HideInInspector]
		private Easing.Equation easingType = Easing.Equation.CircularEaseOut;

		[SerializeField] [HideInInspector]
		private float easingDelay = 0.0f;

		#endregion

		protected abstract void OnApply();

		private Chore animChore = null;
		private float prevValue = 0.0f;
		private float applyValue = 0.0f;

		#region Value options.

		[ShowInInspector] [TitleAttribute("Value Options")] [CustomValueDrawer("ValueSlider")]
		public override float Value
		{
			get { return value; }
			set
			{
				// The value is clamped against the range as it stands now. With min 0 and max 1,
				// assigning 1.5 stores 1, so widen the range first when both are changing.
				this.value = Mathf.Clamp(value, valueMin, valueMax);
				Apply();
			}
		}

		[ShowInInspector]
		public override float ValueMin
		{
			get { return valueMin; }
			set
			{
				// Changing a range bound does not reclamp the stored value; it only reapplies it.
				valueMin = value;
				OnRangeChanged();
			}
		}

		[ShowInInspector]
		public override float ValueMax
		{
			get { return valueMax; }
			set
			{
				valueMax = value;
				OnRangeChanged();
			}
		}

		[ShowInInspector]
		[EnableIf("useValueStep")]
		public override float ValueStep
		{
			get { return valueStep; }
			set
			{
				// Negative steps become 0, and a zero step turns stepping off in ApplyValue.
				valueStep = Mathf.Max(value, 0.0f);
				Apply();
			}
		}

		[ShowInInspector]
		public bool UseValueStep
		{
			get { return useValueStep; }
			set
			{
				useValueStep = value;
				Apply();
			}
		}

		#endregion

		#region Easing options.

		[ShowInInspector] [TitleAttribute("Easing")]
		public bool UseEasing
		{
			get { return useEasing; }
			set
			{
				useEasing = value;
				OnUseEasingChanged();
			}
		}

		[ShowInInspector]
		[EnableIf("useEasing")]
		public Easing.Equation EasingType
		{
			get { return easingType; }
			set { easingType = value; }
		}

		[ShowInInspector]
		[EnableIf("useEasing")]
		public ClockType EasingClockType
		{
			get { return easingClockType; }
			set { easingClockType = value; }
		}

		[ShowInInspector]
		[EnableIf("useEasing")]
		public float EasingDelay
		{
			get { return easingDelay; }
			set { easingDelay = value; }
		}

		[ShowInInspector]
		[EnableIf("useEasing")]
		public float EasingInterval
		{
			get { return easingInterval; }
			set { easingInterval = value; }
		}

		#endregion

		public float ApplyValue
		{
			get
			{
				// Snaps down to a whole multiple of the step: applyValue 0.37 with step 0.1 gives
				// 0.3. A step of zero returns the raw value, which avoids dividing by zero.
				if (useValueStep && !Mathf.Approximately(valueStep, 0.0f))
					return (Mathf.Floor(applyValue / valueStep) * valueStep);

				return applyValue;
			}
		}

		protected override void OnEnable()
		{
			base.OnEnable();

			DoApply(false);
		}

		protected override void OnDisable()
		{
			Smart.Cleanup(ref animChore);

			base.OnDisable();
		}

		public override void SetValueAndRange(float value_, float valueMin_, float valueMax_)
		{
			this.valueMin = valueMin_;
			this.valueMax = valueMax_;

			this.value = value_;

			OnRangeChanged();
		}

		protected void Apply()
		{
			DoApply(this.useEasing);
		}

		protected void DoApply(bool withAnim)
		{
			if (IsActive() == false)
				return;

			// Any running ease is stopped first, so two chores never drive OnApply at once.
			Smart.Cleanup(ref animChore);

			if (withAnim)
				animChore = Chore.Execute(this.AnimChore());
			else
				CallOnApply(this.value);

			// prevValue records the target, not the last displayed value. An interrupted ease
			// therefore restarts from the earlier target rather than from where the meter was
			// drawn.
			prevValue = value;
		}

		protected virtual void OnRangeChanged()
		{
			Apply();
		}

		protected virtual void OnUseEasingChanged()
		{
			// This only has an effect while an ease is running: the ease is stopped and the target
			// is applied immediately.
			if (animChore == null) return;
            Smart.Cleanup(ref animChore);
            DoApply(false);
		}

		IEnumerator AnimChore()
		{
			float from = prevValue;
			float to = value;

			var easing = Easing.Select(easingType);
			// Outside play mode, the DateTime clock is used instead of the configured clock.
			var clockType = Application.isPlaying ? this.easingClockType : ClockType.DateTime;

			// Delay chore.
			var delayTimeTracker = TimeTracker.Create(this.easingDelay, clockType);
			while (delayTimeTracker.IsIntervalOver == false)
				yield return WaitFor.Update();

			// Easing chore.
			var timeTracker = TimeTracker.Create(this.easingInterval, clockType);
			while (timeTracker.IsIntervalOver == false)
			{
				// The eased fraction picks a point between from and to. For example, with from 0
				// and to 10, an ease that returns 0.75 applies 7.5.
				float t = easing(timeTracker.IntervalRate01);
				float current = Mathf.Lerp(from, to, t);

				CallOnApply(current);

				yield return WaitFor.Update();
			}

			// The loop can exit before the fraction reaches 1, so the exact target is applied once
			// at the end.
			CallOnApply(to);
		}

		private void CallOnApply(float value_)
		{
			this.applyValue = value_;

			OnApply();
		}
	}

	/// <summary>
	/// Stores each setting itself and forwards it to every meter in the array, so each child
	/// applies its own clamping, stepping and easing. SetValueAndRange only forwards, skipping
	/// entries that are missing or destroyed.
	/// </summary>
	[ExecuteInEditMode]
	public class MeterGroup : MeterBase
	{
		#region Serialized fields.

		[SerializeField] [HideInInspector]
		private float value = 0.0f;

		[SerializeField] [HideInInspector]
		private float valueMin = 0.0f;

		[SerializeField] [HideInInspector]
		private float valueMax = 1.0f;

		[SerializeField] [HideInInspector]
		private float valueStep = 0.0f;

		[SerializeField]
		private Meter[] meters = new Meter[0];

		#endregion


		#region Value options.

		[ShowInInspector] [TitleAttribute("Value Options")] [CustomValueDrawer("ValueSlider")]
		public override float Value
		{
			get { return value; }
			set
			{
				this.value = value;

				foreach (Meter meter in meters)
					meter.Value = value;
			}
		}

		[ShowInInspector]
		public override float ValueMin
		{
			get { return valueMin; }
			set
			{
				this.valueMin = value;

				foreach (Meter meter in meters)
					meter.ValueMin = value;
			}
		}

		[ShowInInspector]
		public override float ValueMax
		{
			get { return valueMax; }
			set
			{
				this.valueMax = value;

				foreach (Meter meter in meters)
					meter.ValueMax = value;
			}
		}

		[ShowInInspector]
		public override float ValueStep
		{
			get { return valueStep; }
			set
			{
				this.valueStep = value;

				foreach (Meter meter in meters)
					meter.ValueStep = value;
			}
		}

		#endregion

		public override void SetValueAndRange(float value_, float valueMin_, float valueMax_)
		{
			if(meters == null)
				return;
			
			foreach(Meter meter in meters)
			{
				if(meter)
					meter.SetValueAndRange(value_, valueMin_, valueMax_);
			}
		}
	}
}
