/*
 * Times a spawned effect and reports when it is done: a particle sub-controller supplies a
 * duration, Update adds scaled frame time, and once that time reaches the duration the OnComplete
 * callback fires once and the object may destroy itself. Speed and timeScale multiply together,
 * and every change to either pushes the product to the particles and recomputes the duration.
 * OnEnable resets the timing state, so a reused object starts over and any earlier OnComplete is
 * dropped.
 */
using System;
using Melvezo;
using UnityEngine;
using UnityEngine.Playables;
using ClientMV.CommonTools;
using IxmeZa;
using Sirenix.OdinInspector;

namespace ClientMV.Presentation
{
    [DisallowMultipleComponent]
    public partial class EffectController : MonoBehaviour, IHolderable
    {
        public float Speed
        {
            get { return speed; }
            set
            {
                speed = value;
                OnSpeedChanged();
            }
        }

        public bool SelfDestroyAfterComplete
        {
            get { return selfDestroyAfterComplete; }
            set { selfDestroyAfterComplete = value; }
        }

        public float Duration
        {
            get { return duration; }
        }

        public Action OnComplete { get; set; }

        [UnityHandler]
        void OnEnable()
        {
            timeScale = 1f;
            completed = false;
            elapsedTime = 0f;
            // Callbacks must be assigned after the object is enabled, or this line clears them.
            OnComplete = null;

            OnSpeedChanged();
        }

        [UnityHandler]
        void OnDespawn()
        {
            Holder.Remove(this);
        }

        [UnityHandler]
        void Awake()
        {
            // Only objects without a PlayableDirector get a particle sub-controller; with a
            // director, subController stays null, so OnSpeedChanged and JumpTime return early and
            // duration keeps its existing value.
            if (gameObject.GetComponent<PlayableDirector>() == null)
            {
                subController = new ParticlesSubController(gameObject);
            }
        }

        [UnityHandler]
        void Start()
        {
            OnSpeedChanged();
        }

        [UnityHandler]
        void Update()
        {
            if (completed)
            {
                return;
            }

            // Elapsed time is counted in effect time: with speed 2 and timeScale 1 it grows twice
            // as fast as real time, so a 1.7 second duration completes after 0.85 seconds.
            elapsedTime += Time.deltaTime * (speed * timeScale);

            if (elapsedTime >= duration)
            {
                // Set before the callback, so Update stops counting even when the object is not
                // destroyed.
                completed = true;

                if (OnComplete != null)
                {
                    OnComplete();
                }

                if (selfDestroyAfterComplete)
                {
                    EffectTool.Destroy(gameObject);
                }
            }
        }

        public void JumpTime(float seconds)
        {
            if (subController == null)
            {
                return;
            }

            // Advances the clock with the same speed and timeScale scaling that Update uses.
            elapsedTime += seconds * (speed * timeScale);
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
        void OnSpeedChanged()
        {
            if (subController == null)
            {
                return;
            }

            subController.OnChangeSpeed(speed * timeScale);
            duration = subController.Duration;
        }

        private partial class ParticlesSubController
        {
            public float Duration { get; set; }

            public ParticlesSubController(GameObject owner)
            {
                particles = owner.GetComponentsInChildren<ParticleSystem>();
            }

            public void Update(float seconds)
            {
            }

            public void OnJumpTime(float seconds)
            {
                foreach (var particle in particles)
                {
                    // withChildren is false because particles already holds every system in the
                    // hierarchy, and restart is false so each system continues from its current
                    // state.
                    particle.Simulate(seconds / particle.main.simulationSpeed, false, false, true);
                }
            }

            private float GetDurationInChildren()
            {
                var duration = 0f;

                foreach (var particle in particles)
                {
                    // The duration is the largest of main duration plus maximum start delay plus
                    // maximum lifetime; for example 1.0 + 0.2 + 0.5 gives 1.7.
                    duration = Math.Max(duration, particle.main.duration + particle.GetMaxStartDelay() + particle.GetMaxLifetime());
                }

                return duration;
            }

            public void OnChangeSpeed(float speed)
            {
                foreach (var particle in particles)
                {
                    var main = particle.main;
                    // MainModule is a handle, so writes through this copy reach the particle
                    // system; unscaled time is turned off so particles follow Time.timeScale, just
                    // as Update uses Time.deltaTime.
                    main.useUnscaledTime = false;
                    main.simulationSpeed = speed;
                }

                Duration = GetDurationInChildren();
            }
        }

        private partial class TimelineSubController
        {
            public float Duration { get; set; }

            public TimelineSubController(GameObject owner)
            {
                timeScale = 1f;
                director = owner.GetComponent<PlayableDirector>();
                // Manual mode stops the director from advancing by itself; only Update and
                // OnJumpTime move it, each setting time and then calling Evaluate.
                director.timeUpdateMode = DirectorUpdateMode.Manual;
            }

            public void Update(float seconds)
            {
                // Only Update applies the speed; OnJumpTime moves by the raw seconds.
                director.time = director.time + seconds * timeScale;
                director.Evaluate();
            }

            public void OnJumpTime(float seconds)
            {
                director.time = director.time + seconds;
                director.Evaluate();
            }

            public void OnChangeSpeed(float speed)
            {
                timeScale = speed;

                Duration = (float)director.duration;
            }
        }
    }
}
