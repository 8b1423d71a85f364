/*
 * Drives a pooled web-line effect made of a moving head pivot and a tail pivot. Initialize places
 * the object, hides it, resets both pivots and picks a sound lane from the start slot. FireHead
 * shows the object, plays the fire sound and returns an unstarted head tween. FireTail returns a
 * sequence that pulls the tail to its target and then sends the whole object back to the effect
 * pool. The calls are meant to run in the order Initialize, FireHead, FireTail, and the caller
 * plays or chains the returned tweens.
 */
using DG.Tweening;
using Melvezo;
using ClientMV.Presentation;
using IxmeZa;
using UnityEngine;

namespace ClientMV.DuelScene
{

[DisallowMultipleComponent]
internal class WebLineController : MonoBehaviour
{
    [SceneObject("./MovePivot"), HideInInspector]
    public Transform Head = null;
    [SceneObject("./Pivot"), HideInInspector]
    public Transform Tail = null;
    [SceneObject("./MovePivot/Fx_Web"), HideInInspector]
    public Transform WebHit = null;
    [SceneObject("./MovePivot/Fx_LensGlow"), HideInInspector]
    public Transform LensGlow = null;
    [SceneObject("./MovePivot/Fx_ResourcesImage"), HideInInspector]
    public Transform ResourceImage = null;
    [SceneObject("./"), HideInInspector]
    private Sound.SoundTag soundTag;

    private Sound.MusicLane musicLane;

    /// <summary>
    /// Registration waits until GameSystem is initialized, and this flag lets OnDestroy unregister
    /// only an object that was actually registered.
    /// </summary>
    private bool isRegistered = false;

    [UnityHandler]
    private void OnDestroy()
    {
        if (isRegistered)
        {
            GameSystem.UnregisterObject(this);
            isRegistered = false;
        }
    }

    public void Initialize(Vector3 startPos, Slot startSlot = null)
    {
        if (!isRegistered && GameSystem.IsInitialized)
        {
            GameSystem.RegisterObject(this);
            isRegistered = true;
        }

        gameObject.SetActive(false);
        transform.position = startPos;
        Head.localPosition = Vector3.zero;
        Tail.localPosition = Vector3.zero;
        // The slot's column is cast directly to a lane, and a null slot falls back to the left
        // lane.
        musicLane = startSlot != null ? (Sound.MusicLane)startSlot.Column : Sound.MusicLane.Left;

        SetActiveEffects(false);
    }

    public Tween FireHead(Vector3 targetPos, float duration, Ease easing)
    {
        gameObject.SetActive(true);
        PlayFireSound();
        var tween = Head.transform.DOMove(targetPos, duration);
        tween.SetEase(easing);
        return tween;
    }

    public Tween FireTail(Vector3 targetPos, float duration, Ease easing)
    {
        var sequence = DOTween.Sequence();
        sequence.Append(Tail.transform.DOMove(targetPos, duration).SetEase(easing));
        // The callback runs only after the tail tween has finished.
        sequence.AppendCallbackFix(() => {
            // 끝까지 도달하면, 머리는 타겟에 도착한 위치에 남겨두고, 꼬리까지 돌아오면 전체 비활성화
            DespawnSelf();
        });

        return sequence;
    }

    public void DespawnSelf()
    {
        SetActiveEffects(false);
        Head.localPosition = Vector3.zero;
        Tail.localPosition = Vector3.zero;
        // The pivots are reset before the object is pooled, so a reused instance starts out
        // collapsed.
        EffectPrefabPool.Despawn(this);
    }

    public void PlayFireSound()
    {
        soundTag.PlaySoundGroup(Sound.SoundType.Particle, musicLane);
    }

    private void SetActiveEffects(bool flag)
    {
        WebHit.SetActive(flag);
        LensGlow.SetActive(flag);
        ResourceImage.SetActive(flag);
    }
}
}
