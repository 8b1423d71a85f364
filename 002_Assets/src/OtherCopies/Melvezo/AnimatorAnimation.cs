/*
 * Plays AnimationClips on the attached Animator through a PlayableGraph of its own: each ClipInfo
 * record owns an AnimationClipPlayable and a fixed input slot on one AnimationMixerPlayable, and a
 * ScriptPlayable's PrepareFrame drives the per-frame update. Public calls spawn or reuse ClipInfo
 * records, give each clip its own state (Playing, Paused, Delaying or Stopped), and then set or
 * derive the component-wide State from those clip states. Each frame, delaying clips count down
 * and playing clips read back their time. Finished clips are then moved to a pool, mixer weights
 * are recomputed by cross-fade, by normalization or from raw values, and completion notifications
 * go out last. A pooled ClipInfo is marked invalid, so calls through a stale IClipInfo are refused
 * until the same clip is spawned again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Animations;
using UnityEngine.Playables;

namespace Melvezo{

	[RequireComponent(typeof(Animator))]
	[AddComponentMenu("SUF/AnimatorAnimation")]
	public partial class AnimatorAnimation : MonoBehaviour{

		/// <summary>
		/// Play, Stop and Pause set this directly through the TransitTo methods; Resume and
		/// single-clip changes recompute it from all clip states in CheckState.
		/// </summary>
		public PlayState State{ get; private set; }
		public bool IsStopped{ get { return State == PlayState.Stopped; } }
		public bool IsPlaying{ get { return State == PlayState.Playing; } }
		public bool IsPaused{ get { return State == PlayState.Paused; } }
		public bool IsDelaying{ get { return State == PlayState.Delaying; } }
		/// <summary>
		/// Multiplies every clip's playable speed, divides queue delays in DoQueueAdditive and
		/// enters GetRemainingTime; Awake sets it to 1.
		/// </summary>
		public float PlaySpeed{ get; private set; }
		/// <summary>
		/// Read-only view built in Awake over the live clip list; a despawned record leaves it, so
		/// an IClipInfo held by a caller can outlive its entry here.
		/// </summary>
		public ReadOnlyListCasted<IClipInfo> ClipInfoes{ get; private set; }

		public partial class PlayCompleted : MessageBase{
		}

		/// <summary>
		/// Stop despawns every current clip first, so the new clip is the only one left in the mix.
		/// </summary>
		public bool PlaySingle(AnimationClip clip, bool isLoop = false, float speed = 1f, float weight = 1f){
			Stop();
			return Play(clip, isLoop, speed, weight);
		}

		/// <summary>
		/// Adds the clip alongside any running clips without stopping them; it starts at time 0
		/// with no fade and forces State to Playing. Returns false only when speed is not positive.
		/// </summary>
		public bool Play(AnimationClip clip, bool isLoop = false, float speed = 1f, float weight = 1f){
			if(!CheckSpeedArg(speed)){
				return false;
			}
			ClipInfo clipInfo = SpawnClip(clip);
			clipInfo.SetParam(isLoop, speed, weight, 0f);
			clipInfo.SwitchToPlaying();
			TransitToPlaying();
			return true;
		}

		/// <summary>
		/// Fade ranges are clip-local seconds compared with CurrentTime, and their sum must fit in
		/// clip.length: a 2 s clip accepts 0.5 + 1.5 but rejects 1.5 + 1.
		/// </summary>
		public bool PlayAdditive(AnimationClip clip, float fadeInRange, float fadeOutRange, float speed = 1f, float weight = 1f)	{
			if(!CheckSpeedArg(speed)){
				return false;
			}
			if(!CheckFadeInOutRangeArg(fadeInRange, fadeOutRange, clip.length)){
				return false;
			}
			DoPlayAdditive(clip, fadeInRange, fadeOutRange, false, speed, weight);
			return true;
		}

		public bool PlayAdditiveLoop(AnimationClip clip, float fadeInRange, float speed = 1f, float weight = 1f){
			if(!CheckSpeedArg(speed)){
				return false;
			}
			if(!CheckFadeInOutRangeArg(fadeInRange, 0f, clip.length)){
				return false;
			}
			DoPlayAdditive(clip, fadeInRange, 0f, true, speed, weight);
			return true;
		}

		/// <summary>
		/// Despawns from index 0 until the list is empty, because DespawnClip removes from
		/// clipInfoes and a foreach over it would break; then stops both graphs.
		/// </summary>
		public void Stop(){
			if(IsStopped){
				return;
			}
			while(0 < clipInfoes.Count){
				DespawnClip(clipInfoes[0]);
			}
			TransitToStopped();
		}

		/// <summary>
		/// Playing clips stay connected and frozen at their time, while delaying clips are
		/// disconnected as Stopped so their countdown halts; Resume undoes exactly these two
		/// mappings.
		/// </summary>
		public bool Pause(){
			if(IsStopped || IsPaused){
				return false;
			}
			foreach(ClipInfo clipInfo in clipInfoes){
				if(clipInfo.IsPlaying){
					clipInfo.SwitchToPaused();
				}else if(clipInfo.IsDelaying){
					clipInfo.SwitchToStopped();
				}
			}
			TransitToPaused();
			return true;
		}

		/// <summary>
		/// Paused clips continue from their kept CurrentTime, and Stopped clips resume counting
		/// their remaining DelayTime. State is recomputed rather than forced, because the mix of
		/// clip states may call for Delaying instead of Playing; resuming from Delaying is allowed.
		/// </summary>
		public bool Resume(){
			if(IsPlaying || IsStopped){
				return false;
			}
			foreach(ClipInfo clipInfo in clipInfoes){
				if(clipInfo.IsPaused){
					clipInfo.SwitchToPlaying();
				}else if(clipInfo.IsStopped){
					clipInfo.SwitchToDelaying();
				}
			}
			CheckState();
			return true;
		}

		/// <summary>
		/// The delay is divided by PlaySpeed in DoQueueAdditive before the countdown, so a delay of
		/// 2 at PlaySpeed 2 waits 1 s of frame time.
		/// </summary>
		public bool Queue(AnimationClip clip, float delay, bool isLoop = false, float speed = 1f, float weight = 1f){
			if(!CheckSpeedArg(speed)){
				return false;
			}
			if(!CheckDelayArg(delay)){
				return false;
			}
			DoQueueAdditive(clip, delay, 0f, 0f, isLoop, speed, weight);
			return true;
		}

		public bool QueueAdditive(AnimationClip clip, float delay, float fadeInRange, float fadeOutRange, float speed = 1f, float weight = 1f){
			if(!CheckSpeedArg(speed)){
				return false;
			}
			if(!CheckDelayArg(delay)){
				return false;
			}
			if(!CheckFadeInOutRangeArg(fadeInRange, fadeOutRange, clip.length)){
				return false;
			}
			DoQueueAdditive(clip, delay, fadeInRange, fadeOutRange, false, speed, weight);
			return true;
		}

		public bool QueueAdditiveLoop(AnimationClip clip, float delay, float fadeInRange, float speed = 1f, float weight = 1f){
			if(!CheckSpeedArg(speed)){
				return false;
			}
			if(!CheckDelayArg(delay)){
				return false;
			}
			if(!CheckFadeInOutRangeArg(fadeInRange, 0f, clip.length)){
				return false;
			}
			DoQueueAdditive(clip, delay, fadeInRange, 0f, true, speed, weight);
			return true;
		}

		/// <summary>
		/// Starts the clip when the longest running clip ends, and is refused while any clip loops
		/// because there is no end then. It calls QueueClip directly, since CalculateRemainingTime
		/// already accounts for PlaySpeed.
		/// </summary>
		public bool QueueAtTail(AnimationClip clip, bool isLoop = false, float speed = 1f, float weight = 1f){
			if(!CheckSpeedArg(speed)){
				return false;
			}
			if(!CheckIsWillNotLooping()){
				return false;
			}
			if(IsStopped){
				return Play(clip, isLoop, speed, weight);
			}
			float delay = CalculateRemainingTime();
			QueueClip(clip, delay, isLoop, speed, weight);
			return true;
		}

		/// <summary>
		/// Starts the new clip crossFadeRange early so it overlaps the tail, capped to the
		/// remaining time: with 3 s left and range 0.5 the delay is 2.5, and with 0.3 s left the
		/// range becomes 0.3 and the delay 0.
		/// </summary>
		public bool QueueCrossFaded(AnimationClip clip, float crossFadeRange, float speed = 1f){
			if(!CheckSpeedArg(speed)){
				return false;
			}
			if(!CheckIsWillNotLooping()){
				return false;
			}
			if(IsStopped){
				return Play(clip, false, speed);
			}
			float delay = CalculateRemainingTime();
			if(delay < crossFadeRange){
				crossFadeRange = delay;
			}
			delay -= crossFadeRange;
			QueueClip(clip, delay, false, speed, 1f).SetFadeParam(0f, 0f, crossFadeRange);
			return true;
		}

		/// <summary>
		/// Searches live clips only, by reference; if the same clip is spawned twice, the first in
		/// list order is returned.
		/// </summary>
		public IClipInfo FindClipInfo(AnimationClip clip){
			foreach(ClipInfo clipInfo in clipInfoes){
				if(clipInfo.Clip == clip){
					return clipInfo;
				}
			}
			return null;
		}

		/// <summary>
		/// Counts delaying, stopped and paused clips too, not only playing ones.
		/// </summary>
		public bool IsWillLooping(){
			return clipInfoes.Any(c => c.IsLoop);
		}

		/// <summary>
		/// Maximum of GetRemainingTime over live clips; with no clips it returns float.MinValue.
		/// </summary>
		public float CalculateRemainingTime(){
			float delay = float.MinValue;
			foreach(ClipInfo clipInfo in clipInfoes){
				float d = clipInfo.GetRemainingTime();
				if(delay < d){
					delay = d;
				}
			}
			return delay;
		}

		/// <summary>
		/// Each clip then ends at its next pass of Length and is despawned, and QueueAtTail stops
		/// being refused.
		/// </summary>
		public void StopLooping(){
			foreach(ClipInfo clipInfo in clipInfoes){
				clipInfo.IsLoop = false;
			}
		}

		/// <summary>
		/// Returns false when the object has no AnimatorAnimation; the Animator overload below does
		/// the same lookup.
		/// </summary>
		public static bool SetReceiver(GameObject obj, object receiver){
			AnimatorAnimation anim = obj.GetComponent<AnimatorAnimation>();
			if(anim == null){
				return false;
			}
			anim.MessageReceiver = receiver;
			return true;
		}

		public static bool SetReceiver(Animator animator, object receiver){
			AnimatorAnimation anim = animator.GetComponent<AnimatorAnimation>();
			if(anim == null){
				return false;
			}
			anim.MessageReceiver = receiver;
			return true;
		}

		/// <summary>
		/// One shared message object serves every instance; NotifyPlayCompleted fills it before
		/// each dispatch and clears it afterwards.
		/// </summary>
		static AnimatorAnimation(){
			playCompletedMsg = new PlayCompleted();
		}

		private partial class ClipInfo : IClipInfo{

			/// <summary>
			/// Owning component, whose mixer, PlaySpeed, argument checks and state recomputation
			/// this record uses.
			/// </summary>
			public AnimatorAnimation Holder{ get; private set; }
			/// <summary>
			/// Validate keeps this true from spawn until despawn; while false, every IClipInfo
			/// setter and method logs an error and does nothing.
			/// </summary>
			public bool IsValid{ get; private set; }
			public AnimationClip Clip{ get; private set; }
			public float Length{ get; private set; }
			public bool IsLoop{ get; set; }
			public float Speed{ get; private set; }
			public float Weight{ get; private set; }
			public float DelayTime{ get; private set; }
			public float FadeInRange{ get; private set; }
			public float FadeOutRange{ get; private set; }
			/// <summary>
			/// When positive, this clip overrides all other weighting while its CurrentTime is
			/// within the range; see FindCrossFadingClip.
			/// </summary>
			public float CrossFadeRange{ get; private set; }
			public PlayState State{ get; private set; }
			public bool IsStopped{ get { return State == PlayState.Stopped; } }
			public bool IsPlaying{ get { return State == PlayState.Playing; } }
			public bool IsPaused{ get { return State == PlayState.Paused; } }
			public bool IsDelaying{ get { return State == PlayState.Delaying; } }
			/// <summary>
			/// Rolling means connected to the mixer; only rolling clips receive weight.
			/// </summary>
			public bool IsRolling{ get { return IsPlaying || IsPaused;	} }
			/// <summary>
			/// Copied from the playable in UpdatePlaying and kept while disconnected, so
			/// reconnecting resumes at the same point.
			/// </summary>
			public float CurrentTime{ get; private set; }
			/// <summary>
			/// Weight times the fade factor; EffectiveWeight holds the value last pushed to the
			/// mixer after normalization or cross-fade.
			/// </summary>
			public float AdjustedWeight{ get; private set; }
			public float EffectiveWeight{ get; private set; }

			/// <summary>
			/// Applied to the playable now only when rolling; otherwise it is picked up at the next
			/// switch to Playing or Paused.
			/// </summary>
			float IClipInfo.Speed{
				get{
					return Speed;
				}
				set{
					if(!CheckValid()){
						return;
					}
					if(!Holder.CheckSpeedArg(value)){
						return;
					}
					Speed = value;
					if(IsRolling){
						this.playable.SetSpeed(Speed * Holder.PlaySpeed);
					}
				}
			}

			/// <summary>
			/// Writes the raw value to the mixer, then reruns ProcessWeighting so normalization or
			/// cross-fade can replace it.
			/// </summary>
			float IClipInfo.Weight{
				get{
					return Weight;
				}
				set{
					if(!CheckValid()){
						return;
					}
					Weight = value;
					AdjustedWeight = Weight * GetFadeFactor();
					SetEffectiveWeight(AdjustedWeight);
					Holder.ProcessWeighting();
				}
			}

			/// <summary>
			/// On a rolling clip this disconnects it and starts a new countdown, keeping
			/// CurrentTime as the point where it resumes. Unlike the queue methods, the value is
			/// not divided by PlaySpeed.
			/// </summary>
			float IClipInfo.DelayTime{
				get{
					return DelayTime;
				}
				set{
					if(!CheckValid()){
						return;
					}
					if(!Holder.CheckDelayArg(value)){
						return;
					}
					if(IsRolling){
						DelayTime = value;
						SwitchToDelaying();
						Holder.ProcessWeighting();
					}else{
						DelayTime = value;
					}
				}
			}

			/// <summary>
			/// Only negative values are rejected here.
			/// </summary>
			float IClipInfo.FadeInRange{
				get{
					return FadeInRange;
				}
				set{
					if(!CheckValid()){
						return;
					}
					if(!Holder.CheckRangeArg(value)){
						return;
					}
					FadeInRange = value;
				}
			}

			float IClipInfo.FadeOutRange{
				get{
					return FadeOutRange;
				}
				set{
					if(!CheckValid()){
						return;
					}
					if(!Holder.CheckRangeArg(value)){
						return;
					}
					FadeOutRange = value;
				}
			}

			float IClipInfo.CrossFadeRange{
				get{
					return CrossFadeRange;
				}
				set{
					if(!CheckValid()){
						return;
					}
					if(!Holder.CheckRangeArg(value)){
						return;
					}
					CrossFadeRange = value;
				}
			}

			/// <summary>
			/// Also resets lastTime, so UpdatePlaying does not read the jump as a loop wrap across
			/// a multiple of Length.
			/// </summary>
			float IClipInfo.CurrentTime{
				get{
					return CurrentTime;
				}
				set{
					if(!CheckValid()){
						return;
					}
					CurrentTime = value;
					lastTime = value;
					if(IsRolling){
						this.playable.SetTime(value);
					}
				}
			}

			/// <summary>
			/// A delaying clip becomes Stopped so its countdown freezes; the holder's State is then
			/// recomputed from all clips.
			/// </summary>
			bool IClipInfo.Pause(){
				if(!CheckValid()){
					return false;
				}
				if(IsPaused || IsStopped){
					return false;
				}
				if(IsPlaying){
					SwitchToPaused();
				}else{
					SwitchToStopped();
				}
				Holder.CheckState();
				return true;
			}

			bool IClipInfo.Resume(){
				if(!CheckValid()){
					return false;
				}
				if(IsPlaying || IsDelaying){
					return false;
				}
				if(IsPaused){
					SwitchToPlaying();
				}else{
					SwitchToDelaying();
				}
				Holder.CheckState();
				return true;
			}

			/// <summary>
			/// After this the reference is invalid until the pool hands the same record out again
			/// for this clip.
			/// </summary>
			bool IClipInfo.Remove(){
				if(!CheckValid()){
					return false;
				}
				Holder.DespawnClip(this);
				Holder.CheckState();
				return true;
			}

			/// <summary>
			/// inputIndex stays fixed for the record's lifetime, so the record keeps one mixer slot
			/// whether live or pooled.
			/// </summary>
			public ClipInfo(AnimatorAnimation holder_, AnimationClipPlayable playable_, int inputIndex){
				Holder = holder_;
				playable = playable_;
				this.inputIndex = inputIndex;
				Clip = playable.GetAnimationClip();
				Length = Clip.length;
			}

			/// <summary>
			/// Invalidating also disconnects the playable from the mixer.
			/// </summary>
			public void Validate(bool value){
				IsValid = value;
				if(!IsValid){
					SwitchToStopped();
				}
			}

			/// <summary>
			/// Resets every per-play field, fades and time included, so a pooled record starts
			/// fresh; it does not touch the mixer, and the caller switches state next.
			/// </summary>
			public void SetParam(bool isLoop, float speed, float weight, float delayTime){
				IsLoop = isLoop;
				Speed = speed;
				Weight = weight;
				DelayTime = delayTime;
				FadeInRange = 0f;
				FadeOutRange = 0f;
				CrossFadeRange = 0f;
				CurrentTime = 0f;
				lastTime = 0f;
				AdjustedWeight = Weight;
				EffectiveWeight = AdjustedWeight;
				State = PlayState.Stopped;
			}

			public void SetFadeParam(float fadeInRange, float fadeOutRange, float crossFadeRange){
				FadeInRange = fadeInRange;
				FadeOutRange = fadeOutRange;
				CrossFadeRange = crossFadeRange;
			}

			/// <summary>
			/// Clears DelayTime, connects if needed, seeks to the kept CurrentTime and applies the
			/// combined speed: Speed 1.5 at PlaySpeed 2 runs at 3.
			/// </summary>
			public void SwitchToPlaying(){
				DelayTime = 0f;
				Connect();
				playable.SetTime(CurrentTime);
				playable.SetSpeed(Speed * Holder.PlaySpeed);
				playable.PlayablePlay();
				State = PlayState.Playing;
			}

			public void SwitchToStopped(){
				Disconnect();
				State = PlayState.Stopped;
			}

			public void SwitchToPaused(){
				DelayTime = 0f;
				Connect();
				playable.SetTime(CurrentTime);
				playable.SetSpeed(Speed * Holder.PlaySpeed);
				playable.PlayablePause();
				State = PlayState.Paused;
			}

			/// <summary>
			/// Keeps CurrentTime and DelayTime; disconnecting takes the clip out of the mix while
			/// it waits.
			/// </summary>
			public void SwitchToDelaying(){
				Disconnect();
				State = PlayState.Delaying;
			}

			/// <summary>
			/// Game seconds left in the current pass plus any pending delay: with Length 2,
			/// CurrentTime 0.5, Speed 1 and PlaySpeed 1.5 this is 1.5 / 1.5 = 1. The else branch
			/// first folds the time into (0, Length], so 4.5 with Length 2 becomes 0.5.
			/// </summary>
			public float GetRemainingTime(){
				float speed = Holder.PlaySpeed * Speed;
				if(CurrentTime <= Length){
					return ((Length - CurrentTime) / speed) + DelayTime;
				}else{
					float currentTime = CurrentTime;
					while(Length < currentTime){
						currentTime -= Length;
					}
					return ((Length - currentTime) / speed) + DelayTime;
				}
			}

			/// <summary>
			/// Ramps from 0 to 1 over CrossFadeRange: range 0.5 at CurrentTime 0.2 gives 0.4.
			/// </summary>
			public float GetCrossFadeFactor(){
				return Mathf.Clamp01(CurrentTime / CrossFadeRange);
			}


			//連鎖：delaying＝true
			public bool UpdateDelaying(float delta){
				// Returns true when the clip starts, so PrepareFrame recomputes State; any
				// overshoot below zero is dropped.
				DelayTime -= delta;
				if(0f < DelayTime){
					return false;
				}
				SwitchToPlaying();
				return true;
			}

			//戻り値：Loop＝ループした時、false＝終了した時 true
			public bool UpdatePlaying(float delta)	{
				// A non-loop clip signals completion once the time reaches Length and returns
				// true. A looping clip detects a wrap when lastTime and CurrentTime fall in
				// different multiples of Length: with Length 2, 1.9 and 2.1 floor to 0 and 1.
				lastTime = CurrentTime;
				CurrentTime = (float)playable.GetTime();
				AdjustedWeight = Weight * GetFadeFactor();
				if(!IsLoop){
					if(CurrentTime < Length){
						return false;
					}
					Holder.SignalPlayCompleted(this);
					return true;
				}
				float prev = lastTime / Length;
				float cur = CurrentTime / Length;
				if(Mathf.FloorToInt(prev) != Mathf.FloorToInt(cur)){
					// Clips whose asset loops shift back by Length (2.1 becomes 0.1), keeping the
					// overshoot; other clips restart at 0.
					if(Clip.isLooping){
						lastTime -= Length;
						CurrentTime -= Length;
						playable.SetTime(CurrentTime);
					}else{
						lastTime = 0f;
						CurrentTime = 0f;
						playable.SetTime(0.0);
					}
					Holder.SignalPlayCompleted(this);
				}
				return false;
			}

			/// <summary>
			/// Writes the mixer slot whether or not the playable is connected.
			/// </summary>
			public void SetEffectiveWeight(float w){
				EffectiveWeight = w;
				Holder.mixer.SetInputWeight(inputIndex, EffectiveWeight);
			}

			private bool CheckValid(){
				if(!IsValid){
					Debug.LogError("ClipInfo.CheckValid(): Accessed invalid object.");
					return false;
				}
				return true;
			}

			/// <summary>
			/// Slots are numbered in creation order and can exceed the mixer's current input count,
			/// so the count is grown first; the weight is restored from EffectiveWeight.
			/// </summary>
			private void Connect(){
				if(isConnected){
					return;
				}
				AnimationMixerPlayable mixer = Holder.mixer;
				if(mixer.GetInputCount() <= inputIndex){
					mixer.SetInputCount(inputIndex + 1);
				}
				mixer.ConnectInput(inputIndex, playable, 0);
				mixer.SetInputWeight(inputIndex, EffectiveWeight);
				isConnected = true;
			}

			/// <summary>
			/// The input slot stays in place, so inputIndex is still valid when the clip
			/// reconnects.
			/// </summary>
			private void Disconnect(){
				if(!isConnected){
					return;
				}
				AnimationMixerPlayable mixer = Holder.mixer;
				mixer.GetGraph().Disconnect(mixer, inputIndex);
				isConnected = false;
			}

			/// <summary>
			/// Fade-in takes priority where it overlaps fade-out. With Length 4 and both ranges 1:
			/// t = 0.5 gives 0.5, t = 2 gives 1, and t = 3.5 gives r = 3 and a factor of 0.5.
			/// </summary>
			private float GetFadeFactor(){
				if(0f < FadeInRange && CurrentTime <= FadeInRange){
		 			return Mathf.Clamp01(CurrentTime / FadeInRange);
				}
				if(0f < FadeOutRange){
					float r = Length - FadeOutRange;
					if(r <= CurrentTime){
						return 1f - Mathf.Clamp01((CurrentTime - r) / FadeOutRange);
					}
				}
				return 1f;
			}

		}//ClipInfo


		private partial class PlayableBehaviour : UnityEngine.Playables.PlayableBehaviour{

			/// <summary>
			/// Called when Cleanup destroys the graph; dropping the reference ends callbacks into
			/// the component.
			/// </summary>
			public override void OnPlayableDestroy(Playable playable)	{
				Holder = null;
			}

			/// <summary>
			/// Runs when the component's own graph evaluates, so updates happen only while
			/// StartGraph has it playing.
			/// </summary>
			public override void PrepareFrame(Playable playable, FrameData info){
				Holder.PrepareFrame(info);
			}

		}//PlayableBehaviour


		/// <summary>
		/// Must be strictly positive; speed also divides into GetRemainingTime.
		/// </summary>
		private bool CheckSpeedArg(float speed){
			if(speed <= 0f){
				Debug.LogError("AnimatorAnimation.CheckSpeedArg(): speed should be > 0: " + speed);
				return false;
			}
			return true;
		}

		private bool CheckDelayArg(float delay){
			if(delay < 0f){
				Debug.LogError("AnimatorAnimation.CheckDelayArg(): delay should be >= 0: " + delay);
				return false;
			}
			return true;
		}

		private bool CheckRangeArg(float range){
			if(range < 0f){
				Debug.LogError("AnimatorAnimation.CheckRangeArg(): FadeRange should be >= 0: " + range);
				return false;
			}
			return true;
		}

		/// <summary>
		/// Checks only the sum against the clip length; the sign of each range is not checked here.
		/// </summary>
		private bool CheckFadeInOutRangeArg(float fadeInRange, float fadeOutRange, float length){
			if(length < fadeInRange + fadeOutRange){
				Debug.LogError("AnimatorAnimation.CheckFadeInOutRangeArg(): Animation Length < FadeInRange + FadeOutRange: " + length + " < " + fadeInRange + " + " + fadeOutRange);
				return false;
			}
			return true;
		}

		private bool CheckIsWillNotLooping(){
			if(IsWillLooping()){
				Debug.LogError("AnimatorAnimation.CheckIsWillNotLooping(): Current animation is looping. Can't found tail point.");
				return false;
			}
			return true;
		}

		/// <summary>
		/// Reuses a pooled record for the same clip if one exists. Otherwise the live count plus
		/// the pooled count equals the records made so far, which gives the new record a fresh
		/// mixer slot.
		/// </summary>
		private ClipInfo SpawnClip(AnimationClip clip){
			ClipInfo clipInfo = RetrieveFromPool(clip);
			if(clipInfo == null){
				AnimationClipPlayable playable = AnimationClipPlayable.Create(graph, clip);		//Clipの連続再生回数によってAnimationClipPlayableを再利用するのは危険と思われる。
				int inputIndex = clipInfoes.Count + clipInfoPool.Count;
				clipInfo = new ClipInfo(this, playable, inputIndex);
			}
			clipInfo.Validate(true);
			clipInfoes.Add(clipInfo);									//参照カウント削減のためClipInfoにHandleProviderとかつけても意味なかったので
			return clipInfo;
		}

		/// <summary>
		/// First pooled record for this clip, compared by reference, taken out of the pool.
		/// </summary>
		private ClipInfo RetrieveFromPool(AnimationClip clip){
			for(int i = 0; i < clipInfoPool.Count; ++i){
				ClipInfo clipInfo = clipInfoPool[i];
				if(clipInfo.Clip == clip){
					clipInfoPool.SwitchingRemoveAt(i);
					return clipInfo;
				}
			}
			return null;
		}

		/// <summary>
		/// Invalidation comes first, which also disconnects the playable, before the record moves
		/// to the pool.
		/// </summary>
		private void DespawnClip(ClipInfo c){
			c.Validate(false);
			clipInfoes.Remove(c);
			clipInfoPool.Add(c);										//参照カウント削減のためClipInfoにHandleProviderとかつけても意味なかったので
		}

		/// <summary>
		/// While the component is paused, the new clip enters Stopped so it waits for Resume like
		/// the other delayed clips; the holder's State is not changed here.
		/// </summary>
		private ClipInfo QueueClip(AnimationClip clip, float delay, bool isLoop, float speed, float weight){
			ClipInfo clipInfo = SpawnClip(clip);
			clipInfo.SetParam(isLoop, speed, weight, delay);
			if(IsPaused){
				clipInfo.SwitchToStopped();
			}else{
				clipInfo.SwitchToDelaying();
			}
			return clipInfo;
		}

		private void DoPlayAdditive(AnimationClip clip, float fadeInRange, float fadeOutRange, bool isLoop, float speed, float weight){
			ClipInfo clipInfo = SpawnClip(clip);
			clipInfo.SetParam(isLoop, speed, weight, 0f);
			clipInfo.SetFadeParam(fadeInRange, fadeOutRange, 0f);
			clipInfo.SwitchToPlaying();
			TransitToPlaying();
		}

		/// <summary>
		/// Only a stopped component moves to Delaying; Playing or Paused are left as they are.
		/// </summary>
		private void DoQueueAdditive(AnimationClip clip, float delay, float fadeInRange, float fadeOutRange, bool isLoop, float speed, float weight){
			delay /= PlaySpeed;
			QueueClip(clip, delay, isLoop, speed, weight).SetFadeParam(fadeInRange, fadeOutRange, 0f);
			if(IsStopped){
				TransitToDelaying();
			}
		}

		/// <summary>
		/// Builds the graph: a script output for per-frame callbacks, and an animation output
		/// driving the Animator from a mixer that starts with zero inputs. Nothing plays until
		/// StartGraph.
		/// </summary>
		private void Awake(){
			State = PlayState.Stopped;
			PlaySpeed = 1f;
			ClipInfoes = new ReadOnlyListCasted<IClipInfo>(clipInfoes);
			animator = GetComponent<Animator>();
			animator.playableGraph.Stop();  //立ち上がり瞬間にAnimatorCtrlから警告が出るのを回避するため。Found multiple animators which are animating the same target Root. (AnimatorSimulationMode.Bake has precedence over AnimatorSimulationMode.Present)
			graph = PlayableGraph.Create();
			graph.SetTimeUpdateMode(DirectorUpdateMode.GameTime);	//TrackAssetのredBlend機能があるので必要
			ScriptPlayableOutput scriptOutput = ScriptPlayableOutput.Create(graph, "ScriptOutput");
			ScriptPlayable<PlayableBehaviour> scriptPlayable = ScriptPlayable<PlayableBehaviour>.Create(graph);
			scriptPlayable.GetBehaviour().Holder = this;
			scriptOutput.SetSourcePlayable(scriptPlayable);
			output = AnimationPlayableOutput.Create(graph, "Output", animator);
			mixer = AnimationMixerPlayable.Create(graph, 0, false);
			output.SetSourcePlayable(mixer);
		}

		/// <summary>
		/// Pause, unlike Stop, keeps the clips, so Resume can continue them later.
		/// </summary>
		private void OnDisable(){
			//ローリングオブジェクトが存在し、かつ非アクティブ化された場合に停止
			if(IsPlaying || IsDelaying){
				//目的はMobRouletteの処理を止めるということなので、実際、Stop()では使い物にならず、Pause（）する
				Pause();
			}
		}

		private void OnDestroy()	{
			Cleanup();
		}

		/// <summary>
		/// Keeps the graph and the pool for reuse, unlike Cleanup, which destroys the graph.
		/// </summary>
		private void OnDespawn(){
			Stop();
			MessageReceiver = null;
		}

		private void Cleanup(){
			Stop();
			clipInfoes.Clear();
			clipInfoPool.Clear();
			graph.Destroy();
			MessageReceiver = null;
		}

		/// <summary>
		/// Reweighting here gives a newly started clip the correct mixer weight before the next
		/// evaluation.
		/// </summary>
		private void TransitToPlaying(){
			StartGraph();
			ProcessWeighting();
			State = PlayState.Playing;
		}

		private void TransitToPaused(){
			StartGraph();
			State = PlayState.Paused;
		}

		private void TransitToStopped(){
			StopGraph();
			State = PlayState.Stopped;
		}

		private void TransitToDelaying(){
			StartGraph();
			State = PlayState.Delaying;
		}

		/// <summary>
		/// No connected and no playing or delaying clip gives Stopped; waiting clips only give
		/// Delaying; connected but none playing or delaying gives Paused; otherwise Playing. One
		/// paused clip plus one delaying clip therefore gives Playing.
		/// </summary>
		private PlayState DecideAnimatorState(){
			bool hasRolling = clipInfoes.Any(c => c.IsRolling);
			bool hasDelaying = clipInfoes.Any(c => c.IsDelaying || c.IsPlaying);	//Animum: Roulettes might be playing and Mobilees might be delaying
			if(!hasRolling){
				if(!hasDelaying){
					return PlayState.Stopped;
				}else{
					return PlayState.Delaying;
				}
			}else{
				if(!hasDelaying){
					return PlayState.Paused;
				}else{
					return PlayState.Playing;
				}
			}
		}

		/// <summary>
		/// The TransitTo methods, which start or stop the graphs, run only when the derived State
		/// differs from the previous one.
		/// </summary>
		private void CheckState(){
			PlayState prevState = State;
			State = DecideAnimatorState();
			if(prevState != State){
				switch(State){
				case PlayState.Stopped:
					TransitToStopped();
					break;
				case PlayState.Delaying:
					TransitToDelaying();
					break;
				case PlayState.Playing:
					TransitToPlaying();
					break;
				case PlayState.Paused:
					TransitToPaused();
					break;
				}
			}
		}

		/// <summary>
		/// Also plays the Animator's own graph, which Awake stopped.
		/// </summary>
		private void StartGraph(){
			if(!graph.IsPlaying()){
				graph.Play();
				animator.playableGraph.Play();
			}
		}

		private void StopGraph(){
			if(graph.IsPlaying()){
				graph.Stop();
				animator.playableGraph.Stop();
			}
		}

		//モバイルがオフスクリーンで死んでいない問題はこの関数がAnimCtrl有効時しか呼ばれない仕様が原因。別途Holder.CheckState()を追加して処理してみた
		private void PrepareFrame(FrameData frameData){
			// Steps run in this order: clip updates, despawning of finished clips, a state check,
			// weighting, then notifications. By notification time a finished clip is already
			// pooled and invalid.
			if(IsStopped || IsPaused){
				return;
			}
			bool needUpdate = false;
			foreach(ClipInfo clipInfo in clipInfoes){
				if(clipInfo.IsDelaying){
					needUpdate |= clipInfo.UpdateDelaying(frameData.deltaTime);
				}else if(clipInfo.IsPlaying){
					needUpdate |= clipInfo.UpdatePlaying(frameData.deltaTime);
				}
			}
			ProcessDespawning();
			if(needUpdate){
				CheckState();
			}
			ProcessWeighting();
			ProcessNotifying();
		}

		//抽象化のためCrossFade区間を独特な方法でしか扱わない実装を、割と性能を犠牲にして一万倍くらい使いやすいものにしたと主張できる
		//要素重みを自動調整する実装はなかった（RouletteではAnimationマネージャで行ってたっぽいがTransformだからできることで前提が違う）
		private void ProcessWeighting(){
			// A cross-fading clip overrides everything; otherwise weights are either normalized or
			// taken raw from AdjustedWeight.
			ClipInfo crossFadingClip = FindCrossFadingClip();
			if(crossFadingClip != null){
				AssignCrossFadeWeight(crossFadingClip);
			}else{
				if(UseNormalizedWeight){
					AssignNormalizedWeight();
				}else{
					foreach(ClipInfo clipInfo in clipInfoes){
						if(clipInfo.IsRolling){
							clipInfo.SetEffectiveWeight(clipInfo.AdjustedWeight);
						}
					}
				}
			}
		}

		private void SignalPlayCompleted(ClipInfo c){
			// Loop passes notify only when DispatchCompletedWhenLoop is set; finished non-loop
			// clips are queued for both notification and despawn.
			if(c.IsLoop){
				if(DispatchCompletedWhenLoop){
					notifyQueue.Add(c);
				}
			}else{
				notifyQueue.Add(c);
				despawnQueue.Add(c);	 //処理順を保持するためにまだNotify中なら消さずにおく
			}
		}

		private void ProcessDespawning(){
			// Runs after the update loop, because despawning removes from clipInfoes and cannot
			// happen while PrepareFrame is iterating it.
			foreach(ClipInfo clipInfo in despawnQueue){
				DespawnClip(clipInfo);
			}
			despawnQueue.Clear();
		}

		private void ProcessNotifying(){
			foreach(ClipInfo clipInfo in notifyQueue){
				NotifyPlayCompleted(clipInfo);
			}
			notifyQueue.Clear();
		}

		private void NotifyPlayCompleted(ClipInfo c){
			// The message is sent unless filtered dispatching is on with no receiver, and the
			// shared message is cleared afterwards; the OnPlayCompleted event is raised in every
			// case.
			if(!FilteredOnlyDispatching || MessageReceiver != null){
				playCompletedMsg.ClipInfo = c;
				playCompletedMsg.Dispatch(MessageReceiver);
				playCompletedMsg.Filter = null;
				playCompletedMsg.ClipInfo = null;
			}
			if(OnPlayCompleted != null){
				OnPlayCompleted(c);
			}
		}

		private float GetActiveWeightSum(){
			// Sums AdjustedWeight over rolling clips; a sum within 0.001 of zero becomes 1 so
			// callers divide by a finite value.
			float sum = clipInfoes.Where(c => c.IsRolling).Sum(c => c.AdjustedWeight);
			if(-1e-3f < sum && sum < 1e-3f){
				return 1f;
			}else{
				return sum;
			}
		}

		private void AssignNormalizedWeight(){
			float sum = GetActiveWeightSum();
			// Weights 0.5 and 1.5 sum to 2 and become 0.25 and 0.75.
			float factor = 1f / sum;
			foreach(ClipInfo clipInfo in clipInfoes){
				if(clipInfo.IsRolling){
					clipInfo.SetEffectiveWeight(clipInfo.AdjustedWeight * factor);
				}
			}
		}

		private void AssignCrossFadeWeight(ClipInfo crossFadingClip){
			// The cross-fading clip gets f, and the others share 1 - f in proportion: with f 0.4
			// and two others at 1, the sum is 2, the factor 0.3, and each gets 0.3, for a total of
			// 1.
			float f = crossFadingClip.GetCrossFadeFactor();
			float sum = GetActiveWeightSum() - crossFadingClip.AdjustedWeight;
			float factor = (1f - f) / sum;
			foreach(ClipInfo clipInfo in clipInfoes){
				if(clipInfo == crossFadingClip){
					clipInfo.SetEffectiveWeight(f);
				}else if(clipInfo.IsRolling){
					clipInfo.SetEffectiveWeight(clipInfo.AdjustedWeight * factor);
				}
			}
		}

		private ClipInfo FindCrossFadingClip(){
			foreach(ClipInfo clipInfo in clipInfoes){
				if(clipInfo.IsRolling){
					// The first rolling clip in list order whose CurrentTime is still within its
					// positive CrossFadeRange is chosen.
					if(0f < clipInfo.CrossFadeRange && clipInfo.CurrentTime <= clipInfo.CrossFadeRange){
						return clipInfo;
					}
				}
			}
			return null;
		}

	}//class

}//namespace
