/*
 * Wraps the PlayableDirector on the same object with its own play state, start delay, time scale,
 * completion tracking and named sections. Initialize caches outputs and bound objects, clears
 * child Animator controllers and registers bound particles with Holder. It then plays and pauses
 * once and records the scaled duration. Completion is decided in Update by comparing passedTime
 * with that duration, not by the director's time; it runs uncalled ActionPool actions and then the
 * onComplete chain. Sections come from SectionTrack clips and are played by a linear DOTween tween
 * that scrubs the director through JumpTime.
 */
using UnityEngine;
using UnityEngine.Playables;
using System;
using System.Collections.Generic;
using ClientMV.Timeline;
using UnityEngine.Timeline;
using System.Linq;
using Melvezo;
using System.Collections;
using DG.Tweening;
using UnityEngine.Events;

namespace ClientMV.Presentation
{
  [DisallowMultipleComponent]
  [RequireComponent(typeof(PlayableDirector))]
  public partial class PlayableDirectorHelper : MonoBehaviour, IHolderable
  {
    public float Duration
    {
      get 
      {
        if (!isInitialized)
        {
          Initialize();
        }
        return duration;
      }
    }

    public bool IsPlaying
    {
      get { return helperState == DirectorHelperState.Playing; }
    }

    public bool IsPaused
    {
      get { return helperState == DirectorHelperState.Paused; }
    }

    //Internal
    PlayableDirector director
    {
      get
      {
        if (director_ == null)
        {
          // Returns null once the game object is reported destroyed, so any caller that checks
          // director for null stops quietly.
          if (gameObject.IsDestroyed())
            return null;
          director_ = GetComponent<PlayableDirector>();
        }
        return director_;
      }
    }

    PlayableDirector director_;

    public float TimeScale
    {
      get { return timeScale; }
    }

    private float Delay
    {
      get
      {
        // A negative stored delay is clamped to zero on read and written back, so DelayedPlay with
        // a negative time plays at once.
        if (delay < 0)
          delay = 0.0f;
        return delay;
      }
      set { delay = value; }
    }
    public bool RefreshCachedObjectsLater { get; set; }

    private void Awake()
    {
      Initialize();
    }

    public void Initialize()
    {
      if(director == null)
      {
        return;
      }
      
      // Setup runs once. A missing director or playable asset leaves isInitialized false, so a
      // later call retries.
      if (isInitialized)
        return;

      isComplete = false;
      timeScale = 1.0f;
      if (!AssetNotNullTest())
      {
        return;
      }
      GetTracks();
      GetObjects();
      SetAnimatorsNull();
      AddParticlesToHolder();

      // Playing and then pausing leaves the director paused with its playable graph built, which
      // SetTimeScale checks for.
      Play();
      Pause();

      // timeScale was just set to 1, so duration starts equal to the director's duration.
      duration = (float)director.duration / timeScale;

      RefreshCachedObjectsLater = false;
      director.timeUpdateMode = DirectorUpdateMode.GameTime;
      isInitialized = true;

    }

    private bool AssetNotNullTest()
    {
      if(director == null)
      {
        Debug.LogException(new DirectorAssetsNullException(gameObject.name + "은 Playable Director를 가지지 않습니다."));
        return false;
      }
      else if(director.playableAsset == null)
      {
        Debug.LogException(new DirectorAssetsNullException(gameObject.name + "의 Playable Asset가 null입니다. 에셋 링크가 끊긴 것 같습니다."));
        return false;
      }

      return true;
    }

    private void SetAnimatorsNull()
    {
      // Only Animators under child objects are touched, including inactive ones; any Animator on
      // this object itself keeps its controller.
      foreach (Transform child in transform)
      {
        foreach (Animator anim in child.GetComponentsInChildren<Animator>(true))
        {
          anim.SetActive(false);
          anim.runtimeAnimatorController = null;
          anim.SetActive(true);
        }
      }
    }

    List<PlayableBinding> GetTracks()
    {
      if (cachedOutputs == null)
      {
        cachedOutputs = new List<PlayableBinding>();
        foreach (PlayableBinding track in director.playableAsset.outputs)
        {
          // SectionTrack outputs are not cached as outputs. Instead, each of their clips becomes a
          // named (start, end) entry in sections, so the indices used by SetGenericBinding count
          // only the remaining outputs.
          SectionTrack section = track.sourceObject as SectionTrack;

          if (section != null)
          {
            foreach (TimelineClip clip in section.GetClips())
            {
              sections.Add(clip.displayName, new KeyValuePair<float, float>((float)clip.start, (float)clip.end));
            }
          }
          else
            cachedOutputs.Add(track);
        }
      }

      return cachedOutputs;
    }

