/*
 * Shows sound-word effects during the all-out attack. The static PlayOnomatopoeic overloads only
 * fill an AllOutAttackPlayOnomatopoeicMessage and dispatch it. The handler then checks the
 * UseOnomatopoeicEffect option, fetches the type's data from the DB, and spawns either a plain
 * effect prefab or a timeline under the message's Parent. Both routes copy position, scale and
 * rotation from the message, then start playback through a delayed sequence that can also pause
 * and resume it.
 */
using ClientMV.CommonTools;
using Melvezo;
using DG.Tweening;
using IxmeZa;
using UnityEngine;
using UnityEngine.Video;
using ClientMV.Presentation;
using ClientMV.Data;
using static ClientMV.Data.DB;
using UnityEngine.UI;

namespace ClientMV.DuelScene
{
    internal class AllOutAttackPlayOnomatopoeicMessage : MessageBase
    {
        public AllOutAttackOnomatopoeicType OnomatopoeicType;
        public Transform Parent;
        public float StartDelay;
        /// <summary>
        /// The default -1 keeps the prefab's own sorting. The effect route applies zero or more,
        /// while the timeline route applies only values above zero. The first static helper passes
        /// 1000 unless told otherwise.
        /// </summary>
        public int SortingOrder = -1;

        /// <summary>
        /// When true, playback started after StartDelay is paused after PrePauseDuration and
        /// resumed after a further PauseDuration.
        /// </summary>
        public bool UsePauseAndPlay;
        public float TimeScale = 1f;
        public float PrePauseDuration;
        public float PauseDuration;

        public Vector3 LocalPosition = Vector3.zero;
        public Vector2 Scale = Vector2.one;
        public Quaternion Rotation = Quaternion.identity;

        public AllOutAttackOnomatopoeicData GetData()
        {
           // Looked up anew on each call; the handler and the chosen Play method each call it
           // once.
           return DB.AllOutAttackSequenceDataRepository.GetData(OnomatopoeicType);
        }
    }

    internal class AllOutAttackOnomatopoeicPlayer : AllOutAttackSubModule
    {
        public AllOutAttackOnomatopoeicPlayer() : base()
        {
        }

        // 특정 의성어 재생
        public static void PlayOnomatopoeic(Transform target, AllOutAttackOnomatopoeicType type, int sortingOrder = 1000, float startDelay = 0, Vector3 position = default(Vector3))
        {
            var message = new AllOutAttackPlayOnomatopoeicMessage();
            message.Parent = target;
            message.OnomatopoeicType = type;
            message.SortingOrder = sortingOrder;
            message.StartDelay = startDelay;
            message.LocalPosition = position;
            message.Dispatch(null);
        }

        public static void PlayOnomatopoeic(Transform target, AllOutAttackOnomatopoeicType type, int sortingOrder, float startDelay, Vector3 position, Vector3 scale)
        {
            var message = new AllOutAttackPlayOnomatopoeicMessage();
            message.Parent = target;
            message.OnomatopoeicType = type;
            message.SortingOrder = sortingOrder;
            message.StartDelay = startDelay;
            message.LocalPosition = position;
            message.Scale = scale;
            message.Dispatch(null);
        }

        // labelDepth 는 정렬 순서(sortingOrder), delay 는 시작 지연. scale 을 주지 않으면 원래 크기
        public static void PlayOnomatopoeic(Transform target, AllOutAttackOnomatopoeicType type, int labelDepth, float delay = 0, Vector3 position = default(Vector3), Vector3? scale = null)
        {
            // A null scale becomes Vector3.one, so the prefab keeps its original size; the call
            // then goes to the overload that takes an explicit scale.
            PlayOnomatopoeic(target, type, labelDepth, delay, position, scale ?? Vector3.one);
        }

        /// <summary>
        /// 의성어 생성
        /// </summary>
        /// <param name="msg"></param>
        [Handler]
        void OnMessage(AllOutAttackPlayOnomatopoeicMessage msg)
        {
            // With the option off, the message is dropped before any data lookup or spawning.
            if (!optionModule.GetOption(BattlelineAttackType.UseOnomatopoeicEffect))
            {
                return;
            }

            var data = msg.GetData();

            // A message without a parent is ignored, and so is any prefab type other than Timeline
            // or Effect.
            if (msg.Parent != null)
            {
                switch (data.EffectPrefabType)
                {
                    case AllOutAttackOnomatopoeicPrefabType.Timeline:
                        PlayTimelineType(msg);
                        break;
                    case AllOutAttackOnomatopoeicPrefabType.Effect:
                        PlayEffectType(msg);
                        break;
                }
            
            }
        }

        // 이펙트 타입 사운드 이펙트 생성
        void PlayEffectType(AllOutAttackPlayOnomatopoeicMessage msg)
        {
            // 의성어 생성
            var effect = new AllOutAttackEffectPrefabInstance(msg.GetData().PrefabPath, msg.Parent, false);

            if (effect == null)
            {
                return;
            }

            if (msg.SortingOrder >= 0)
            {
                effect.SortingOrder = msg.SortingOrder;
            }

            effect.Transform.localPosition = msg.LocalPosition;
            effect.Transform.localScale = msg.Scale;
            effect.Transform.localRotation = msg.Rotation;

            // The effect is shown only once StartDelay has passed. The callbacks appended below
            // follow in order, so StartDelay 0.2, PrePauseDuration 0.3 and PauseDuration 0.5 show
            // it at 0.2 s, pause it at 0.5 s and resume it at 1.0 s.
            var sequence = DOVirtualEx.DelayedCallFix(msg.StartDelay, ()=>
            {
                effect.Show();
            }, false);

            if (msg.UsePauseAndPlay)
            {
                sequence.AppendDelayedCallback(msg.PrePauseDuration, () =>
                {
                    effect.Pause();
                });
                sequence.AppendDelayedCallback(msg.PauseDuration, () =>
                {
                    effect.Resume();
                });
            }
            // Playback starts here, after the optional pause and resume steps have been appended.
            sequence.Play();

        }

        // 타임라인 타입 사운드 이펙트 생성
        void PlayTimelineType(AllOutAttackPlayOnomatopoeicMessage msg)
        {
            var effect = DirectorTool.PlayOnce(msg.GetData().PrefabPath, msg.Parent);
            if (effect == null)
            {
                return;
            }

            // Paused right after PlayOnce so the timeline holds still until the delayed Play
            // below.
            effect.Pause();

            if (msg.SortingOrder > 0)
            {
                // A canvas with overrideSorting lets this sortingOrder apply regardless of the
                // order of the parent canvas.
                var canvas = effect.GetOrAddComponent<Canvas>();
                if (canvas != null)
                {
                    canvas.overrideSorting = true;
                    canvas.sortingOrder = msg.SortingOrder;
                }
            }

            effect.transform.localPosition = msg.LocalPosition;
            effect.transform.localScale = msg.Scale;
            effect.transform.localRotation = msg.Rotation; 
                
            var sequence = DOVirtualEx.DelayedCallFix(msg.StartDelay, () =>
            {
                effect.Play();
            }, false);

            if (msg.UsePauseAndPlay)
            {
                sequence.AppendDelayedCallback(msg.PrePauseDuration, () =>
                {
                    effect.Pause();
                });
                sequence.AppendDelayedCallback(msg.PauseDuration, () =>
                {
                    effect.Resume();
                });
            }

        }


    }
}
