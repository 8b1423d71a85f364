/*
 * Static helpers that trigger shots use to schedule presentation messages on a timeline. Each
 * helper builds one message, or one per target when given a list, and adds it at the given start
 * time. None of them move that start time, so callers space their steps themselves. The blink
 * helpers pick which blink list of a start effect to fill from the blink type, and the Module
 * property finds and caches the trigger shot module on first use.
 */
using ClientMV.DuelScene;
using ClientMV.Data;
using System.Collections.Generic;
using Melvezo.Core;
using EvtaRel;
using Sirenix.Utilities;
using UnityEngine;
using EvtaRel.Duel.Execution;
using System;

namespace ClientMV.Presentation
{
    public static class TriggerMessage
    {
        /// <summary>
        /// Backing cache for Module. It stays null until a lookup succeeds, so a failed lookup is
        /// retried on the next access.
        /// </summary>
        static TriggerShotModule module;
        public static void PlayLeaderSkillStart(TimelineList<PresentationMessageBase> timeline, float startTime, Leader leader, TriggerPresentationData trigger = null)
        {
            timeline.Add(startTime, new LeaderSkillStartTriggerMessage(leader, trigger));
        }

        public static void PlayGroggy(TimelineList<PresentationMessageBase> timeline, float startTime, TriggerPresentationData trigger, Slot from)
        {
            timeline.Add(startTime, new TriggerGroggyEffect
            {
                Trigger = trigger,
                From = from
            });
        }

        /// <summary>
        /// Adds one TriggerStartEffect with From and Trigger always set. The type picks which list
        /// receives targets (Effect, White or Hit); None or any other value adds nothing. targets
        /// may be null, as its default shows.
        /// </summary>
        public static void PlayBlink(TimelineList<PresentationMessageBase> timeline, float startTime, TriggerPresentationData trigger, Slot from, List<Slot> targets = null, TargetBlinkType type = TargetBlinkType.Hit)
        {
            switch (type)
            {
                case TargetBlinkType.Effect:
                    timeline.Add(startTime, new TriggerStartEffect
                    {
                        From = from,
                        Trigger = trigger,
                        EffectBlinkList = targets
                    });
                    break;
                case TargetBlinkType.White:
                    timeline.Add(startTime, new TriggerStartEffect
                    {
                        From = from,
                        Trigger = trigger,
                        WhiteBlinkList = targets
                    });
                    break;
                case TargetBlinkType.Hit:
                    timeline.Add(startTime, new TriggerStartEffect
                    {
                        From = from,
                        Trigger = trigger,
                        HitBlinkList = targets
                    });
                    break;
                case TargetBlinkType.None:
                default:
                    break;
            }
        }

        /// <summary>
        /// Wraps the single leader in a one-element list and defers to the list overload.
        /// </summary>
        public static void PlayBlinkLeader(TimelineList<PresentationMessageBase> timeline, float startTime, TriggerPresentationData trigger, Leader target, TargetBlinkType type = TargetBlinkType.Hit)
        {
            PlayBlinkLeader(timeline, startTime, trigger, new List<Leader> { target }, type);
        }

        /// <summary>
        /// Leader version of PlayBlink with the same type-to-list choice, except that the leader
        /// effect carries no source slot.
        /// </summary>
        public static void PlayBlinkLeader(TimelineList<PresentationMessageBase> timeline, float startTime, TriggerPresentationData trigger, List<Leader> targets, TargetBlinkType type = TargetBlinkType.Hit)
        {
            switch (type)
            {
                case TargetBlinkType.Effect:
                    timeline.Add(startTime, new TriggerStartLeaderEffect
                    {
                        Trigger = trigger,
                        EffectBlinkList = targets
                    });
                    break;
                case TargetBlinkType.White:
                    timeline.Add(startTime, new TriggerStartLeaderEffect
                    {
                        Trigger = trigger,
                        WhiteBlinkList = targets
                    });
                    break;
                case TargetBlinkType.Hit:
                    timeline.Add(startTime, new TriggerStartLeaderEffect
                    {
                        Trigger = trigger,
                        HitBlinkList = targets
                    });
                    break;
                case TargetBlinkType.None:
                default:
                    break;
            }
        }

        /// <summary>
        /// Overload without a pivot; PlayPrefabAt passes a pivot prefab into the same message type.
        /// </summary>
        public static void PlayPrefab(TimelineList<PresentationMessageBase> timeline, float startTime,
            CombatTargetData target, TriggerPrefab prefab, System.Action<GameObject> initAction = null)
        {
            timeline.Add(startTime, new PlayPrefabCombatMessage(target, prefab, null, initAction));
        }