    List<GameObject> GetObjects()
    {
      void applyObject(PlayableBinding track)
      {
        GameObject obj = director.GetGenericBinding(track.sourceObject) as GameObject;
        if (obj != null)
        {
          cachedGameObjects.Add(obj);
          ParticleSystem particle = obj.GetComponent<ParticleSystem>();
          if (particle != null)
          {
            cachedParticles.Add(particle);
          }
        }
      }

      // Bound objects are recollected only after a binding change or while nothing is cached yet.
      if(RefreshCachedObjectsLater || cachedGameObjects.Count == 0)
      {
        cachedGameObjects.Clear();
        foreach (PlayableBinding track in GetTracks())
        {
          applyObject(track);
        }

        RefreshCachedObjectsLater = false;
      }
      
      return cachedGameObjects;
    }

    void AddParticlesToHolder()
    {
      foreach (ParticleSystem p in cachedParticles)
      {
        Holder.Add(p);
      }
    }

    void RemoveParticlesFromHolder()
    {
      foreach (ParticleSystem p in cachedParticles)
      {
        Holder.Remove(p);
      }
    }

    void OnDestroy()
    {
      // Destruction clears the registered timeline objects and unregisters the cached particle
      // systems from Holder.
      timelineScriptObjects.Clear();
      RemoveParticlesFromHolder();
    }

    public void SetOnComplete(Action onTimelineComplete)
    {
      onComplete = onTimelineComplete;
    }

