/*
 * Shows the leader focus cut for a battle-line attack, with the leader's effects, an optional
 * voiced speech bubble, and teardown when the timeline finishes. The constructor reads the
 * leader's data and presentation data, builds an AllOutAttackLeaderFocusCut scaled by the leader's
 * custom scale, and hides it. PlayAndDestroySelf spawns the leader's effects, shows the cut and
 * plays its timeline. The timeline's "ShowSpeechBubble" action pauses it for speechDuration while
 * the bubble and voice play, then resumes it. On timeline completion the cut is rolled back, and
 * each spawned effect and the cut itself are destroyed.
 */
using System;
using Sirenix.OdinInspector;
using System.Collections.Generic;
using ClientMV.CommonTools;
using ClientMV.Data;
using ClientMV.Presentation;
using EvtaRel.Duel;
using DG.Tweening;
using IxmeZa;
using Melvezo;
using UnityEngine;
using UnityEngine.UI;

namespace ClientMV.DuelScene
{
    public class AllOutAttackLeaderFocusSequence
    {
        public AllOutAttackLeaderFocusSequence(Transform spawnLayer,
            bool isMyLeaders,
            AllOutAttackLeaderFocusParameter parameter)            
        {
            this.spawnLayer = spawnLayer;
            this.isMyLeaders = isMyLeaders;

            // The parameter's values are copied into fields. speechDuration later sets the bubble
            // tween length, the timeline pause and the start of the effect fade.
            leaderName =  parameter.LeaderName;
            durationPerLetter = parameter.DurationPerLetter;
            leaderSpeech = parameter.LeaderSpeech;
            speechDuration = parameter.SpeechDuration;            

            Initialize();

            leaderFocusCut.Hide();
        }

        public void PlayAndDestroySelf()
        {
            SpawnLeaderEffectsAndStoreInEffectGameObjectList();
            leaderFocusCut.Show();
            PlayTimeline();
        }

        void Initialize()
        {
            LoadData();
            leaderFocusCut = new AllOutAttackLeaderFocusCut(spawnLayer, 
                leaderName, 
                isMyLeaders, 
                CustomScale());
        }

        void LoadData()
        {
            leaderData = DB.LeaderDataRepository.Find(leaderName);      
            CardPresentationData cardPresentationData = DB.CardDataRepository
                .GetCardPresentationData(leaderName);
            leaderPresentationData = cardPresentationData.LeaderPresentationData;     
        }

        float CustomScale()
        {
            // Without presentation data the cut uses a scale of 1; otherwise
            // "BattleLineLeaderScale" is read with 1f as the default argument.
            if(leaderPresentationData == null) {
                return 1f;
            }
            return leaderPresentationData.TryGetEffectTiming
                ("BattleLineLeaderScale", 1f);
        }

        void PlayTimeline()
        {
            // The action is placed in the pool before PlayTimeline, so it is present when the
            // timeline runs. The lambda ignores the duration it receives; the speech length comes
            // from speechDuration instead.
            leaderFocusCut.AllOutStartPresentationTimeline.ActionPool[
                    "ShowSpeechBubble"] = (Action<float>)((float duration) =>
            {
                PlayLeaderSpeech(); });

            leaderFocusCut.PlayTimeline();
            // The completion callback rolls the cut back and destroys everything this sequence
            // spawned.
            leaderFocusCut.AllOutStartPresentationTimeline.AddOnComplete(() => ClearAfterPresentation());  
        }

        void PlayLeaderSpeech()
        {
            // The sequence runs StartSpeech, waits speechDuration, then runs EndSpeech, so the
            // timeline stays paused for exactly that interval. For example, with speechDuration 2
            // the timeline resumes 2 seconds after the bubble appears. Without speech nothing is
            // queued and the timeline keeps running.
            if(leaderSpeech.HasSpeech()) {
                DOTweenEx.AppendCallbackFix(
                    DOTweenEx.AppendIntervalFix(
                        DOTweenEx.AppendCallbackFix(DOTween.Sequence(), () => { StartSpeech(); }),
                        speechDuration),
                    () => EndSpeech());
            }
        }

        void StartSpeech()
        {
            leaderFocusCut.PlayPopupTween(speechDuration);
            // The pause here is undone by ResumeTimeline in EndSpeech. Without that resume the
            // timeline would stay paused, and the completion callback that does the cleanup would
            // not run.
            leaderFocusCut.PauseTimeline();
            PlayVoice();
            PopupSpeechBubble();
        }