        public static void PlayPrefabAt(TimelineList<PresentationMessageBase> timeline, float startTime,
            CombatTargetData target, TriggerPrefab prefab, TriggerPrefab pivot, System.Action<GameObject> initAction = null)
        {
            timeline.Add(startTime, new PlayPrefabCombatMessage(target, prefab, pivot, initAction));
        }

        /// <summary>
        /// The slot overloads build a PlayPrefabTriggerMessage, while the Character overload below
        /// builds the character prefab message instead.
        /// </summary>
        public static void PlayPrefab(TimelineList<PresentationMessageBase> timeline, float startTime, Slot target, TriggerPrefab prefab, System.Action<GameObject> initAction = null)
        {
            timeline.Add(startTime, new PlayPrefabTriggerMessage(target, prefab, null, initAction));
        }

        public static void PlayPrefab(TimelineList<PresentationMessageBase> timeline, float startTime, Character character, TriggerPrefab prefab, System.Action<GameObject> initAction = null)
        {
            timeline.Add(startTime, new PlayPrefabCharacterTriggerMessage(character, prefab, null, initAction));
        }

        public static void PlayPrefabAt(TimelineList<PresentationMessageBase> timeline, float startTime, Slot target, TriggerPrefab prefab, TriggerPrefab pivot, System.Action<GameObject> initAction = null)
        {
            timeline.Add(startTime, new PlayPrefabTriggerMessage(target, prefab, pivot, initAction));
        }

        /// <summary>
        /// Schedules one prefab message per slot, all at the same start time; an empty list adds
        /// nothing.
        /// </summary>
        public static void PlayPrefab(TimelineList<PresentationMessageBase> timeline, float startTime, List<Slot> targets, TriggerPrefab prefab, System.Action<Slot, GameObject> initAction = null)
        {
            // Stays null when initAction is null, so each per-slot message then gets no callback.
            System.Action<GameObject> initActionTemp = null;

            foreach (var item in targets)
            {
                if (initAction != null)
                {
                    // tmp captures the current slot, so each wrapper passes its own slot to
                    // initAction. The wrapper adapts the two-argument callback to the one-argument
                    // form the single-slot overload takes.
                    var tmp = item;

                    initActionTemp = (obj) =>
                    {
                        initAction(tmp, obj);
                    };
                }

                PlayPrefab(timeline, startTime, item, prefab, initActionTemp);
            }
        }

        /// <summary>
        /// Same per-slot expansion as the list PlayPrefab, with the shared pivot passed to every
        /// message.
        /// </summary>
        public static void PlayPrefabAt(TimelineList<PresentationMessageBase> timeline, float startTime, List<Slot> targets, TriggerPrefab prefab, TriggerPrefab pivot, System.Action<Slot, GameObject> initAction = null)
        {
            System.Action<GameObject> initActionTemp = null;

            foreach (var item in targets)
            {
                if (initAction != null)
                {
                    var tmp = item;

                    initActionTemp = (obj) =>
                    {
                        initAction(tmp, obj);
                    };
                }

                PlayPrefabAt(timeline, startTime, item, prefab, pivot, initActionTemp);
            }
        }

        public static void PlayShake(TimelineList<PresentationMessageBase> timeline, float startTime, List<Slot> targets, float shakeDuration, float strength, float vibrato = 60)
        {
            foreach (var item in targets)
            {
                // vibrato is taken as a float but truncated to int for the message; for example,
                // 60.9 becomes 60.
                timeline.Add(startTime, new ShakeCharacterTriggerMessage(item, shakeDuration, strength, (int)vibrato));
            }
        }

        public static void PlayShake(TimelineList<PresentationMessageBase> timeline, float startTime, Slot target, float shakeDuration, float strength, float vibrato = 60)
        {
            timeline.Add(startTime, new ShakeCharacterTriggerMessage(target, shakeDuration, strength, (int)vibrato));
        }

        public static void PlayDamaged(TimelineList<PresentationMessageBase> timeline, float startTime, Slot target, CharacterHitData hitData, TriggerPrefab prefab = null)
        {
            timeline.Add(startTime, new PlayDamagedTriggerMessage(hitData, target, prefab));
        }

