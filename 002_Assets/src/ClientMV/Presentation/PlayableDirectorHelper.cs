/*
 * Wraps the PlayableDirector on the same object and runs its own clock on top of it. Initialize
 * caches the timeline's outputs and section ranges and leaves the director paused; Update then
 * counts real time against duration, which is the director length divided by the time scale, to
 * decide when play is complete and to fire callbacks. Section tracks are split off into a
 * name-to-range table used by PlaySection and JumpSectionTime. The remaining outputs define the
 * track indices the binding methods take. cachedOutputs and cachedGameObjects stay index-aligned,
 * so every rebinding sets RefreshCachedObjectsLater to rebuild the object list on its next use.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using Melvezo;
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.Timeline;
using ClientMV.Timeline;

namespace ClientMV.Presentation
{
    /// <summary>
    /// PlayableDirector의 선언을 간단하기 도와준다.
    /// 해당 스크립트를 붙이면 PlayableDirector를 선언해 준다.
    /// 트랙순서대로 등록해야한다
    /// </summary>
    [DisallowMultipleComponent]
    [RequireComponent(typeof(PlayableDirector))]
    public class PlayableDirectorHelper : MonoBehaviour, IHolderable
    {
        /// <summary>
        /// Reflects only Play and Pause calls made through this helper, not the director's own
        /// playback state.
        /// </summary>
        public enum DirectorHelperState
        {
            Playing,
            Paused
        };

        PlayableDirector director_;
        /// <summary>
        /// Filled from GetComponent on first access; RequireComponent makes Unity add a
        /// PlayableDirector alongside this component.
        /// </summary>
        PlayableDirector director
        {
            get
            {
                if (director_ == null)
                {
                    director_ = GetComponent<PlayableDirector>();
                }
                return director_;
            }
        }

        public float TimeScale => timeScale;

        /// <summary>
        /// Calls Initialize on demand. If Initialize returned early because the asset was missing,
        /// every read retries it and returns 0 until it succeeds.
        /// </summary>
        public float Duration
        {
            get
            {
                if (isInitialized == false)
                {
                    Initialize();
                }
                return duration;
            }
        }

        public bool IsPlaying { get => helperState == DirectorHelperState.Playing; }
        public bool IsPaused { get => helperState == DirectorHelperState.Paused; }

        DirectorHelperState helperState;
        Action onComplete;

        /// <summary>
        /// Real seconds elapsed while playing, compared against duration in Update; SetTimeScale
        /// rescales it and JumpTime overwrites it.
        /// </summary>
        float passedTime;
        float timeScale;
        /// <summary>
        /// Play length in real seconds, director.duration / timeScale; for example, a 10 s timeline
        /// at scale 2 gives 5.
        /// </summary>
        float duration;

        bool isComplete;
        bool isInitialized;
        /// <summary>
        /// Set by DelayedPlay and cleared when its countdown ends; Update counts Delay down only
        /// while this is true.
        /// </summary>
        bool isWaiting = false;

        float delay = 0;
        /// <summary>
        /// Reading clamps a negative stored value to 0 and writes that back, so a countdown that
        /// overshoots reads as exactly 0.
        /// </summary>
        float Delay
        {
            get
            {
                if (delay < 0f)
                    delay = 0f;
                return delay;
            }
            set { delay = value; }
        }

        /// <summary>
        /// Timeline에 있는 오브젝트를 CachedGameObjects에 저장하는데, 템플릿을 바꾸는 등 Timeline에 있는 오브젝트를 교체하는 경우
        /// Refresh flag를 true로 해주면 다음 Timeline 실행시 refresh를 한다.
        /// </summary>
        public bool RefreshCachedObjectsLater { get; set; }

        /// <summary>
        /// When play completes, Update runs every action this reports as not yet called, passing
        /// the frame's deltaTime, and then clears its called list.
        /// </summary>
        public ActionTrackDictionary ActionPool = new ActionTrackDictionary();

        /// <summary>
        /// One entry per non-section output, in asset order; the index in this list is the track
        /// number SetGenericBinding takes.
        /// </summary>
        private List<PlayableBinding> cachedOutputs;
        /// <summary>
        /// Index-aligned with cachedOutputs. A null is stored for each output whose binding is not
        /// a GameObject, so ReplaceGenericBinding can pair objects[i] with tracks[i].
        /// </summary>
        private List<UnityEngine.GameObject> cachedGameObjects = new List<UnityEngine.GameObject>();

        private List<ParticleSystem> cachedParticles = new List<ParticleSystem>();

        private List<TimelineScriptObject> timelineScriptObjects = new List<TimelineScriptObject>();
        /// <summary>
        /// Maps a section clip's display name to its (start, end) in timeline seconds; filled from
        /// SectionTrack clips.
        /// </summary>
        private Dictionary<string, KeyValuePair<float, float>> sections = new Dictionary<string, KeyValuePair<float, float>>();

        /// <summary>
        /// The last PlaySection tween; it is killed when a new section starts.
        /// </summary>
        private Tween tween;
        

        void Awake()
        {
            Initialize();
        }

        /// <summary>
        /// Returns at once after one successful run. Outputs must be cached before objects are
        /// resolved from their bindings, and particles must be collected before they are passed to
        /// Holder.
        /// </summary>
        public void Initialize()
        {
            if (director == null)
            {
                return;
            }

            if (isInitialized)
            {
                return;
            }

            // timeScale is reset to 1 here, so the duration computed below equals the director's
            // own length.
            isComplete = false;
            timeScale = 1;
            // On a missing asset the method returns without setting isInitialized, so later calls
            // try again.
            var success = AssetNotNullTest();
            if (!success)
            {
                return;
            }
            GetTracks();
            GetObjects();
            SetAnimatorsNull();
            AddParticlesToHolder();
            // Play followed by Pause leaves the director paused with helperState Paused.
            // Completion counting in Update waits for the next Play.
            Play();
            Pause();
            duration = (float)director.duration / timeScale;
            RefreshCachedObjectsLater = false;
            // GameTime mode advances the director with Unity's scaled game time.
            director.timeUpdateMode = DirectorUpdateMode.GameTime;
            isInitialized = true;
        }

        private bool AssetNotNullTest()
        {
            if (director == null)
            {
                Debug.LogException(new DirectorAssetsNullException(gameObject.name + "은 Playable Director를 가지지 않습니다."));
                return false;
            }
            if (director.playableAsset == null)
            {
                Debug.LogException(new DirectorAssetsNullException(gameObject.name + "의 Playable Asset가 null입니다. 에셋 링크가 끊긴 것 같습니다."));
                return false;
            }

            return true;
        }

        /// <summary>
        /// Every Animator under each direct child, inactive ones included, is toggled off, has its
        /// controller cleared, and is toggled back on, so none keeps a controller of its own.
        /// </summary>
        private void SetAnimatorsNull()
        {
            foreach (Transform child in transform)
            {
                var animators = child.GetComponentsInChildren<Animator>(true);
                foreach (var anim in animators)
                {
                    anim.SetActive(false);
                    anim.runtimeAnimatorController = null;
                    anim.SetActive(true);
                }
            }
        }

        /// <summary>
        /// Built only once; later calls return the same list. Two section clips with the same
        /// display name make Dictionary.Add throw.
        /// </summary>
        private List<PlayableBinding> GetTracks()
        {
            if (cachedOutputs == null)
            {
                cachedOutputs = new List<PlayableBinding>();
                foreach (var output in director.playableAsset.outputs)
                {
                    if (output.sourceObject is SectionTrack track)
                    {
                        foreach (var clip in track.GetClips())
                        {
                            sections.Add(clip.displayName, new KeyValuePair<float, float>((float)clip.start, (float)clip.end));
                        }
                    }
                    else
                    {
                        cachedOutputs.Add(output);
                    }
                }
            }
            return cachedOutputs;
        }
        
        

        /// <summary>
        /// Rebuilds the list only when RefreshCachedObjectsLater is set or the list is still empty;
        /// otherwise it returns the cached list.
        /// </summary>
        private List<UnityEngine.GameObject> GetObjects()
        {
            void GetTrackObject(PlayableBinding track)
            {
                if (director.GetGenericBinding(track.sourceObject) is UnityEngine.GameObject go)
                {
                    cachedGameObjects.Add(go);
                    ParticleSystem particle = go.GetComponent<ParticleSystem>();
                    if (particle != null)
                    {
                        cachedParticles.Add(particle);
                    }
                }
                else
                {
                    // Keeps the slot so that indices still match cachedOutputs.
                    cachedGameObjects.Add(null);
                }
            }
            if (RefreshCachedObjectsLater || cachedGameObjects.Count == 0)
            {
                cachedGameObjects.Clear();
                foreach (PlayableBinding track in GetTracks())
                {
                    GetTrackObject(track);
                }
                RefreshCachedObjectsLater = false;
            }
            return cachedGameObjects;
        }

        private void AddParticlesToHolder()
        {
            foreach (var particle in cachedParticles)
            {
                Holder.Add(particle);
            }
        }

        private void RemoveParticlesFromHolder()
        {
            foreach (var particle in cachedParticles)
            {
                Holder.Remove(particle);
            }
        }
        

        void OnDestroy()
        {
            timelineScriptObjects.Clear();
            RemoveParticlesFromHolder();
        }


        public void SetOnComplete(Action onTimelineComplete)
        {
            onComplete = onTimelineComplete;
        }

        /// <summary>
        /// Chains rather than replaces: with A already set, adding B gives a callback that runs A
        /// and then B, and B does not run if A throws.
        /// </summary>
        public void AddOnComplete(Action onTimelineCOmplete)
        {
            if (onComplete == null)
            {
                SetOnComplete(onTimelineCOmplete);
            }
            else
            {
                var formerOnComplete = onComplete;
                onComplete = () =>
                {
                    formerOnComplete();
                    onTimelineCOmplete();
                };
            }
        }

        public void Pause()
        {
            if (director == null)
            {
                return;
            }

            director.Pause();
            helperState = DirectorHelperState.Paused;
        }


        /// <summary>
        /// Only PauseBehaviour timeline objects are switched off before playing; other timeline
        /// objects keep their state.
        /// </summary>
        public void Resume()
        {
            SetActivePauseTrack(false);
            Play();
        }

		/// <summary>
		/// Start the director.
		/// </summary>
		public void DelayedPlay(float time)
		{
			// Pauses and sets isWaiting so that Update counts Delay down and calls Play when it
			// reaches zero; a zero or negative time plays at once.
			isWaiting = true;
			Pause();
			Delay = time;
			if (Delay <= 0)
			{
				isWaiting = false;
				Play();
			}
		}
        

        public void Play()
        {
            if (director == null)
            {
                return;
            }
            director.Play();
            helperState = DirectorHelperState.Playing;
        }

        /// <summary>
        /// Rewinds to 0 and clears completion, but keeps the director paused and leaves onComplete
        /// attached; Play or DelayedPlay must be called to run again.
        /// </summary>
        public void Reset()
        {
            if (director == null)
            {
                return;
            }
            Delay = 0;
            director.time = 0;
            Pause();
            isComplete = false;
            passedTime = 0f;
            SetActiveTimelineObject(true);
        }

        public void Evaluate()
        {
            if (director == null)
            {
                return;
            }
            director.Evaluate();
        }

        /// <summary>
        /// Jumps to the end and marks play complete, which stops Update. Unlike completion in
        /// Update, it runs no pending ActionPool actions and does not pause the director. Passing
        /// false skips the callback.
        /// </summary>
        public void Skip(bool doOnCompleteAction = true)
        {
            if (director == null)
            {
                return;
            }
            director.time = director.duration;
            Delay = 0;
            isComplete = true;
            if (onComplete != null)
            {
                if (doOnCompleteAction)
                {
                    onComplete.Invoke();
                }
            }
        }

        /// <summary>
        /// Tweens a local time linearly from the section's start to its end over (end − start)
        /// seconds, seeking with JumpTime at each step; a section spanning 2 to 5 plays over 3 s.
        /// The tween length does not use timeScale, and an unknown name throws
        /// KeyNotFoundException.
        /// </summary>
        public void PlaySection(string sectionName, TweenCallback onComplete_ = null)
        {
            if (tween != null)
                tween.Kill();

            var section = sections[sectionName];
            float t = section.Key;
            
            tween = DOTween.To(() => t, (_t) =>
            {
                t = _t;
                JumpTime(t);
            }, section.Value, section.Value - section.Key);
            tween.SetEase(Ease.Linear);

            if (onComplete_ != null)
                tween.OnComplete(onComplete_);

            Holder.Add(tween);
        }

        /// <summary>
        /// t is a fraction clamped to 0..1; for a section spanning 2 to 6, t = 0.25 seeks to 3 s.
        /// </summary>
        public void JumpSectionTime(string sectionName, float t)
        {
            var section = sections[sectionName];
            JumpTime(Mathf.Lerp(section.Key, section.Value, Mathf.Clamp(t, 0, 1)));
        }

        public void SetTimeScale(float scale)
        {
            timeScale = scale;
            // Keeps the progress fraction. With a director length of 10, scale 1 and passedTime 4,
            // SetTimeScale(2) gives passedTime 4/10·10/2 = 2 and duration 5, so progress stays at
            // 40%.
            passedTime = passedTime / duration * (float)director.duration / scale;
            duration = (float)director.duration / scale;

            Delay /= scale;
            
            // The new speed reaches the graph only if a valid graph and root playable already
            // exist.
            var playableGraph = director.playableGraph;
            if (playableGraph.IsValid())
            {
                var rootPlayable = director.playableGraph.GetRootPlayable(0);
                if (rootPlayable.IsValid())
                {
                    rootPlayable.SetSpeed(scale);
                }
            }
        }

        /// <summary>
        /// Any pending delay is subtracted first, so seconds 3 with Delay 1 seeks to 2. Reaching or
        /// passing the end calls Skip and therefore onComplete, but the seek and Evaluate still
        /// run. passedTime is set in real seconds so that the check in Update agrees.
        /// </summary>
        public void JumpTime(float seconds)
        {
            var scaledTime = seconds - Delay;
            if (scaledTime >= director.duration)
            {
                Skip();
            }
            passedTime = scaledTime / timeScale;
            director.time = scaledTime;
            director.Evaluate();
        }

        public bool IsComplete()
        {
            return isComplete;
        }

        void Update()
        {
            // Once play is complete nothing runs until Reset clears isComplete.
            if (isComplete) return;
            if (Delay > 0 && isWaiting)
            {
                // The countdown is scaled by timeScale. The raw field is checked so that the first
                // frame that reaches or passes zero starts playback.
                Delay -= Time.deltaTime * timeScale;
                if (delay <= 0)
                {
                    isWaiting = false;
                    Play();
                }
                return;
            }

            if (IsPlaying)
            {
                // Adds Time.deltaTime as it is; timeScale is already folded into duration.
                passedTime += Time.deltaTime;

                if (passedTime >= duration)
                {
                    isComplete = true;

                    // On completion, actions still not called run first, the called list is
                    // cleared next, and onComplete fires last.
                    var remainActions = ActionPool.GetNotCalledActions();
                    foreach (var act in remainActions)
                    {
                        act(Time.deltaTime);
                    }

                    ActionPool.ClearCalledActionList();

                    if (onComplete != null)
                    {
                        onComplete();
                    }
                }
            }
        }

        /// <summary>
        /// Unbinds every non-section track by index; each call marks the object cache for refresh.
        /// </summary>
        public void ResetGenericBindings()
        {
            var tracks = GetTracks();
            for (int i = 0; i < tracks.Count; i++)
            {
                SetGenericBinding(i, null);
            }
        }

        /// <summary>
        /// trackNumber counts only non-section outputs in cachedOutputs order. An index out of
        /// range logs an error and changes nothing. A non-null target gets an Animator through
        /// GetOrAddComponent before it is bound.
        /// </summary>
        public void SetGenericBinding(int trackNumber, UnityEngine.GameObject targetObject)
        {
            var tracks = GetTracks();
            if (trackNumber < 0 || tracks.Count <= trackNumber)
            {
                Debug.LogError("트랙 인덱스가 유효하지 않습니다");
                return;
            }

            if (targetObject != null)
            {
                targetObject.GetOrAddComponent<Animator>();
            }
            director.SetGenericBinding(tracks[trackNumber].sourceObject, targetObject);
            RefreshCachedObjectsLater = true;
        }

        /// <summary>
        /// Matches on the output's streamName and rebinds only the first match; if no name matches,
        /// it logs an error.
        /// </summary>
        public void SetGenericBinding(string trackName, UnityEngine.GameObject targetObject)
        {
            foreach (var track in GetTracks())
            {
                if (track.streamName == trackName)
                {
                    if (targetObject != null)
                    {
                        targetObject.GetOrAddComponent<Animator>();
                    }
                    director.SetGenericBinding(track.sourceObject, targetObject);
                    RefreshCachedObjectsLater = true;
                    return;
                }
            }
            Debug.LogError("트랙 이름이 유효하지 않습니다");
        }

        /// <summary>
        /// Looks up newName among the children of the director's transform and activates it. Every
        /// track whose cached object is named oldName is then rebound to it, and each such old
        /// object is destroyed. If newName is not found, nothing changes.
        /// </summary>
        public void ReplaceGenericBinding(string oldName, string newName)
        {
            var newObjectTrans = director.transform.FindChildByName(newName);
            if (newObjectTrans == null)
            {
                Debug.LogWarning(newName + "가 Timeline의 오브젝트 밑에 없습니다. 기존 상태를 유지합니다.");
                return;
            }
            var newObject = newObjectTrans.gameObject;
            newObject.SetActive(true);
            newObject.GetOrAddComponent<Animator>();

            var tracks = GetTracks();
            var objects = GetObjects();
            for (int i = 0; i < tracks.Count; i++)
            {
                
                if (objects[i] != null && objects[i].name == oldName)
                {
                    director.SetGenericBinding(tracks[i].sourceObject, newObject);
                    UnityEngine.Object.Destroy(objects[i]);
                }
            }

            RefreshCachedObjectsLater = true;
        }

        public void AddTimelineObject(TimelineScriptObject obj)
        {
            timelineScriptObjects.Add(obj);
        }

        public void SetActiveTimelineObject(bool active)
        {
            foreach (var obj in timelineScriptObjects)
            {
                obj.Active = active;
            }
        }

        public void SetActivePauseTrack(bool active)
        {
            foreach (var obj in timelineScriptObjects)
            {
                // The type comparison is exact, so subclasses of PauseBehaviour are not matched.
                if (obj.GetType() == typeof(PauseBehaviour))
                {
                    obj.Active = active;
                }
            }
        }

        /// <summary>
        /// Searches only the root tracks of a TimelineAsset and stops at the first GroupTrack with
        /// that name; every non-null child track from GetChildTracks is muted or unmuted.
        /// </summary>
        public void SetTrackGroupMute(string groupName, bool isMute)
        {
            if (!(director.playableAsset is TimelineAsset asset))
                return;

            var trackAssets = asset.GetRootTracks();
            foreach (var track in trackAssets)
            {
                if (track is GroupTrack groupTrack && groupTrack.name.Equals(groupName))
                {
                    var childTracks = groupTrack.GetChildTracks();
                    foreach (var childTrack in childTracks)
                    {
                        if (childTrack != null)
                            childTrack.muted = isMute;
                    }
                    break;
                }
            }
        }
    }
}
