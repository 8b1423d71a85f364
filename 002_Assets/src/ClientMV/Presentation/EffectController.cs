/*
 * Times a particle effect and raises a completion callback once it has played through, optionally
 * destroying its object. A private sub-controller interface hides the effect kind. Awake builds a
 * particle sub-controller for objects without a PlayableDirector. OnSpeedChanged pushes the
 * combined rate (speed times timeScale) into the sub-controller and copies back the duration it
 * computes. Update advances an internal clock at that same rate until the clock reaches the
 * duration. OnEnable resets the clock, the completion flag and the callback, so callers must
 * assign OnComplete after the object is enabled.
 */
using System;
using Melvezo;
using IxmeZa;
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.Playables;

namespace ClientMV.Presentation
{
    /*
     * EffectController는 단일, 복합 UI Effect 모두에 적용 가능합니다.
     */

    [DisallowMultipleComponent]
    public class EffectController : MonoBehaviour, IHolderable
    {
        /// <summary>
        /// Each implementation must refresh Duration inside OnChangeSpeed, because the owner reads
        /// Duration right after that call.
        /// </summary>
        private interface ISubController
        {
            void Update(float seconds);
            void OnChangeSpeed(float speed);
            void OnJumpTime(float seconds);
            float Duration { get; set; }
        }

        private class ParticlesSubController : ISubController
        {
            private ParticleSystem[] particles;

            public float Duration { get; set; }

            public ParticlesSubController(GameObject owner)
            {
                // Gathers the systems on the owner and its descendants once, so systems added
                // later are not sped up or jumped.
                particles = owner.GetComponentsInChildren<ParticleSystem>();
            }

            public void Update(float seconds)
            {
            }

            public void OnJumpTime(float seconds)
            {
                foreach (var particle in particles)
                {
                    // Each system is advanced by the seconds divided by its own simulationSpeed,
                    // so a 2 s jump at speed 2 simulates 1 s; it does not restart, and children
                    // are skipped because they are already in the array.
                    particle.Simulate(seconds / particle.main.simulationSpeed, false, false, true);
                }
            }

            private float GetDurationInChildren()
            {
                float longestDurationInChildren = 0;

                foreach (var particle in particles)
                {
                    // The longest duration plus start delay plus lifetime wins, e.g. 2 + 0.5 + 1.5
                    // = 4 s; an empty array yields 0.
                    longestDurationInChildren = Math.Max(longestDurationInChildren,
                        particle.main.duration + particle.GetMaxStartDelay() + particle.GetMaxLifetime());
                }

                return longestDurationInChildren;
            }


            // 재생 속도 조정
            public void OnChangeSpeed(float speed)
            {
                foreach (var particle in particles)
                {
                    var turnOn = particle.main;
                    // MainModule is a struct view, so these assignments still write to the live
                    // system.
                    turnOn.useUnscaledTime = false; // Timescale 받아들이도록
                    turnOn.simulationSpeed = speed;
                }

                Duration = GetDurationInChildren();
            }
        }

        private class TimelineSubController : ISubController
        {
            private PlayableDirector director;
            private float timeScale = 1;

            public float Duration { get; set; }

            public TimelineSubController(GameObject owner)
            {
                director = owner.GetComponent<PlayableDirector>();
                // In Manual mode the director moves only when time is set and Evaluate is called
                // here.
                director.timeUpdateMode = DirectorUpdateMode.Manual;
            }

            public void Update(float seconds)
            {
                director.time += seconds * timeScale;
                director.Evaluate();
            }

            public void OnJumpTime(float seconds)
            {
                director.time += seconds;
                director.Evaluate();
            }

            public void OnChangeSpeed(float speed)
            {
                timeScale = speed;
                Duration = (float)director.duration;
            }
        }

        [SerializeField] private bool selfDestroyAfterComplete = false;


        private ISubController subController;

        /// <summary>
        /// Measured in the effect's own time, so it is compared against a clock that is already
        /// scaled by speed.
        /// </summary>
        private float duration = 0;
        private float elapsedTime = 0.0f;
        private bool completed = false;

        [SerializeField] private float speed = 1;
        private float timeScale = 1;

        public float Speed
        {
            get => speed;
            set
            {
                speed = value;
                OnSpeedChanged();
            }
        }

        public bool SelfDestroyAfterComplete
        {
            get => selfDestroyAfterComplete;
            set => selfDestroyAfterComplete = value;
        }

        public float Duration => duration;
        public Action OnComplete { get; set; }

        [UnityHandler]
        private void OnEnable()
        {
            timeScale = 1.0f;

            completed = false;
            elapsedTime = 0.0f;
            // Clears the callback on every enable, so a reused object never fires a handler left
            // from its last run.
            OnComplete = null;

            OnSpeedChanged();
        }

        [UnityHandler]
        private void OnDespawn()
        {
            Holder.Remove(this);
        }

        [UnityHandler]
        private void Awake()
        {
            // 타임라인 확인
            if (gameObject.GetComponent<PlayableDirector>() != null)
            {
            }
            // 이펙트
            else
            {
                subController = new ParticlesSubController(gameObject);
            }
        }

        [UnityHandler]
        private void Start()
        {
            OnSpeedChanged();
        }

        [UnityHandler]
        private void Update()
        {
            if (completed)
            {
                return;
            }

            // e.g. deltaTime 0.02 with speed 1.5 and timeScale 2 adds 0.06, so a 4 s effect
            // completes in about 1.33 real seconds.
            elapsedTime += Time.deltaTime * (speed * timeScale);

            // A duration of 0, from having no sub-controller or no particles, completes on the
            // first frame.
            if (elapsedTime >= duration)
            {
                // The flag latches until the next OnEnable, so OnComplete fires at most once per
                // activation.
                completed = true;
                OnComplete?.Invoke();

                if (selfDestroyAfterComplete)
                {
                    CommonTools.EffectTool.Destroy(gameObject);
                }
            }
        }

        public void JumpTime(float seconds)
        {
            if (subController == null)
            {
                return;
            }
            // The clock moves by the scaled amount, while the sub-controller receives the raw
            // seconds.
            elapsedTime += (seconds * (speed * timeScale));
            subController.OnJumpTime(seconds);
        }

        public void SetTimeScale(float scale)
        {
            timeScale = scale;
            OnSpeedChanged();
        }

        public bool IsComplete()
        {
            return completed;
        }

        [Button]
        private void OnSpeedChanged()
        {
            // Without a sub-controller, duration keeps its previous value.
            if (subController == null) return;

            subController.OnChangeSpeed(speed * timeScale);
            duration = subController.Duration;
        }
    }
}