        /// <summary>
        /// Each target gets its own damaged message with the same hit data and prefab at the same
        /// time; the leader list overload below follows the same pattern.
        /// </summary>
        public static void PlayDamaged(TimelineList<PresentationMessageBase> timeline, float startTime, List<Slot> targets, CharacterHitData hitData, TriggerPrefab prefab = null)
        {
            foreach (var item in targets)
            {
                PlayDamaged(timeline, startTime, item, hitData, prefab);
            }
        }

        public static void PlayDamagedLeader(TimelineList<PresentationMessageBase> timeline, float startTime, Leader target, TriggerPrefab prefab = null)
        {
            timeline.Add(startTime, new PlayDamagedLeaderTriggerMessage(target, prefab));
        }

        public static void PlayDamagedLeader(TimelineList<PresentationMessageBase> timeline, float startTime, List<Leader> targets, TriggerPrefab prefab = null)
        {
            foreach (var item in targets)
            {
                PlayDamagedLeader(timeline, startTime, item, prefab);
            }
        }

        public static void PlayTimelineWaitForSecond(TimelineList<PresentationMessageBase> timeline, float startTime, List<Slot> targets, TriggerPrefab timelinePrefab, float expireTime)
        {
            // Only prefabs whose EffectType is Timeline are scheduled. Any other type logs a
            // warning and adds nothing, leaving the targets without the timed effect. expireTime
            // is passed to the message unchanged.
            if(timelinePrefab.EffectType == EffectType.Timeline)
            {
                timeline.Add(startTime, new PlayTimelineWaitForSecondTriggerMessage
                {
                    Targets = targets,
                    ExpireTime = expireTime,
                    TimelinePrefab = timelinePrefab
                });
            }
            else
            {
                Debug.LogWarning(timelinePrefab.Prefab + " 타임라인으로 설정된 프리팹이 아닙니다.");
            }
        }

        /// <summary>
        /// Camera shake takes no target; only the timing and shake settings go into the message.
        /// </summary>
        public static void PlayCameraShake(TimelineList<PresentationMessageBase> timeline, float startTime, float duration = 0.3f, float strength = 0.3f, int vibrato = 60)
        {
            timeline.Add(startTime, new PlayCameraShakeTriggerMessage(duration, strength, vibrato));
        }

        public static void PlayPrefabUI(TimelineList<PresentationMessageBase> timeline, float startTime, TriggerPrefab prefab, EffectUIPosition position, PlayerNo? targetPlayerNo = null, Action<GameObject> initAction = null)
        {
            // targetPlayerNo stays null unless given and is forwarded with the UI position and
            // prefab.
            timeline.Add(startTime, new PlayPrefabUITriggerMessage(position, prefab, targetPlayerNo, initAction));
        }

        /// <summary>
        /// 일정 시간 후에 발동합니다.
        /// </summary>
        public static void FireResourceToBoard(TimelineList<PresentationMessageBase> timeline, float startTime,
            SetPlayerResourceCount setResource, Slot from, TriggerPrefab fromPivot = null)
        {
            // Unpacks the resource execution into the result count, change amount, mute flag and
            // player number, while from and fromPivot give the starting point; setResource must be
            // non-null.
            timeline.Add(startTime, new FireResourceToBoardTriggerMessage(
                setResource.ResultResourceCount, setResource.ChangeResourceCount, setResource.IsMuteGetResourceVoice, from, setResource.PlayerNo, fromPivot));
        }

        /// <summary>
        /// 정해진 타이밍에 액션을 수행합니다
        /// </summary>
        public static void PlayAction(TimelineList<PresentationMessageBase> timeline, float startTime, Action action)
        {
            // The action is not invoked here; it is handed to the message scheduled at startTime.
            timeline.Add(startTime, new PlayActionTriggerMessage(action));
        }

        /// <summary>
        /// 정해진 타이밍에 액션을 수행합니다
        /// </summary>
        /// <param name="target">대상</param>
        /// <param name="action">대상을 인자로 진행될 액션</param>
        public static void PlayAction(TimelineList<PresentationMessageBase> timeline, float startTime, Slot target, Action<Slot> action)
        {
            timeline.Add(startTime, new PlayActionSlotTriggerMessage(target, action));
        }

        /// <summary>
        /// 정해진 타이밍에 액션을 수행합니다
        /// </summary>
        /// <param name="targets">대상들</param>
        /// <param name="action">대상을 인자로 진행될 액션</param>
        public static void PlayAction(TimelineList<PresentationMessageBase> timeline, float startTime, List<Slot> targets, Action<Slot> action)
        {
            foreach (var item in targets)
            {
                // Every slot shares the same action delegate, each wrapped in its own message at
                // startTime.
                timeline.Add(startTime, new PlayActionSlotTriggerMessage(item, action));
            }
        }