        void EndSpeech()
        {
            // The bubble is opened by a dispatched message and is not held by this class, so it is
            // closed the same way.
            new AllOutAttackCloseSpeechBubbleMessage().Dispatch();
            leaderFocusCut.ResumeTimeline();
        }

        void PlayVoice()
        {
            // A SoundIndex of -1 or lower skips the voice, while the bubble is still shown.
            if(leaderSpeech.SoundIndex > -1) {
                VoiceHelper.PlayVoice(leaderName, 
                    leaderSpeech.VoiceType,
                    leaderSpeech.SoundIndex);
            }
        }

        void PopupSpeechBubble()
        {
            // One leader gets a bubble at a fixed position; every other leader gets a bubble
            // placed automatically relative to the face position.
            switch(leaderName) {
                case "SpiderManPeterParker" :
                    PopupSpeechBubbleOn(new Vector3(50f, 260f, 0f));
                    break;
                default : 
                    PopupAutoPositioningSpeechBubble();
                    break;
            }
        }

        /// <summary>
        /// The Vector3 passed in from PopupSpeechBubble converts implicitly to this Vector2,
        /// dropping z.
        /// </summary>
        void PopupSpeechBubbleOn(Vector2 speechBubblePosition)
        {
            var facePositionOfRectTransform = new FacePositionOfRectTransform(
                leaderFocusCut.LeaderImageComponent.rectTransform, leaderName);

            // Here the bubble position is fixed and only the tail end follows the face, in world
            // space. The auto-positioning variant instead passes the face position in scaled
            // screen space plus an offset.
            var showSpeechBubbleMessage = new AllOutAttackShowSpeechBubbleMessage()
            {
                SpeechBubblePosition = speechBubblePosition,
                SpeechBubbleScale = SpeechBubbleScale(),
                TailEndPointInWorldSpace = facePositionOfRectTransform.FacePositionInWorldSpace,
                Description = new AllOutAttackShowSpeechBubbleDescription()
                {                    
                    SpeakerName = leaderName, 
                    UseAutomaticSpeechBubbleType = true,
                    SpeechContents = leaderSpeech.SpeechContents,
                    DurationPerLetter = durationPerLetter
                },
                ExtraAction = ScalingSpeechBubbleAction()
            };

            showSpeechBubbleMessage.Dispatch();
        }

        void PopupAutoPositioningSpeechBubble()
        {                       
            var facePositionOfRectTransform = new FacePositionOfRectTransform(
                leaderFocusCut.LeaderImageComponent.rectTransform, leaderName);    

            var showSpeechBubbleMessage = new AllOutAttackShowScreenSpaceAutoPositioningSpeechBubbleMessage()
            {
                SpeakerPositionInScreenSpace = facePositionOfRectTransform.FacePositionInScaledScreenSpace,
                SpeechBubbleScale = SpeechBubbleScale(),
                SpeechBubbleOffset = SpeechBubbleOffset(),
                Description = new AllOutAttackShowSpeechBubbleDescription()
                {                    
                    SpeakerName = leaderName, 
                    UseAutomaticSpeechBubbleType = true,
                    SpeechContents = leaderSpeech.SpeechContents,
                    DurationPerLetter = durationPerLetter
                },
                ExtraAction = ScalingSpeechBubbleAction()
            };

            showSpeechBubbleMessage.Dispatch();
        }

        Action<RectTransform> ScalingSpeechBubbleAction()
        {            
            // Over speechDuration the bubble grows to 1.1 times its base scale and drifts 10 units
            // outward along its own local position. For example, base scale 1.5 ends at 1.65, and
            // a bubble at (30, 40) moves toward (36, 48). A bubble at the local origin has a zero
            // direction and does not move.
            return (rectTr) => 
            {
                float scaleFactor = 1.1f;
                float distanceToMove = 10f;
                var directionVector = rectTr.localPosition.normalized; 

                rectTr.DOLocalMove(rectTr.localPosition + directionVector * distanceToMove, 
                    speechDuration).SetEase(Ease.OutQuad);
                rectTr.DOScale(SpeechBubbleScale() * scaleFactor, speechDuration)
                    .SetEase(Ease.OutQuad);;
            };
        }

        void ClearAfterPresentation()
        {
            leaderFocusCut.Rollback();
            DestroySelf();
        }

        Vector2 SpeechBubbleScale()
        {
            // 1.5 is the fallback passed to GetFloat, and the same factor is used on both axes.
            var factor = sequenceDataGetter.GetExtraKey(
                AllOutAttackExtraKeyType.LeaderFocusSpeechBubbleScale, isMyLeaders)
                .GetFloat(1.5f);     
            return new Vector2(factor, factor);  
        }     

