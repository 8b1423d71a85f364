/*
 * Runs a single web-line effect between two points, with a Head end and a Tail end under one
 * object that EffectPrefabPool reuses. Initialize registers it once with GameSystem, hides it at
 * the start position and collapses both ends onto that point. FireHead shows it and tweens the
 * Head to a target; FireTail tweens the Tail after it, and the sequence ends by calling
 * DespawnSelf, which resets the ends and returns the object to the pool.
 */
using DG.Tweening;
using Melvezo;
using IxmeZa;
using ClientMV.Presentation;
using ClientMV.Sound;
using EvtaRel;
using UnityEngine;

namespace ClientMV.DuelScene
{
    [DisallowMultipleComponent]
    partial class WebLineController : MonoBehaviour
    {
        /// <summary>
        /// Tracks registration so Initialize, called on every reuse, registers at most once and
        /// OnDestroy only unregisters what was registered.
        /// </summary>
        public bool isRegistered = false;

        [UnityHandler]
        void OnDestroy()
        {
            if (isRegistered)
            {
                GameSystem.UnregisterObject(this);
                isRegistered = false;
            }
        }

        public void Initialize(Vector3 startPos, Slot startSlot = null)
        {
            // Registration is skipped while GameSystem is not yet initialized and is tried again
            // on the next Initialize.
            if (!isRegistered && GameSystem.IsInitialized)
            {
                GameSystem.RegisterObject(this);
                isRegistered = true;
            }

            gameObject.SetActive(false);
            transform.position = startPos;

            Head.localPosition = Vector3.zero;
            Tail.localPosition = Vector3.zero;

            // The slot's column picks the MusicLane used for the fire sound; without a slot the
            // middle lane is used.
            musicLane = startSlot != null ? (MusicLane)startSlot.Column : MusicLane.mid;

            SetActiveEffects(false);
        }

        // targetPos = 대상의 위치, duration = 지속할 시간, easing = 지속되는 시간 동안의 타입
        public Tween FireHead(Vector3 targetPos, float duration, Ease easing)
        {
            gameObject.SetActive(true);
            PlayFireSound();

            return Head.transform.DOMove(targetPos, duration)
                .SetEase(easing);
        }

        public Tween FireTail(Vector3 targetPos, float duration, Ease easing)
        {
            Sequence seq = DOTween.Sequence();
            seq.Append(Tail.transform.DOMove(targetPos, duration)
                .SetEase(easing));

            // Despawning from the end of the tail tween returns the object to the pool only after
            // the tail has reached the target.
            seq.AppendCallbackFix(() =>
            {
                DespawnSelf();
            });

            return seq;
        }

        public void DespawnSelf()
        {
            SetActiveEffects(false);
            // Both ends are reset here as well, so a pooled object starts collapsed even if
            // Initialize is not called first.
            Head.localPosition = Vector3.zero;
            Tail.localPosition = Vector3.zero;

            EffectPrefabPool.Despawn(this, true);
        }

        public void PlayFireSound()
        {
            soundTag.PlaySoundGroup(SoundType.Particle, musicLane);
        }

        private void SetActiveEffects(bool flag)
        {
            WebHit.SetActive(flag);

            // The effect children are looked up again on every call, and each one is toggled only
            // when it is found.
            LensGlow = gameObject.FindChild<Transform>("MovePivot/Fx_LensGlow");
            if (LensGlow != null)
                LensGlow.SetActive(flag);

            ResourceImage = gameObject.FindChild<Transform>("MovePivot/Fx_ResourcesImage");
            if (ResourceImage != null)
                ResourceImage.SetActive(flag);


        }
        void mmu()
        {
            DespawnSelf();
        }


    }
}