    public void AddOnComplete(Action onTimelineCOmplete)
    {
      if (onComplete == null)
        SetOnComplete(onTimelineCOmplete);
      else
      {
        Action formerOnComplete = onComplete;
        // Handlers chain in the order they are added: with A and then B registered, completion
        // calls A and then B.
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

    public void Resume()
    {
      SetActivePauseTrack(false);
      Play();
    }

    public void DelayedPlay(float time)
    {
      // isWaiting lets Update count Delay down and start playback once it runs out. A delay of
      // zero or less plays immediately.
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

    public void Reset()
    {
      if (director == null)
      {
        return;
      }
      Delay = 0.0f;
      director.time = 0.0f;
      Pause();
      isComplete = false;
      passedTime = 0;
      // Reset rewinds and pauses without evaluating the director, then reactivates every
      // registered timeline object.
      SetActiveTimelineObject(true);
    }

    public void Evaluate()
    {
      if (director == null)
        return;

      director.Evaluate();
    }

    public void Skip(bool doOnCompleteAction = true)
    {
      if (director == null)
      {
        return;
      }
      // Skip marks completion and may call onComplete without evaluating the director at its new
      // time.
      director.time = director.duration;
      Delay = 0.0f;
      isComplete = true;

      if (onComplete != null && doOnCompleteAction)
        onComplete();
    }

    public void PlaySection(string sectionName, TweenCallback onComplete_ = null)
    {
      if (tween != null)
        tween.Kill();

      KeyValuePair<float, float> sec = sections[sectionName];

      float t = sec.Key;

      // A previous section tween is killed first. The new tween moves a local time from the
      // section's start to its end over the section's length in seconds, calling JumpTime at each
      // step. A section from 2 to 5, for example, scrubs for 3 seconds.
      tween = DOTween.To(() => t, t_ => { t = t_; JumpTime(t_); }, sec.Value, (sec.Value - sec.Key));

      tween.SetEase(Ease.Linear);

      if (onComplete_ != null)
        tween.OnComplete(onComplete_);

      Holder.Add(tween);
    }

    public void JumpSectionTime(string sectionName, float t)
    {
      KeyValuePair<float, float> sec = sections[sectionName];
      // t is a fraction of the section clamped to 0..1, so 0.25 of a section from 2 to 6 jumps to
      // 3.
      JumpTime(Mathf.Lerp(sec.Key, sec.Value, Mathf.Clamp(t, 0, 1.0f)));
    }

    public void SetTimeScale(float scale)
    {

      timeScale = scale;
      // passedTime and duration are rescaled so progress keeps its fraction. With a director
      // duration of 10, passedTime 4 and the scale going from 1 to 2, passedTime becomes 2 and
      // duration becomes 5.
      passedTime = passedTime / duration * (float)director.duration / scale;
      duration = (float)director.duration / scale;

      Delay /= scale;

      // The speed reaches the root playable only when the graph exists, which Initialize ensures
      // by playing once.
      if (director.playableGraph.IsValid())
      {
        Playable rootPlayble = director.playableGraph.GetRootPlayable(0);

        if(rootPlayble.IsValid())
          rootPlayble.SetSpeed(scale);
      }  
    }

    public void JumpTime(float seconds)
    {
      // The requested time is shifted back by the remaining delay, and passedTime is stored in
      // scaled seconds. For example, 3 seconds with Delay 1 and timeScale 2 gives director time 2
      // and passedTime 1.
      float t = seconds - Delay;
      // Reaching the end calls Skip, which fires onComplete, but the director is still set to the
      // requested time and evaluated afterwards.
      if (t >= director.duration)
      {
        Skip();
      }

      passedTime = t / timeScale;

      director.time = t;
      director.Evaluate();
    }

    public bool IsComplete()
    {
      return isComplete;
    }

    void Update()
    {
      if (isComplete)
        return;

      if (Delay > 0 && isWaiting == true)
      {
        Delay -= Time.deltaTime * timeScale;

        // The backing field is checked here, so a step that overshoots below zero still starts
        // playback.
        if (delay <= 0)
        {
          isWaiting = false;
          Play();
        }

        return;
      }

      if (IsPlaying)
      {
        // passedTime grows by unscaled frame time and is compared with duration, which is already
        // divided by timeScale.
        passedTime += Time.deltaTime;

        if (passedTime >= duration)
        {
          // Completion is latched before any callbacks run, so Update returns early on later
          // frames until Reset clears it.
          isComplete = true;
          //넘어가지 않은 모든 행동을 실행해 줍니다.

          foreach(Action<float> actionNotCalled in ActionPool.GetNotCalledActions())
          {
            actionNotCalled(Time.deltaTime);
          }

          // The called-action list is cleared before onComplete runs.
          ActionPool.ClearCalledActionList();

          if (onComplete != null)
            onComplete();
        }
      }
    }


    //---------------------------------------------------------------
    //Genenric Binding Set
    //---------------------------------------------------------------

    public void ResetGenericBindings()
    {
      // Every non-section output is unbound; passing null to SetGenericBinding skips adding an
      // Animator.
      for(int i = 0;i<GetTracks().Count;i++)
      {
        SetGenericBinding(i, null);
      }
    }

    public void SetGenericBinding(int trackNumber, GameObject targetObject)
    {
      List<PlayableBinding> tracks = GetTracks();
      if(trackNumber < 0 || tracks.Count <= trackNumber)
      {
        Debug.LogError("트랙 인덱스가 유효하지 않습니다");
        return;
      }
      if(targetObject != null)
      {
        // A target that lacks an Animator gets one before it is bound.
        targetObject.GetOrAddComponent<Animator>();
      }
      director.SetGenericBinding(tracks[trackNumber].sourceObject, targetObject);
      // This flag makes the next GetObjects call rebuild cachedGameObjects.
      RefreshCachedObjectsLater = true;
    }

    public void SetGenericBinding(string trackName, GameObject targetObject)
    {
      foreach (PlayableBinding track in GetTracks())
      {
        // Only the first output whose stream name matches is rebound. The error is logged only
        // when no output matches.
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

    public void AddTimelineObject(TimelineScriptObject obj)
    {
      timelineScriptObjects.Add(obj);
    }

    public void SetActiveTimelineObject(bool active)
    {
      foreach (TimelineScriptObject timelineBehaviourObj in timelineScriptObjects)
      {
        timelineBehaviourObj.Active = active;
      }
    }

    public void SetActivePauseTrack(bool active)
    {
      foreach (TimelineScriptObject timelineBehaviourObj in timelineScriptObjects)
      {
        // The exact type is compared, so subclasses of PauseBehaviour are not affected.
        if (timelineBehaviourObj.GetType() == typeof(PauseBehaviour))
          timelineBehaviourObj.Active = active;
      }
    }

    public void SetTrackGroupMute(string groupName, bool isMute)
    {
      TimelineAsset timelineAsset = director.playableAsset as TimelineAsset;

      if(timelineAsset == null)
      {
        return;
      }

      // Only root-level group tracks are searched. The first group with a matching name has the
      // muted flag set on each of its direct child tracks.
      IEnumerable<TrackAsset> trackAssets = timelineAsset.GetRootTracks();

      foreach (TrackAsset track in trackAssets)
      {
        GroupTrack groupTrack = track as GroupTrack;

        if (groupTrack != null)
        {
          if (groupTrack.name.Equals(groupName))
          {
            foreach (TrackAsset childTrack in groupTrack.GetChildTracks())
            {
              if (childTrack != null)
              {
                childTrack.muted = isMute;
              }
            }

            return;
          }
        }
      }
    }
  }

}
