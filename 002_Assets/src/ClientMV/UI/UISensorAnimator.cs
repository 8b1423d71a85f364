/*
 * Scrubs animation clips by device motion instead of playing them through an Animator controller.
 * OnEnable builds a playable graph that feeds a mixer of paused clips into the Animator, and
 * OnDisable destroys it. FixedUpdate keeps the gap between a short and a long moving average of
 * Input.acceleration, so a steady tilt fades toward zero while recent movement stands out. Update
 * turns that gap, weighted per clip, into each clip's time.
 */
using System;
using Melvezo;
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.Animations;
using UnityEngine.Playables;
using UnityEngine.EventSystems;


namespace ClientMV.UI
{
	[RequireComponent(typeof(Animator))]
	public class UISensorAnimator : UIBehaviour
	{
		[Serializable]
		public enum SensorType
		{
			AccelX, AccelY, AccelZ
		}


		[Serializable]
		public class SensorSource
		{
			[HideLabel, HorizontalGroup]
			public SensorType SensorType;

			[HideLabel, HorizontalGroup]
			public float Sensitivity;
		}

		[Serializable]
		public class SensorAnimation
		{
			[BoxGroup("Clip")]
			public AnimationClip Clip;

			[NonSerialized]
			public AnimationClipPlayable PlayableClip;

			public SensorSource[] Sensors = new SensorSource[0];
		}


		/// <summary>
		/// Rebuilt on every enable and destroyed on every disable, so the clip playables stored in
		/// animations are valid only while enabled.
		/// </summary>
		private PlayableGraph playableGraph;
		private AnimationMixerPlayable mixerPlayable;

		private MovingAverage shortTerm;
		private MovingAverage longTerm;

		/// <summary>
		/// Written in FixedUpdate and read in Update; a long average of (0,-1,0) and a short one of
		/// (0.3,-1,0) give (0.3,0,0).
		/// </summary>
		private Vector3 acceleration;


		[Title("Animations"), SerializeField, DisableInPlayMode, ListDrawerSettings(OnBeginListElementGUI = "BeginDrawListElement", OnEndListElementGUI = "EndDrawListElement")]
		private SensorAnimation[] animations = new SensorAnimation[0];

		[Title("Sample Options"), SerializeField, DisableInPlayMode, LabelWidth(200)]
		private int shortTermSampleCount = 3;

		[SerializeField, DisableInPlayMode, LabelWidth(200)]
		private int longTermSampleCount = 50;


		protected override void OnEnable()
		{
			base.OnEnable();

			this.shortTerm = new MovingAverage(this.shortTermSampleCount);
			this.longTerm = new MovingAverage(this.longTermSampleCount);

			this.playableGraph = PlayableGraph.Create();
			var animator = this.GetComponent<Animator>();
			// Clearing the controller leaves the graph output as the Animator's only source of
			// poses.
			animator.runtimeAnimatorController = null;

			var output = AnimationPlayableOutput.Create(this.playableGraph, "Animation", animator);

			this.mixerPlayable = AnimationMixerPlayable.Create(this.playableGraph, this.animations.Length);
			output.SetSourcePlayable(this.mixerPlayable);

			for (int i = 0; i < this.animations.Length; i++)
			{
				var animation = this.animations[i];

				var playableClip = AnimationClipPlayable.Create(this.playableGraph, animation.Clip);
				// Paused so the clip does not advance with graph time; Update sets its time
				// directly each frame.
				playableClip.Pause();
				animation.PlayableClip = playableClip;

				this.playableGraph.Connect(playableClip, 0, this.mixerPlayable, i);
				this.mixerPlayable.SetInputWeight(i, 1f);
			}

			this.playableGraph.Play();
		}

		protected override void OnDisable()
		{
			this.playableGraph.Destroy();

			base.OnDisable();
		}

		[UnityHandler]
		private void Update()
		{
			foreach (var animation in this.animations)
			{
				float sensorsValue = this.GetSensorsValue(animation.Sensors);
				// The weighted sum goes to Number.Proportion with the bounds -1 to 1 and 0 to 1 to
				// get the time for the paused clip.
				float time = Number.Proportion(-1f, sensorsValue, 1f, 0f, 1f);

				animation.PlayableClip.SetTime(time);
			}
		}

		[UnityHandler()]
		private void FixedUpdate()
		{
			Vector3 acceleration = Input.acceleration;

			this.shortTerm.AddSample(acceleration);
			this.longTerm.AddSample(acceleration);

			this.acceleration = this.shortTerm.Value - this.longTerm.Value;
		}

		private float GetSensorsValue(SensorSource[] sensorSources)
		{
			float sum = 0f;

			foreach (var sensorSource in sensorSources)
				sum += this.GetSensorValue(sensorSource.SensorType) * sensorSource.Sensitivity;

			return sum;
		}

		private float GetSensorValue(SensorType sensorType)
		{
			switch (sensorType)
			{
				case SensorType.AccelX:
					return this.acceleration.x;

				case SensorType.AccelY:
					return this.acceleration.y;

				case SensorType.AccelZ:
					return this.acceleration.z;

				default:
					throw new ArgumentOutOfRangeException("sensorType", sensorType, null);
			}
		}

		/// <summary>
		/// Until the buffer is full it divides by the samples seen so far, so two samples a and b
		/// in a size-3 buffer average to (a+b)/2.
		/// </summary>
		public class MovingAverage
		{
			public int SampleCount { get { return this.samples.Length; } }
			public Vector3 Value { get; private set; }

			private int sampleCount;
			private int sampleIndex;
			private Vector3[] samples;
			private Vector3 sampleSum;

			public MovingAverage(int sampleSize)
			{
				this.samples = new Vector3[sampleSize];
			}

			public void AddSample(Vector3 sample)
			{
				// The overwritten slot is subtracted before it is replaced, keeping the sum
				// current in constant time; unfilled slots hold zero and subtract nothing.
				this.sampleSum += sample - this.samples[this.sampleIndex];
				this.samples[this.sampleIndex] = sample;
				this.sampleIndex = this.sampleIndex.RotateInc(this.samples.Length);

				if (this.sampleCount < this.samples.Length)
					++this.sampleCount;

				this.Value = this.sampleSum / this.sampleCount;
			}
		}
	}
}
