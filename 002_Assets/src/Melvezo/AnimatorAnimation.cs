/*
 * Plays AnimationClips on the attached Animator through a private PlayableGraph, where each clip
 * feeds one input of an AnimationMixerPlayable. A ScriptPlayable in that graph calls PrepareFrame
 * on each evaluation; PrepareFrame advances delayed and playing clips, despawns finished ones,
 * recomputes the component state, rebalances mixer weights and then sends completion notices.
 * Clips are tracked as ClipInfo records that move between an active list and a pool, so a clip
 * played again reuses its playable and mixer input slot. Callers control clips in bulk through the
 * component's methods or one at a time through the IClipInfo handles those methods create.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.Animations;

namespace Melvezo
{
	[AddComponentMenu("SUF/AnimatorAnimation")]
	[RequireComponent(typeof(Animator))]
	
    public class AnimatorAnimation : MonoBehaviour
	{
		public enum PlayState
		{
			/// <summary>
			/// Stopped is also the state of a single clip that was paused while it was still
			/// waiting out its delay.
			/// </summary>
			Stopped,
			Playing,
			Paused,
			/// <summary>
			/// Waiting out a queue delay before playback starts; the clip is not connected to the
			/// mixer meanwhile.
			/// </summary>
			Delaying,
		}

		/// <summary>
		/// Sent to MessageReceiver when a clip completes, or also on each loop wrap when
		/// DispatchCompletedWhenLoop is set.
		/// </summary>
		public class PlayCompleted : MessageBase
		{
			public IClipInfo ClipInfo = null;
		}

        /// <summary>
        /// Per-clip handle given out through ClipInfoes and FindClipInfo; once the clip is removed
        /// or stopped in bulk, IsValid turns false and every setter and method logs an error and
        /// does nothing.
        /// </summary>
        public interface IClipInfo
        {
			AnimatorAnimation Holder { get; }

			bool			IsValid { get; }

			AnimationClip	Clip { get; }
			float			Length { get; }
			bool			IsLoop { get; set; }
			float			Speed { get; set; }
			float			Weight { get; set; }
			float			DelayTime { get; set; }
			float			FadeInRange { get; set; }
			float			FadeOutRange { get; set; }
			float			CrossFadeRange { get; set; }

			PlayState		State { get; }
			float			CurrentTime { get; set; }
            float           EffectiveWeight { get; }

			bool			Pause();
            bool            Resume();
			bool			Remove();
		}
		
		/// <summary>
		/// Runtime record of one clip: its playable, its fixed mixer input index, its play
		/// parameters and its Stopped/Delaying/Playing/Paused state. The public properties have
		/// private setters and are changed only by the holder; the explicit IClipInfo members
		/// validate input before changing them.
		/// </summary>
		class ClipInfo : IClipInfo
		{
			public AnimatorAnimation Holder { get; private set; }
			public bool IsValid { get; private set; }

			public AnimationClip Clip { get; private set; }
			public float Length { get; private set; }
			public bool IsLoop { get; set; }
			public float Speed { get; private set; }
			public float Weight { get; private set; }
			public float DelayTime { get; private set; }
			public float FadeInRange { get; private set; }
			public float FadeOutRange { get; private set; }
			public float CrossFadeRange { get; private set; }

			public PlayState State { get; private set; }
			public bool IsStopped { get { return State == PlayState.Stopped; } }
			public bool IsPlaying { get { return State == PlayState.Playing; } }
			public bool IsPaused { get { return State == PlayState.Paused; } }
			public bool IsDelaying { get { return State == PlayState.Delaying; } }
			/// <summary>
			/// Rolling means the clip is connected to the mixer, which holds for Playing and Paused
			/// only.
			/// </summary>
			public bool IsRolling { get { return IsPlaying || IsPaused; } }

			public float CurrentTime { get; private set; }
			/// <summary>
			/// AdjustedWeight is Weight times the current fade-in/out factor; EffectiveWeight is
			/// what is finally written to the mixer after normalization or cross-fading.
			/// </summary>
			public float AdjustedWeight { get; private set; }
			public float EffectiveWeight { get; private set; }

			/// <summary>
			/// The playable runs at the clip speed times the holder PlaySpeed; a new value is
			/// applied at once only while the clip is connected, otherwise at its next
			/// SwitchToPlaying or SwitchToPaused.
			/// </summary>
			float IClipInfo.Speed
			{
				get { return Speed; }
				set
				{
					if (!CheckValid()) return;
					if (!Holder.CheckSpeedArg(value)) return;

					Speed = value;
					if (IsRolling)
						playable.SetSpeed(Speed * Holder.PlaySpeed);
				}
			}

			float IClipInfo.Weight
			{
				get { return Weight; }
				set
				{
					if (!CheckValid()) return;

					Weight = value;
					AdjustedWeight = Weight * GetFadeFactor();
                    // The weight is pushed straight to the mixer and then ProcessWeighting
                    // rebalances it against the other rolling clips.
                    SetEffectiveWeight(AdjustedWeight);
                    Holder.ProcessWeighting();
				}
			}

			float IClipInfo.DelayTime
			{
				get { return DelayTime; }
				set
				{
					if (!CheckValid()) return;
					if (!Holder.CheckDelayArg(value)) return;

					// Giving a delay to a rolling clip disconnects it and makes it wait again; it
					// later resumes from its stored CurrentTime, not from zero.
					if (IsRolling)
					{
						DelayTime = value;
						SwitchToDelaying();
						Holder.ProcessWeighting();
					}
					else
					{
						DelayTime = value;
					}
				}
			}

			float IClipInfo.FadeInRange
			{
				get { return FadeInRange; }
				set
				{
					if (!CheckValid()) return;
					if (!Holder.CheckRangeArg(value)) return;

					FadeInRange = value;
				}
			}

			float IClipInfo.FadeOutRange
			{
				get { return FadeOutRange; }
				set
				{
					if (!CheckValid()) return;
					if (!Holder.CheckRangeArg(value)) return;

					FadeOutRange = value;
				}
			}

			float IClipInfo.CrossFadeRange
			{
				get { return CrossFadeRange; }
				set
				{
					if (!CheckValid()) return;
					if (!Holder.CheckRangeArg(value)) return;

					CrossFadeRange = value;
				}
			}

			float IClipInfo.CurrentTime
			{
				get { return CurrentTime; }
				set
				{
					if (!CheckValid()) return;

					// lastTime is moved too, so a jump across a multiple of Length is not taken as
					// a loop wrap by UpdatePlaying.
					CurrentTime = value;
					lastTime = value;
					if (IsRolling)
						playable.SetTime(value);
				}
			}

			AnimationClipPlayable playable;
			/// <summary>
			/// Mixer input slot owned by this record for its whole life, reused whenever it is
			/// spawned from the pool again.
			/// </summary>
			int inputIndex;
			bool isConnected = false;

			float lastTime;

			public ClipInfo(AnimatorAnimation holder_, AnimationClipPlayable playable_, int inputIndex)
			{
				Holder = holder_;

				playable = playable_;
				this.inputIndex = inputIndex;
				Clip = playable.GetAnimationClip();
				Length = Clip.length;
			}

			bool IClipInfo.Pause()
			{
				if (!CheckValid()) return false;
				// A playing clip becomes Paused while a delaying one becomes Stopped, keeping its
				// remaining DelayTime for Resume.
				if (IsPaused || IsStopped) return false;

				if (IsPlaying)
					SwitchToPaused();
				else
					SwitchToStopped();

				Holder.CheckState();
				return true;
			}

			bool IClipInfo.Resume()
            {
                if (!CheckValid()) return false;
                if (IsPlaying || IsDelaying) return false;

                // Paused goes back to Playing, while a Stopped clip starts waiting out its
                // remaining DelayTime again.
                if (IsPaused)
                    SwitchToPlaying();
                else
                    SwitchToDelaying();

                Holder.CheckState();
                return true;
            }

			bool IClipInfo.Remove()
			{
				if (!CheckValid()) return false;

				// Despawned at once instead of through despawnQueue; the handle becomes invalid
				// afterwards.
				Holder.DespawnClip(this);
                Holder.CheckState();
                return true;
			}

			public void Validate(bool value)
			{
				IsValid = value;
				if (!IsValid)
					SwitchToStopped();
			}

			/// <summary>
			/// Resets a record that may come back from the pool; fades are cleared here and set
			/// afterwards by SetFadeParam where needed, and the clip is left Stopped until a Switch
			/// call.
			/// </summary>
			public void SetParam(bool isLoop, float speed, float weight, float delayTime)
			{
				IsLoop = isLoop;
				Speed = speed;
				Weight = weight;
				DelayTime = delayTime;
				FadeInRange = 0.0f;
				FadeOutRange = 0.0f;
				CrossFadeRange = 0.0f;
				CurrentTime = 0.0f;
				lastTime = 0.0f;

                AdjustedWeight = Weight;
                EffectiveWeight = AdjustedWeight;
                State = PlayState.Stopped;
			}

			public void SetFadeParam(float fadeInRange, float fadeOutRange, float crossFadeRange)
			{
				FadeInRange = fadeInRange;
				FadeOutRange = fadeOutRange;
				CrossFadeRange = crossFadeRange;
			}

			public void SwitchToPlaying()
			{
				// Zeroing DelayTime keeps GetRemainingTime from counting a delay that has already
				// passed.
				DelayTime = 0.0f;
				Connect();
				playable.SetTime(CurrentTime);
				playable.SetSpeed(Speed * Holder.PlaySpeed);
				Compatible.PlayablePlay(playable);
				State = PlayState.Playing;
			}

			public void SwitchToStopped()
			{
				Disconnect();
				State = PlayState.Stopped;
			}

			public void SwitchToPaused()
			{
				DelayTime = 0.0f;
				Connect();
				playable.SetTime(CurrentTime);
				playable.SetSpeed(Speed * Holder.PlaySpeed);
				Compatible.PlayablePause(playable);
				State = PlayState.Paused;
			}

			public void SwitchToDelaying()
			{
				Disconnect();
				State = PlayState.Delaying;
			}

			/// <summary>
			/// Time until the clip ends in real seconds plus any pending delay. Example: Length 2,
			/// CurrentTime 5, speed 1 reduces 5 to 3 to 1 and returns (2 - 1) / 1 + DelayTime = 1 +
			/// DelayTime.
			/// </summary>
			public float GetRemainingTime()
			{
				float calibratedSpeed = Holder.PlaySpeed * Speed;
				if (Length < CurrentTime) // if looping
				{
					float currentTime = CurrentTime;
					while (Length < currentTime)
						currentTime -= Length;

					return (Length - currentTime) / calibratedSpeed + DelayTime;
				}
				else // if not looping
				{
					return (Length - CurrentTime) / calibratedSpeed + DelayTime;
				}
			}

			/// <summary>
			/// Only called on a clip found by FindCrossFadingClip, so CrossFadeRange is above zero
			/// here. Example: CurrentTime 0.2 over range 0.5 gives 0.4.
			/// </summary>
			public float GetCrossFadeFactor()
			{
				return Mathf.Clamp01(CurrentTime / CrossFadeRange);
			}

			/// <summary>
			/// Returns true when the delay has run out and the clip has just started playing, so
			/// the holder rechecks its state.
			/// </summary>
			public bool UpdateDelaying(float delta)
			{
				DelayTime -= delta;
				if (0.0f < DelayTime)
					return false;

				SwitchToPlaying();
				return true;
			}

			public bool UpdatePlaying(float delta)
			{
				// handle playing

				lastTime = CurrentTime;
				// The graph advances the playable time; this reads it back once per frame.
				CurrentTime = (float)playable.GetTime();
				AdjustedWeight = Weight * GetFadeFactor();

				// handling not loop case

				if (!IsLoop)
				{
					// A non-looping clip completes once its time reaches Length and returns true;
					// the holder then despawns it through despawnQueue.
					if (CurrentTime < Length)
						return false;

					Holder.SignalPlayCompleted(this);
					return true;
				}

				// handling loop case

				float frac = lastTime / Length;
				float curV = CurrentTime / Length;
				// A wrap is detected when the integer count of lengths changes. Example: Length 2,
				// lastTime 1.9, CurrentTime 2.1 gives floors 0 and 1, so the time is pulled back
				// to 0.1 when the clip asset loops, or reset to 0 when it does not.
				if (Mathf.FloorToInt(frac) != Mathf.FloorToInt(curV))
				{
					if (Clip.isLooping)
					{
						lastTime -= Length;
						CurrentTime -= Length;
						playable.SetTime(CurrentTime);
					}
					else
					{
						lastTime = 0.0f;
						CurrentTime = 0.0f;
						playable.SetTime(0.0);
					}

					// Returns false after a wrap, so a looping clip stays listed; whether a notice
					// is sent is decided in SignalPlayCompleted.
					Holder.SignalPlayCompleted(this);
				}

				return false;
			}

			public void SetEffectiveWeight(float w)
			{
				EffectiveWeight = w;
				Holder.mixer.SetInputWeight(inputIndex, EffectiveWeight);
			}

			bool CheckValid()
			{
				if (!IsValid)
				{
					Debug.LogError("ClipInfo.CheckValid(): Accessed invalid object.");
					return false;
				}
				return true;
			}

			void Connect()
			{
				if (isConnected) return;

				var mixer = Holder.mixer;
				// The mixer is created with no inputs and grows here on demand, up to the highest
				// index connected so far.
				if (mixer.GetInputCount() <= inputIndex)
					mixer.SetInputCount(inputIndex + 1);

				mixer.ConnectInput(inputIndex, playable, 0);
				// The stored EffectiveWeight is reapplied, so a reconnected clip keeps its last
				// mixer weight.
				mixer.SetInputWeight(inputIndex, EffectiveWeight);
				isConnected = true;
			}

			void Disconnect()
			{
				if (!isConnected) return;

				var mixer = Holder.mixer;
				// The input slot stays on the mixer but empty, ready for the next Connect with the
				// same index.
				playable.GetGraph().Disconnect(mixer, inputIndex);
				isConnected = false;
			}

			/// <summary>
			/// Example: FadeInRange 0.5 at CurrentTime 0.25 gives 0.5; FadeOutRange 0.5 on Length 2
			/// starts at 1.5, so CurrentTime 1.75 gives 1 - 0.5 = 0.5. Fade-in wins when both
			/// ranges cover the current time.
			/// </summary>
			float GetFadeFactor()
			{
				// fade in?
				if (0.0f < FadeInRange && CurrentTime <= FadeInRange)
					return Mathf.Clamp01(CurrentTime / FadeInRange);

				// fade out?
				if (0.0f < FadeOutRange)
				{
					float start = Length - FadeOutRange;
					if (start <= CurrentTime)
						return 1.0f - Mathf.Clamp01((CurrentTime - start) / FadeOutRange);
				}

				return 1.0f;
			}
		}

		/// <summary>
		/// Lives on the script playable created in Awake and forwards each frame preparation of the
		/// graph to the holder.
		/// </summary>
		class PlayableBehaviour : UnityEngine.Playables.PlayableBehaviour
		{
			public AnimatorAnimation Holder;

			public override void OnPlayableDestroy(UnityEngine.Playables.Playable playable)
			{
				// Drops the holder reference when the graph destroys the playable.
				Holder = null;
			}

			public override void PrepareFrame(UnityEngine.Playables.Playable playable, FrameData info)
			{
				Holder.PrepareFrame(info);
			}
		}


		[HideInInspector]
		public System.Object MessageReceiver = null;
		/// <summary>
		/// When true, a looping clip sends a completion notice on every wrap as well.
		/// </summary>
		public bool DispatchCompletedWhenLoop = false;
		public Action<IClipInfo> OnPlayCompleted = null;

        /// <summary>
        /// When true, rolling clips are scaled so their mixer weights sum to one.
        /// </summary>
        public bool UseNormalizedWeight = true;
		/// <summary>
		/// When true, the PlayCompleted message is dispatched only if MessageReceiver is set;
		/// OnPlayCompleted is invoked either way.
		/// </summary>
		public bool FilteredOnlyDispatching = true;

		public PlayState State { get; private set; }

		public bool IsStopped { get { return State == PlayState.Stopped; } }
		public bool IsPlaying { get { return State == PlayState.Playing; } }
		public bool IsPaused { get { return State == PlayState.Paused; } }
		public bool IsDelaying { get { return State == PlayState.Delaying; } }
		
		public float PlaySpeed { get; private set; }
		public ReadOnlyListCasted<IClipInfo> ClipInfoes { get; private set; }

		/// <summary>
		/// One shared message object, refilled and cleared around each dispatch.
		/// </summary>
		static PlayCompleted playCompletedMsg = new PlayCompleted();

		Animator animator;
		PlayableGraph graph;
		AnimationPlayableOutput output;
		AnimationMixerPlayable mixer;

		/// <summary>
		/// Active clips; clipInfoPool keeps despawned ones for reuse, and the two lists together
		/// hold every record created so far.
		/// </summary>
		List<ClipInfo> clipInfoes = new List<ClipInfo>();
		List<ClipInfo> clipInfoPool = new List<ClipInfo>();

		/// <summary>
		/// Filled while clips are advanced and drained after the frame update, because despawning
		/// removes from clipInfoes while it is being enumerated.
		/// </summary>
		List<ClipInfo> notifyQueue = new List<ClipInfo>();
		List<ClipInfo> despawnQueue = new List<ClipInfo>();

		// ---------------------------------------------------------------------
		// Play methods
		// ---------------------------------------------------------------------

		public bool PlaySingle(AnimationClip clip, bool isLoop = false, float speed = 1.0f, float weight = 1.0f)
		{
			Stop();
			return Play(clip, isLoop, speed, weight);
		}

		/// <summary>
		/// Adds a clip on top of any clips already playing; PlaySingle stops them all first.
		/// </summary>
		public bool Play(AnimationClip clip, bool isLoop = false, float speed = 1.0f, float weight = 1.0f)
		{
			if (!CheckSpeedArg(speed)) return false;

			ClipInfo info = SpawnClip(clip);
			info.SetParam(isLoop, speed, weight, 0.0f);
			info.SwitchToPlaying();

			TransitToPlaying();
			return true;
		}

		public bool PlayAdditive(AnimationClip clip, float fadeInRange, float fadeOutRange, float speed = 1.0f, float weight = 1.0f)
		{
			if (!CheckSpeedArg(speed)) return false;
			// Example: a 1 second clip with fade-in 0.6 and fade-out 0.5 is rejected because 0.6 +
			// 0.5 exceeds 1.
			if (!CheckFadeInOutRangeArg(fadeInRange, fadeOutRange, clip.length)) return false;

			DoPlayAdditive(clip, fadeInRange, fadeOutRange, false, speed, weight);

			return true;
		}

		public bool PlayAdditiveLoop(AnimationClip clip, float fadeInRange, float speed = 1.0f, float weight = 1.0f)
		{
			if (!CheckSpeedArg(speed)) return false;
			if (!CheckFadeInOutRangeArg(fadeInRange, 0, clip.length)) return false;

            DoPlayAdditive(clip, fadeInRange, 0, true, speed, weight);

            return true;
        }

        public void Stop()
        {
            if (IsStopped) return;

			// DespawnClip removes the entry from clipInfoes, so index 0 always holds the next clip
			// to despawn.
			while (0 < clipInfoes.Count)
				DespawnClip(clipInfoes[0]);

			TransitToStopped();
		}

		public bool Pause()
		{
            if (IsStopped || IsPaused) return false;

            // Delaying clips become Stopped with their remaining delay kept, so Resume can restart
            // the countdown.
            foreach (var c in clipInfoes)
			{
                if (c.IsPlaying)
                    c.SwitchToPaused();
                else if (c.IsDelaying)
					c.SwitchToStopped();
            }

            TransitToPaused();
            return true;
		}

		public bool Resume()
        {
            if (IsPlaying || IsStopped) return false;

            foreach (var c in clipInfoes)
            {
				if (c.IsPaused)
					c.SwitchToPlaying();
				else if (c.IsStopped)
					c.SwitchToDelaying();
            }

			// Resume does not force a state, because the result may be Playing or Delaying
			// depending on which clips were paused.
			CheckState(); // it makes transition properly
            return true;
        }

        public bool Queue(AnimationClip clip, float delay, bool isLoop = false, float speed = 1.0f, float weight = 1.0f)
        {
			if (!CheckSpeedArg(speed)) return false;
			if (!CheckDelayArg(delay)) return false;

			DoQueueAdditive(clip, delay, 0, 0, isLoop, speed, weight);
			return true;
        }

        public bool QueueAdditive(AnimationClip clip, float delay, float fadeInRange, float fadeOutRange, float speed = 1.0f, float weight = 1.0f)
        {
			if (!CheckSpeedArg(speed)) return false;
			if (!CheckDelayArg(delay)) return false;
			if (!CheckFadeInOutRangeArg(fadeInRange, fadeOutRange, clip.length)) return false;

			DoQueueAdditive(clip, delay, fadeInRange, fadeOutRange, false, speed, weight);
			return true;
        }

        public bool QueueAdditiveLoop(AnimationClip clip, float delay, float fadeInRange, float speed = 1.0f, float weight = 1.0f)
        {
			if (!CheckSpeedArg(speed)) return false;
			if (!CheckDelayArg(delay)) return false;
			if (!CheckFadeInOutRangeArg(fadeInRange, 0, clip.length)) return false;

			DoQueueAdditive(clip, delay, fadeInRange, 0, true, speed, weight);
            return true;
        }

		public bool QueueAtTail(AnimationClip clip, bool isLoop = false, float speed = 1.0f, float weight = 1.0f)
        {
            if (!CheckSpeedArg(speed)) return false;
			// A looping clip has no end time, so a tail point cannot be computed.
			if (!CheckIsWillNotLooping()) return false;

            if (IsStopped)
                return Play(clip, isLoop, speed, weight);
			
			float delay = CalculateRemainingTime();
			QueueClip(clip, delay, isLoop, speed, weight);
			return true;
        }

		public bool QueueCrossFaded(AnimationClip clip, float crossFadeRange, float speed = 1.0f)
        {
			if (!CheckSpeedArg(speed)) return false;
			if (!CheckIsWillNotLooping()) return false;

			if(IsStopped)
				return Play(clip, false, speed, 1.0f);

			// The new clip starts crossFadeRange before the current clips end and is faded in over
			// that span. Example: 3 seconds remaining and range 0.5 give delay 2.5; with only 0.3
			// remaining, the range is cut to 0.3 and delay becomes 0.
			float delay = CalculateRemainingTime();
			if (delay < crossFadeRange)
				crossFadeRange = delay;

			delay -= crossFadeRange;
			var info = QueueClip(clip, delay, false, speed, 1.0f);
			info.SetFadeParam(0.0f, 0.0f, crossFadeRange);
			return true;
        }

		// ---------------------------------------------------------------------
		// Loop methods
		// ---------------------------------------------------------------------

		public IClipInfo FindClipInfo(AnimationClip clip)
		{
			// Searches active clips only, returning the first match; pooled clips are not found.
			foreach(var info in clipInfoes)
			{
				if (info.Clip == clip)
					return info;
			}
			return null;
		}

		public bool IsWillLooping()
		{
			return clipInfoes.Any(c => c.IsLoop);
		}

		/// <summary>
		/// Longest remaining time among active clips; with no active clips the result stays
		/// float.MinValue.
		/// </summary>
		public float CalculateRemainingTime()
		{
			float duration = float.MinValue;
			foreach (var info in clipInfoes)
			{
				float remainingTime = info.GetRemainingTime();
				if (duration < remainingTime)
					duration = remainingTime;
			}
			return duration;
		}

		public void StopLooping()
		{
			// Each clip then completes at its next end and is despawned like a one-shot clip.
			foreach (var c in clipInfoes)
				c.IsLoop = false;
		}

		// ---------------------------------------------------------------------
		// Interoperation methods
		// ---------------------------------------------------------------------

		public static bool SetReceiver(GameObject obj, System.Object receiver)
		{
			var holder = obj.GetComponent<AnimatorAnimation>();
			if (holder == null)
				return false;

			holder.MessageReceiver = receiver;
			return true;
		}

		public static bool SetReceiver(Animator animator, System.Object receiver)
		{
			var holder = animator.GetComponent<AnimatorAnimation>();
			if (holder == null)
				return false;

			holder.MessageReceiver = receiver;
			return true;
		}

		// ---------------------------------------------------------------------
		// Internal methods
		// ---------------------------------------------------------------------

		void Awake()
        {
            State = PlayState.Stopped;
			PlaySpeed = 1.0f;
			ClipInfoes = new ReadOnlyListCasted<IClipInfo>(clipInfoes);

            animator = GetComponent<Animator>();
			// The Animator's own graph is stopped here and afterwards started and stopped together
			// with this component's graph by StartGraph and StopGraph.
			var parentGraph = animator.playableGraph;
			parentGraph.Stop();

            graph = PlayableGraph.Create();
            // GameTime mode makes frameData.deltaTime follow scaled game time, which drives the
            // delay countdown.
            graph.SetTimeUpdateMode(DirectorUpdateMode.GameTime);
            {
                var scriptOutput = ScriptPlayableOutput.Create(graph, "ScriptOutput");
                
                // This script playable is the hook that calls PrepareFrame on every graph
                // evaluation.
                var scriptPlayable = ScriptPlayable<PlayableBehaviour>.Create(graph,0);
                scriptPlayable.GetBehaviour().Holder = this;
                scriptOutput.SetSourcePlayable(scriptPlayable);
            }
            

            {
                output = AnimationPlayableOutput.Create(graph, "Output", animator);
                
                // Created with zero inputs; ClipInfo.Connect grows it as clips are connected.
                mixer = AnimationMixerPlayable.Create(graph, 0);
                output.SetSourcePlayable(mixer);
            }
        }

		void OnDisable()
		{
			// Keeps clips and their times so they can continue with Resume.
			if (IsPlaying || IsDelaying)
				Pause();
		}

		void OnDestroy()
		{
			Cleanup();
		}

		void OnDespawn()
		{
			Stop();
			MessageReceiver = null;
		}

		bool CheckSpeedArg(float speed)
		{
			if (speed <= 0.0f)
			{
				Debug.LogError("AnimatorAnimation.CheckSpeedArg(): speed should be > 0: " + speed);
				return false;
			}
			return true;
		}

        bool CheckDelayArg(float delay)
        {
			if (delay < 0.0f)
			{
				Debug.LogError("AnimatorAnimation.CheckDelayArg(): delay should be >= 0: " + delay);
				return false;
			}
			return true;
        }

		bool CheckRangeArg(float range)
		{
			if(range < 0.0f)
			{
				Debug.LogError("AnimatorAnimation.CheckRangeArg(): FadeRange should be >= 0: " + range);
				return false;
			}
			return true;
		}

		bool CheckFadeInOutRangeArg(float fadeInRange, float fadeOutRange, float length)
		{
			if(length < fadeInRange + fadeOutRange)
			{
				Debug.LogError(
					"AnimatorAnimation.CheckFadeInOutRangeArg(): Animation Length < FadeInRange + FadeOutRange: "
					+ length + " < " + fadeInRange + " + " + fadeOutRange);
				return false;
			}
			return true;
		}

		bool CheckIsWillNotLooping()
        {
            if(IsWillLooping())
			{
				Debug.LogError("AnimatorAnimation.CheckIsWillNotLooping(): Current animation is looping. Can't found tail point.");
				return false;
			}
			return true;
        }

		ClipInfo SpawnClip(AnimationClip clip)
		{
			ClipInfo info = RetrieveFromPool(clip);
			if (info == null)
			{
				var playable = AnimationClipPlayable.Create(graph, clip);
				// Records are never destroyed before Cleanup, so this count gives each new record
				// a distinct, next-free mixer input index.
				int index = clipInfoes.Count + clipInfoPool.Count;
				info = new ClipInfo(this, playable, index);
			}
			// A pooled record comes back valid but keeps old parameters until the caller runs
			// SetParam.
			info.Validate(true);
			clipInfoes.Add(info);
			return info;
		}
		
		ClipInfo RetrieveFromPool(AnimationClip clip)
		{
			for (int i = 0; i < clipInfoPool.Count; ++i)
			{
				ClipInfo info = clipInfoPool[i];
				if (info.Clip == clip)
				{
					clipInfoPool.SwitchingRemoveAt(i);
					return info;
				}
			}
			return null;
		}

		void DespawnClip(ClipInfo c)
		{
			// Invalidating also stops the clip, which disconnects it from the mixer.
			c.Validate(false);
			clipInfoes.Remove(c);
            clipInfoPool.Add(c);
        }

		ClipInfo QueueClip(AnimationClip clip, float delay, bool isLoop, float speed, float weight)
		{
			var info = SpawnClip(clip);
			info.SetParam(isLoop, speed, weight, delay);
			// Queued while paused, the clip starts Stopped so the next Resume starts its delay.
			if (IsPaused)
				info.SwitchToStopped();
			else
				info.SwitchToDelaying();
			return info;
		}

		void DoPlayAdditive(AnimationClip clip, float fadeInRange, float fadeOutRange, bool isLoop, float speed, float weight)
		{
			ClipInfo info = SpawnClip(clip);
            info.SetParam(isLoop, speed, weight, 0.0f);
            info.SetFadeParam(fadeInRange, fadeOutRange, 0.0f);
            info.SwitchToPlaying();

            TransitToPlaying();
		}

		void DoQueueAdditive(AnimationClip clip, float delay, float fadeInRange, float fadeOutRange, bool isLoop, float speed, float weight)
		{
			// The delay is given in play time and converted to real seconds at the current
			// PlaySpeed.
			delay /= PlaySpeed;

			var info = QueueClip(clip, delay, isLoop, speed, weight);
			info.SetFadeParam(fadeInRange, fadeOutRange, 0.0f);
			
			// A queue made while playing or paused leaves the component state as it is.
			if(IsStopped)
				TransitToDelaying();
		}
		
		void Cleanup()
		{
			Stop();
			clipInfoes.Clear();
			clipInfoPool.Clear();
			graph.Destroy();
			MessageReceiver = null;
		}

		void TransitToPlaying()
		{
			StartGraph();
			ProcessWeighting();
			State = PlayState.Playing;
		}

		void TransitToPaused()
        {
            StartGraph();
            State = PlayState.Paused;
        }

		void TransitToStopped()
		{
			StopGraph();
            State = PlayState.Stopped;
		}

        void TransitToDelaying()
        {
            StartGraph();
            State = PlayState.Delaying;
        }

        PlayState DecideAnimatorState()
        {
            bool isRolling = clipInfoes.Any(c => c.IsRolling);
            bool isActive = clipInfoes.Any(c => c.IsDelaying || c.IsPlaying);
            // Any rolling plus any active clip gives Playing, rolling with none active gives
            // Paused, only delaying clips give Delaying, and nothing gives Stopped.
            return isRolling ? isActive ? PlayState.Playing : PlayState.Paused
                : isActive ? PlayState.Delaying : PlayState.Stopped;
        }

        void CheckState()
        {
            var prevState = State;
            // State is written before the transition runs; each Transit method sets it again and
            // starts or stops the graph.
            State = DecideAnimatorState();
            if (prevState != State)
            {
                switch (State)
                {
                case PlayState.Stopped: TransitToStopped(); break;
                case PlayState.Delaying: TransitToDelaying(); break;
                case PlayState.Playing: TransitToPlaying(); break;
                case PlayState.Paused: TransitToPaused(); break;
                }
            }
        }

		void StartGraph()
		{
			// Both graphs are toggled together and only on change, so repeated calls are harmless.
			if (!graph.IsPlaying())
			{
				graph.Play();
				animator.playableGraph.Play();
			}
		}

		void StopGraph()
		{
			if (graph.IsPlaying())
			{
				graph.Stop();
				animator.playableGraph.Stop();
			}
		}

		void PrepareFrame(FrameData frameData)
		{
            // Paused clips keep their time, and Stopped means nothing to advance.
            if (IsStopped || IsPaused) return;

            bool needCheck = false;
			foreach (var c in clipInfoes)
			{
                if (c.IsDelaying)
					needCheck |= c.UpdateDelaying(frameData.deltaTime);
                else if (c.IsPlaying)
					needCheck |= c.UpdatePlaying(frameData.deltaTime);
			}
			// Despawning precedes CheckState so finished clips no longer count as active.
			ProcessDespawning();

			if (needCheck) 
				CheckState();
			
            ProcessWeighting();
			// Notices go out last, after state and weights are settled, so callbacks may start or
			// stop clips without disturbing the update loop.
			ProcessNotifying();
		}

		void ProcessWeighting()
        {
			// A clip inside its cross-fade range overrides the other weighting modes.
			var crossFadingClip = FindCrossFadingClip();
			if (crossFadingClip != null)
				AssignCrossFadeWeight(crossFadingClip);
			else if (UseNormalizedWeight)
				AssignNormalizedWeight();
			else
				foreach (var c in clipInfoes)
					if (c.IsRolling)
						c.SetEffectiveWeight(c.AdjustedWeight);
        }

        void SignalPlayCompleted(ClipInfo c)
        {
			// A looping clip is never despawned here; it only gets a notice when
			// DispatchCompletedWhenLoop is set.
			if (c.IsLoop) // is looping, not completed
			{
				if (DispatchCompletedWhenLoop)
					notifyQueue.Add(c);
			}
			else // is not looping, should handle
			{
				notifyQueue.Add(c);
                despawnQueue.Add(c);
			}
        }

		void ProcessDespawning()
		{
			foreach (var c in despawnQueue)
				DespawnClip(c);
			despawnQueue.Clear();
		}

		void ProcessNotifying()
		{
			foreach (var c in notifyQueue)
				NotifyPlayCompleted(c);
			notifyQueue.Clear();
		}

		void NotifyPlayCompleted(ClipInfo c)
		{
			// The shared message is filled, dispatched and then cleared, so it holds no clip
			// reference between frames.
			if (!FilteredOnlyDispatching || MessageReceiver != null)
			{
				playCompletedMsg.ClipInfo = c;
				playCompletedMsg.Dispatch(MessageReceiver);
				playCompletedMsg.Filter = null;
				playCompletedMsg.ClipInfo = null;
			}

			if (OnPlayCompleted != null)
				OnPlayCompleted(c);
		}

		float GetActiveWeightSum()
		{
			float sum = clipInfoes.Where(c => c.IsRolling).Sum(c => c.AdjustedWeight);
			// A near-zero sum is treated as 1, so normalizing leaves the weights unchanged instead
			// of dividing by almost zero.
			if (-0.001f < sum && sum < 0.001f)
				return 1.0f;
			return sum;
		}
		
		/// <summary>
		/// Example: rolling clips with adjusted weights 1 and 3 give a sum of 4 and effective
		/// weights 0.25 and 0.75.
		/// </summary>
		void AssignNormalizedWeight()
		{
			float sum = GetActiveWeightSum();
			float invSum = 1.0f / sum;
			foreach (var c in clipInfoes)
			{
				if(c.IsRolling)
					c.SetEffectiveWeight(c.AdjustedWeight * invSum);
			}
		}

		/// <summary>
		/// The cross-fading clip gets the fade factor itself, and the other rolling clips share 1
		/// minus it in proportion. Example: factor 0.25 with two other clips of weight 1 gives them
		/// 0.375 each.
		/// </summary>
		void AssignCrossFadeWeight(ClipInfo crossFadingClip)
		{
            float factor = crossFadingClip.GetCrossFadeFactor();
            float sum = GetActiveWeightSum() - crossFadingClip.AdjustedWeight;
            float invSum = (1.0f - factor) / sum;
			foreach (var c in clipInfoes)
			{
				if (c == crossFadingClip)
					c.SetEffectiveWeight(factor);
				else if(c.IsRolling)
					c.SetEffectiveWeight(c.AdjustedWeight * invSum);
			}
        }

		ClipInfo FindCrossFadingClip()
		{
			foreach (var c in clipInfoes)
			{
				// Returns the first clip still inside its cross-fade span; once its time passes
				// the range, normal weighting resumes.
				if (c.IsRolling && 0.0f < c.CrossFadeRange && c.CurrentTime <= c.CrossFadeRange)
					return c;
			}
			return null;
		}
	}
}
