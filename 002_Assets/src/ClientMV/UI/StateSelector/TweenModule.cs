/*
 * Describes tweens as serializable data and groups them into named states. TweenProperty turns one
 * target, type and value into a DOTween tweener in play mode. Outside play mode it writes the end
 * value straight onto the object and returns null. TweenState.Apply builds one Sequence from the
 * entries with non-negative Loops, chaining them by Append or Join. Entries with negative Loops
 * stay outside the sequence and are started by callbacks on an earlier sequenced tween. The
 * returned list always holds the sequence first, followed by each of those looping tweens.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using Melvezo;
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.UI;

namespace ClientMV.UI.StateSelector {
    [Serializable]
    internal class TweenProperty {
        public GameObject GameObject;

        public SeqType SeqType;
        public TweenType TweenType;
        public float Duration;
        public Ease Ease = Ease.Linear;
        public float Delay;
        /// <summary>
        /// TweenState treats any negative value as endless looping and keeps that entry out of the
        /// sequence.
        /// </summary>
        public int Loops;
        public LoopType LoopType;

        public Vector3 ValueVector3 = Vector3.zero;
        public float ValueFloat;
        public Color ValueColor = Color.white;

        public Tweener GetTweener() {
            // Zero or negative durations become 0.001 s (Duration 0 gives 0.001), so a tween is
            // still created and finishes almost at once.
            float duration = Duration > 0 ? Duration : 0.001f;

            // Ease, delay and loops are gathered once and copied onto whichever tweener the switch
            // creates, through SetAs.
            TweenParams param = new TweenParams();
            param.SetEase(Ease);
            param.SetDelay(Delay);
            param.SetLoops(Loops, LoopType);

            switch (TweenType) {
                case TweenType.Alpha:
                    // A CanvasGroup takes priority over a Graphic; an object with neither gets
                    // null.
                    if (GameObject.GetComponent<CanvasGroup>()) {
                        // Outside play mode no tween is made: the end value is applied directly,
                        // giving an immediate preview in the editor.
                        if (Application.isPlaying)
                            return GameObject.GetComponent<CanvasGroup>().DOFade(ValueFloat, duration).SetAs(param);
                        else {
                            GameObject.GetComponent<CanvasGroup>().alpha = ValueFloat;
                            return null;
                        }
                    }
                    else if (GameObject.GetComponent<Graphic>()) {
                        if (Application.isPlaying)
                            return GameObject.GetComponent<Graphic>().DOFade(ValueFloat, duration).SetAs(param);
                        else {
                            GameObject.GetComponent<Graphic>().color = GameObject.GetComponent<Graphic>().color.OverrideAlpha(ValueFloat);
                            return null;
                        }
                    
                    }

                    return null;
                    

                case TweenType.Color:
                    if (Application.isPlaying)
                        return GameObject.GetComponent<Graphic>().DOColor(ValueColor, duration).SetAs(param);
                    else {
                        GameObject.GetComponent<Graphic>().color = ValueColor;
                        return null;
                    }
                   

                case TweenType.Move:
                    if (Application.isPlaying)
                        return GameObject.transform.DOLocalMove(ValueVector3, duration).SetAs(param);
                    else {
                        GameObject.transform.localPosition = ValueVector3;
                        return null;
                    }
                case TweenType.MoveX:
                    if (Application.isPlaying)
                        return GameObject.transform.DOLocalMoveX(ValueFloat, duration).SetAs(param);
                    else {
                        GameObject.transform.SetLocalPositionX(ValueFloat);
                        return null;
                    }
                    
                case TweenType.MoveY:
                    if (Application.isPlaying)
                        return GameObject.transform.DOLocalMoveY(ValueFloat, duration).SetAs(param);
                    {
                        // Reached only outside play mode, because the play-mode branch returns
                        // first.
                        GameObject.transform.SetLocalPositionY(ValueFloat);
                        return null;
                    }
                  
                case TweenType.Scale:
                    if (Application.isPlaying)
                        return GameObject.transform.DOScale(ValueVector3, duration).SetAs(param);
                    else {
                        GameObject.transform.localScale = ValueVector3;
                        return null;
                    }
                case TweenType.ScaleX:
                    if (Application.isPlaying)
                        return GameObject.transform.DOScaleX(ValueFloat, duration).SetAs(param);
                    else {
                        // localScale is a struct property, so it is copied, x is changed, and the
                        // copy is written back.
                        var scale = GameObject.transform.localScale;
                        scale.x = ValueFloat;
                        GameObject.transform.localScale = scale;
                        return null;
                    }
                case TweenType.ScaleY:
                    if (Application.isPlaying)
                        return GameObject.transform.DOScaleY(ValueFloat, duration).SetAs(param);
                    else {
                        GameObject.transform.SetLocalScaleY(ValueFloat);
                        return null;
                    }
                case TweenType.Rotation:
                    if (Application.isPlaying)
                        return GameObject.transform.DOLocalRotate(ValueVector3, duration).SetAs(param);
                    else {
                        // The vector is read as Euler angles, the same input DOLocalRotate takes.
                        GameObject.transform.localRotation = Quaternion.Euler(ValueVector3);
                        return null;
                    }
                case TweenType.ShakePosition:
                    // The shake types have no edit-mode branch and return a tweener in either
                    // mode; ValueVector3 is the strength on each axis.
                    return GameObject.transform.DOShakePosition(duration, ValueVector3).SetAs(param);
                case TweenType.ShakeScale:
                    return GameObject.transform.DOShakeScale(duration, ValueVector3).SetAs(param);
                default:
                    return null;
            }
        }

        public TweenProperty Clone() {
            // MemberwiseClone is shallow, so the copy refers to the same GameObject.
            return (TweenProperty)MemberwiseClone();
        }
    }

    [Serializable]
    internal class TweenState {
        public string Name;

        public List<TweenProperty> TweenPropertyList = new List<TweenProperty>();

        public List<Tween> Apply() {
            var resultList = new List<Tween>();

            var seq = DOTween.Sequence();
            resultList.Add(seq);

            var isFirst = true;
            Tweener prevTween = null;

            // Iterates over a copy so entries whose GameObject is null or destroyed can be removed
            // from the real, serialized list during the loop; the removal persists.
            new List<TweenProperty>(TweenPropertyList).ForEach(x => {
                if (x.GameObject == null) {
                    TweenPropertyList.Remove(x);
                    return;
                }

                var tw = x.GetTweener();

                // Negative-loop tweens are paused, returned separately, and started by callbacks
                // instead of being added to the sequence.
                if (x.Loops < 0) {
                    tw.Pause();
                    resultList.Add(tw);

                    // With no sequenced tween yet, the tween starts at once; otherwise Append
                    // waits for prevTween's onComplete and Join starts on its onPlay.
                    if (prevTween == null) {
                        tw.Play();
                    } else {
                        switch (x.SeqType) {
                            case SeqType.Append:
                                // Using += keeps earlier handlers, so several looping entries can
                                // hang off the same tween.
                                prevTween.onComplete += () => { tw.Play(); };
                                break;
                            case SeqType.Join:
                                prevTween.onPlay += () => { tw.Play(); };
                                break;
                        }
                    }
                } else {
                    switch (x.SeqType) {
                        case SeqType.Append:
                            seq.Append(tw);
                            break;
                        case SeqType.Join:
                            seq.Join(tw);
                            break;
                        default:
                            throw new ArgumentOutOfRangeException();
                    }

                    // prevTween marks the start of the latest Append group: the first sequenced
                    // entry and each Append move it, a Join does not. For entries A (Append), B
                    // (Join), L (Join, Loops -1), C (Append), prevTween is A when L is reached, so
                    // L starts on A's onPlay, and then C becomes prevTween.
                    if (isFirst || x.SeqType == SeqType.Append) {
                        isFirst = false;
                        prevTween = tw;
                    }
                }
            });

            seq.Play();
            // Index 0 is always the sequence; TweenSelector_V3 attaches its completion callback
            // there.
            return resultList;
        }
    }
}
