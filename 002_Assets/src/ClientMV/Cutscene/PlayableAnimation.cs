/*
 * Plays one AnimationClip on this object's Animator through a PlayableGraph that it advances by
 * hand, so playback can be paused, run faster or skipped. Update advances both the graph and a
 * completion timer by the same scaled delta. Play's callback fires once the clip's length has
 * elapsed on that timer.
 */
using System;
using Melvezo;
using UnityEngine;
using UnityEngine.Animations;
using UnityEngine.Playables;

namespace ClientMV.Cutscene
{
    [RequireComponent(typeof(Animator))]
    public class PlayableAnimation : MonoBehaviour
    {
        [SerializeField]
        private AnimationClip clip;

        private PlayableGraph playableGraph;
        private LingeredUpdate whenComplete;

        private float timeScale = 1;

        private void Awake()
        {
            playableGraph = PlayableGraph.Create();
            playableGraph.SetTimeUpdateMode(DirectorUpdateMode.GameTime);

            Animator animator = gameObject.GetComponent<Animator>();
            AnimationPlayableOutput output = AnimationPlayableOutput.Create(playableGraph, "Animation", animator);
            AnimationClipPlayable playable = AnimationClipPlayable.Create(playableGraph, clip);
            output.SetSourcePlayable(playable);
            // Clearing the controller leaves the clip graph as the only thing driving the
            // Animator.
            animator.runtimeAnimatorController = null;
        }

        private void OnDestroy()
        {
            playableGraph.Destroy();
        }

        private void Update()
        {
            if(IsPlaying)
            {
                playableGraph.Evaluate(Time.deltaTime * timeScale);
            }

            if(whenComplete != null)
            {
                whenComplete.Update(Time.deltaTime * timeScale);
            }
        }

        public void Play(Action onComplete = null)
        {
            // After clip.length of scaled time the callback runs, then clears the timer and stops
            // playback unless the clip loops. A looping clip keeps evaluating after the callback.
            whenComplete = new LingeredUpdate(() =>
                {
                    if(onComplete != null)
                    {
                        onComplete();
                    }

                    whenComplete = null;

                    if(!IsLoop)
                    {
                        IsPlaying = false;
                    }
                }, clip.length, ClockType.UnityFrameTime);

            // From here the graph moves only through Evaluate calls, so Pause's timeScale of 0
            // freezes both the pose and the completion timer.
            playableGraph.SetTimeUpdateMode(DirectorUpdateMode.Manual);
            playableGraph.Play();

            IsPlaying = true;
        }

        public bool IsPlaying { get; private set; }

        public bool IsLoop
        {
            get
            {
                return clip && clip.isLooping;
            }
        }

        public void Pause()
        {
            timeScale = 0;
        }

        public void Resume()
        {
            timeScale = 1;
        }

        /// <summary>
        /// whenComplete에 딜레이가 있으면 딜레이 처리 후 종료될 것이고,
        /// whenComplete에 딜레이가 없으면 즉시 실행될 것입니다.
        /// </summary>
        public void Skip()
        {
            if (!IsLoop && whenComplete != null)
            {
                // A non-looping clip with a pending callback is pushed forward by a full clip
                // length, and its timer is fed the same amount, so it lands on the final pose and
                // its callback can run. A looping clip just stops, without its callback.
                playableGraph.Evaluate(clip.length);
                whenComplete.Update(clip.length);
            }

            IsPlaying = false;
        }

        /// <summary>
        /// deltaTime 시간만큼 애니메이션을 진행합니다. AnimationClip의 원본 지속 시간과는 관계없이 작동합니다.
        /// </summary>
        public void Evaluate(float deltaTime)
        {
            // Advances the graph even when IsPlaying is false and leaves the completion timer
            // untouched.
            playableGraph.Evaluate(deltaTime);
        }
    }
}