        Vector2 SpeechBubbleOffset()
        {
            // Each offset component receives 100 as its fallback.
            var offsetX = sequenceDataGetter.GetExtraKey(
                AllOutAttackExtraKeyType.LeaderFocusSpeechBubbleOffsetX, isMyLeaders)
                .GetFloat(100f);     

            var offsetY = sequenceDataGetter.GetExtraKey(
                AllOutAttackExtraKeyType.LeaderFocusSpeechBubbleOffsetY, isMyLeaders)
                .GetFloat(100f);  

            return new Vector2(offsetX, offsetY);  
        }     

        void DestroySelf()
        {
            // effectGameObjects is null until PlayAndDestroySelf has run, hence this check.
            if(effectGameObjects != null) {
                foreach(var effectGameObject in effectGameObjects) {
                    // Effects carrying a PlayableDirectorHelper are torn down through
                    // DirectorTool, and all others through EffectTool.
                    var playableDirector = effectGameObject
                        .GetComponent<PlayableDirectorHelper>();
                    if(playableDirector) {  
                        DirectorTool.Destroy(playableDirector.gameObject);
                    }
                    else { EffectTool.Destroy(effectGameObject); }
                }
            }
            
            leaderFocusCut.DestroySelf();
        }

        void SpawnLeaderEffectsAndStoreInEffectGameObjectList()
        {
            // A fresh list is made even when no effects spawn, so after playing DestroySelf sees
            // an empty list rather than null.
            effectGameObjects = new List<GameObject>();

            // From here on leaderPresentationData is read without a null check, so a leader whose
            // skill is usable needs presentation data.
            if(leaderData == null || !leaderData.LeaderSkillUsable) { return; }

            SpawnEffectPrefabs();
            ResetMaterialsForBattlelineFade();
        }

        List<TriggerPrefab> EffectTriggerPrefabs()
        {
            var triggerPrefabs = new List<TriggerPrefab>();
             
            // Missing keys are skipped, so the result is compacted: if only LeaderGetEffect0 and
            // LeaderGetEffect2 exist, the list holds two prefabs at positions 0 and 1.
            for(int i=0; i<3; ++i) {
                var key = "LeaderGetEffect" + i;
                if(leaderPresentationData.EffectPrefab.ContainsKey(key)) {               
                    triggerPrefabs.Add(leaderPresentationData.EffectPrefab[key]);     
                }   
            }
                            
            return triggerPrefabs;
        }

        void SpawnEffectPrefabs()
        {
            var triggerPrefabs = EffectTriggerPrefabs();
            for(int i=0; i<triggerPrefabs.Count; ++i) {
                // The timing key uses the position in the compacted list, not the original key
                // number. In the example above, the second prefab reads "BattleLineEffect1", and
                // 0f is the default argument for a missing timing.
                float delayBeforeSpawn = leaderPresentationData.TryGetEffectTiming(
                    "BattleLineEffect" + i, 0f);
                SpawnAndAddToEffectGameObjectList(
                    triggerPrefabs[i], delayBeforeSpawn);
            }
        }

        void SpawnAndAddToEffectGameObjectList(TriggerPrefab data, float delayBeforeSpawn)
        {
            GameObject effect = null; 

            // Only these two types assign effect, and the calls below expect a non-null object.
            switch (data.EffectType) {
                case EffectType.ParticleSystem :  
                    effect = EffectTool.PlayOnceDelayed(data.Prefab, delayBeforeSpawn, 
                        EffectSpawnTarget(data));
                    LinkCharacterSprite(effect);
                    break;
                
                case EffectType.Timeline :
                    var director = DirectorTool.PlayOnceDelayed(data.Prefab,
                        EffectSpawnTarget(data), delayBeforeSpawn); 
                    effect = director.gameObject;
                    LinkCharacterSprite(effect);
                    break;
            }   
            // Each effect is set to _MainTex_OP 1 on spawn, so the later fade always runs from
            // full opacity.
            RestoreMaterialOpacity(effect);
            effectGameObjects.Add(effect);
        }

        Transform EffectSpawnTarget(TriggerPrefab data)
        {
            switch(data.EffectLocation) {
                case EffectPosition.BattlelineLeaderImage : 
                    return leaderFocusCut.LeaderImagePivot;

                case EffectPosition.BattlelineLeaderAnchor : 
                    return leaderFocusCut.LeaderAnchorPivot;

                case EffectPosition.BattlelineLeaderRearEffect : 
                    return leaderFocusCut.RearEffectLayer;
            }

            // Any other location falls back to the cut's own transform.
            return leaderFocusCut.Transform; 
        }