        /// <summary>
        /// 커스텀 메시지 생성후 타이밍에 추가
        /// </summary>
        /// <param name="initAction">커스텀 설정과 추가 설정을 위해 하나 더 필요하다</param>
        public static void CreateCustomMessage<T>(TimelineList<PresentationMessageBase> timeline, float startTime, CombatPresentationData data, CombatTargetData attacker, CombatTargetData defender, Action<T> initAction = null) where T : CombatMessageBase, new()
        {
            // Creates T with the data and both combat targets set, lets initAction adjust it, and
            // only then adds it, so initAction sees the message before it is on the timeline.
            var message = new T
            {
                Data = data,
                Attacker = attacker,
                Defender = defender
            };
            if (initAction != null)
            {
                initAction(message);
            }

            timeline.Add(startTime, message);
        }

        /// <summary>
        /// 커스텀 메시지 생성후 타이밍에 추가
        /// </summary>
        /// <param name="initAction">커스텀 설정과 추가 설정을 위해 하나 더 필요하다</param>
        public static void CreateCustomMessage<T>(TimelineList<PresentationMessageBase> timeline, float startTime, TriggerPresentationData trigger, Slot from, List<Slot> targets, Action<T> initAction = null) where T : TriggerPresentationMessageBase, new()
        {
            // Same pattern for trigger messages: trigger, source slot and targets are set before
            // initAction runs.
            var message = new T
            {
                Trigger = trigger,
                From = from,
                Targets = targets
            };
            if (initAction != null)
            {
                initAction(message);
            }

            timeline.Add(startTime, message);
        }

        /// <summary>
        /// 대상 없이 커스텀 메시지 생성후 타이밍에 추가
        /// </summary>
        public static void CreateCustomMessage<T>(TimelineList<PresentationMessageBase> timeline, float startTime, TriggerPresentationData trigger, Slot from, Action<T> initAction = null) where T : TriggerPresentationMessageBase, new()
        {
            // Passes a fresh empty list rather than null, so Targets is never null on messages
            // built through this overload.
            CreateCustomMessage(timeline, startTime, trigger, from, new List<Slot>(), initAction);
        }
        /// <summary>
        /// 캐릭터가 캐릭터를 공격할 때 사용합니다
        /// </summary>
        public static void FireCombatProjectile(TimelineList<PresentationMessageBase> timeline, float startTime,
            CombatTargetData attacker, CombatTargetData defender, ProjectileData projData,
            TriggerPrefab startPivot = null, TriggerPrefab endPivot = null,
            Action<Vector3, Vector3> onComplete = null)
        {
            // All arguments, including the optional pivots and completion callback, go straight
            // into one projectile message.
            timeline.Add(startTime, new FireCombatProjectileMessage(attacker, defender, projData, startPivot, endPivot, onComplete));
        }

        public static void PlaySideCutIn(TimelineList<PresentationMessageBase> timeline, float startTime, string cardName, bool isRightSide, bool isMyAttck)
        {
            // isMyAttck is stored as IsMyLeaders on the cut-in message.
            timeline.Add(startTime, new AllOutAttackSideCutInMessage
            {
                CardName = cardName,
                IsRightSide = isRightSide,
                IsMyLeaders = isMyAttck
            });
        }

        /// <summary>
        /// 트리거 공격 시 투사체를 발사합니다
        /// </summary>
        public static void FireTriggerProjectile(TimelineList<PresentationMessageBase> timeline, float startTime,
            Slot from, Slot target, ProjectileData projData,
            TriggerPrefab firePivot = null, TriggerPrefab endPivot = null,
            Action<Vector3, Vector3> onComplete = null)
        {
            // Slot-to-slot counterpart of FireCombatProjectile, taking its arguments in the same
            // order.
            timeline.Add(startTime, new FireTriggerProjectileMessage(from, target, projData, firePivot, endPivot, onComplete));
        }

        /// <summary>
        /// Resolved through Melvezo.GameSystem.FindModule the first time it is read and cached in
        /// module afterwards.
        /// </summary>
        public static TriggerShotModule Module => module ?? (module = Melvezo.GameSystem.FindModule<TriggerShotModule>());

        public static bool HasModule
        {
            get
            {
                // Reading this runs the Module lookup when nothing is cached yet.
                return Module != null;
            }
        }
    }
}
