/*
 * Advances an Animator by hand and reports it complete once the summed seconds reach its longest
 * clip length. Initialize must run before the other calls, because it caches the Animator, resets
 * both counters, and registers with Holder.
 */
using UnityEngine;

namespace ClientMV.Presentation
{
    /// <summary>
    /// Animator 를 연출 시간에 맞춰 돌립니다 (Holder 가 잡아 두고 JumpTime/SetTimeScale 로 함께 움직입니다).
    /// Duration 은 Animator 의 가장 긴 클립 길이입니다.
    /// </summary>
    [RequireComponent(typeof(Animator))]
    public class HolderableAnimator : MonoBehaviour, IHolderable
    {
        private Animator animator;
        private float elapsed;

        public float Duration { get; private set; }

        public void Initialize()
        {
            animator = GetComponent<Animator>();
            elapsed = 0f;
            Duration = 0f;
            if (animator != null && animator.runtimeAnimatorController != null)
            {
                foreach (var clip in animator.runtimeAnimatorController.animationClips)
                {
                    // Example: clips of 1.2 s and 0.8 s give Duration 1.2. With no controller,
                    // Duration stays 0, so IsComplete is true at once.
                    Duration = Mathf.Max(Duration, clip.length);
                }
            }
            Holder.Add(this);
        }

        public void JumpTime(float seconds)
        {
            // elapsed counts the raw seconds passed in, not scaled by the speed set through
            // SetTimeScale.
            elapsed += seconds;
            if (animator != null)
            {
                animator.Update(seconds);
            }
        }

        public void SetTimeScale(float scale)
        {
            if (animator != null)
            {
                animator.speed = scale;
            }
        }

        public bool IsComplete()
        {
            return elapsed >= Duration;
        }
    }
}