        void LinkCharacterSprite(GameObject go)
        {
            // Effects without this component keep their own textures.
            var mainTextureTargetContainer = go.GetComponent<MainTextureTargetContainer>();
            if(mainTextureTargetContainer == null) { return; }

            mainTextureTargetContainer.Apply(leaderName, "billboard");
        }

        void ResetMaterialsForBattlelineFade()
        {
            if(leaderPresentationData.EffectTiming.ContainsKey("BattleLineFade")) {
                // The fade delay is counted from the moment the effects are spawned: the speech
                // time plus the configured offset. For example, speechDuration 2 and
                // BattleLineFade 1.5 start the fade 3.5 seconds in. It then runs from 1 to 0 over
                // 0.8 seconds unless BattleLineFadeDuration gives another length.
                float fadeStartOffset = speechDuration + leaderPresentationData
                    .TryGetEffectTiming("BattleLineFade", 0f);
                float fadeDuration = leaderPresentationData.TryGetEffectTiming
                    ("BattleLineFadeDuration", 0.8f);

                DOVirtualEx.DelayedCallFix(fadeStartOffset, () => 
                {
                    // effectGameObjects is read when the delayed call fires, not when it is
                    // scheduled.
                    foreach(var go in effectGameObjects) { 
                        var particleSystems = go.transform.GetComponentsInChildren<ParticleSystem>();
                        foreach(var particleSys in particleSystems) { 
                            if(particleSys.transform.GetComponent<UiParticles.UiParticles>() != null) {
                                var modifier = particleSys.transform.GetOrAddComponent<SetPropertyGraphic>();
                                // UI particles fade through a SetPropertyGraphic component that is
                                // added when missing. Once the tween ends the value snaps back to
                                // 1, so each effect finishes at full opacity.
                                DOTweenEx.ToFloat(1f, 0f,
                                    fadeDuration, f => modifier.SetFloat("_MainTex_OP", f))
                                    .OnComplete(() => modifier.SetFloat("_MainTex_OP", 1f));
                                continue;
                            }

                            var renderer = particleSys.GetComponent<ParticleSystemRenderer>();
                            // Other particle systems fade through a MaterialPropertyBlock on their
                            // renderer, which changes that renderer without editing the shared
                            // material. SetPropertyBlock replaces any block already on the
                            // renderer.
                            MaterialPropertyBlock materialBlock = new MaterialPropertyBlock();
                            if(renderer != null) { 
                                DOTweenEx.ToFloat(1f, 0f,
                                    fadeDuration, f => {
                                        materialBlock.SetFloat("_MainTex_OP", f);
                                        renderer.SetPropertyBlock(materialBlock);
                                    }).OnComplete(() => {
                                        materialBlock.SetFloat("_MainTex_OP", 1f);
                                        renderer.SetPropertyBlock(materialBlock);
                                    });
                            }
                        }
                    }
                }, false);
            }
        }

        void RestoreMaterialOpacity(GameObject go)
        {
            var particleSystems = 
                go.transform.GetComponentsInChildren<ParticleSystem>();
            foreach(var particleSys in particleSystems) { 
                if(particleSys.transform.GetComponent<UiParticles.UiParticles>() != null) {
                    var modifier = particleSys.transform.GetOrAddComponent<SetPropertyGraphic>();
                    modifier.SetFloat("_MainTex_OP", 1f);
                    continue;
                }

                var renderer = particleSys.GetComponent<ParticleSystemRenderer>();
                MaterialPropertyBlock materialBlock = new MaterialPropertyBlock();
                if(renderer != null) { 
                    materialBlock.SetFloat("_MainTex_OP", 1f);
                    renderer.SetPropertyBlock(materialBlock); 
                }
            }
        }

        Transform spawnLayer;
        string leaderName;
        bool isMyLeaders;
        AllOutAttackCharacterVoiceSpeech leaderSpeech;
        float speechDuration;
        float durationPerLetter;
        /// <summary>
        /// Null until PlayAndDestroySelf runs; holds every spawned effect, both for the fade and
        /// for destruction.
        /// </summary>
        List<GameObject> effectGameObjects;
        LeaderData leaderData;
        LeaderPresentationData leaderPresentationData;      
        AllOutAttackLeaderFocusCut leaderFocusCut;
        AllOutAttackSequenceDataGetter sequenceDataGetter = new AllOutAttackSequenceDataGetter();
    }
}
