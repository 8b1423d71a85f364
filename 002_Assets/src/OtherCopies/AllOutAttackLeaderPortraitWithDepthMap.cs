/*
 * Shows a leader portrait on a canvas depth-map mesh and runs that leader's effects on front and
 * rear layers around it. SetLeaderPortrait is the entry point: it checks the serialized
 * references, loads the leader's presentation data, rebuilds the mesh, then swaps the effects
 * under the layers for the leader's own. effectGameObjects is the shared list that ClearEffects
 * and the battle-line fade act on. ResetMaterialsForBattlelineFade reads leaderPresentationData,
 * so it needs a SetLeaderPortrait call first.
 */
using UnityEngine;
using System.Collections.Generic;
using ClientMV;
using UnityEngine.Playables;
using static ClientMV.Data.DB;
using ClientMV.Data;
using ClientMV.CommonTools;
using DG.Tweening;
using IxmeZa;
using ClientMV.Duel;
using Sirenix.OdinInspector;
using UiParticles;
using ClientMV.Localization;

using ClientMV.Presentation;
using Melvezo;

[RequireComponent(typeof(RectTransform))]
public partial class AllOutAttackLeaderPortraitWithDepthMap : MonoBehaviour
{
    [Button( "리더 변경" )]
    public void SetLeaderPortrait( string leaderName, float depthBias = 250 )
    {
        // Returns before any change when a reference is missing, so leaderName keeps its old
        // value.
        if (!Validate()) return;

        this.leaderName = leaderName;

        // The data has to be loaded before SpawnEffectPrefabs, which reads its timings and prefab
        // table.
        LoadData();
        
        depthMapMesh.Generate(leaderName);
        depthMapMesh.DepthBias = depthBias;

        // The list is rebuilt from the layers' direct children, so effects left there by an
        // earlier call are destroyed by ClearEffects.
        CollectEffects();
        ClearEffects();
        SpawnEffectPrefabs();
    }

    private bool Validate()
    {
        var isValueNotNull = true;
        if (depthMapMesh == null)
        {
            Debug.LogError( "Serialized CanvasDepthMapMesh is null" );
            isValueNotNull = false;
        }

        if (frontEffectLayer == null)
        {
            Debug.LogError("Serialized frontEffectLayer is null");
            isValueNotNull = false;
        }

        if (rearEffectLayer == null)
        {
            Debug.LogError("Serialized rearEffectLayer is null");
            isValueNotNull = false;
        }

        return isValueNotNull;
    }

    private void CollectEffects()
    {
        effectGameObjects.Clear();
        
        for (int i = 0; i < frontEffectLayer.childCount; i++)
        {
            var child = frontEffectLayer.GetChild(i);
            if (IsEffect(child.gameObject))
            {
                effectGameObjects.Add(child.gameObject);
            }
        }

        for (int i = 0; i < rearEffectLayer.childCount; i++)
        {
            var child = rearEffectLayer.GetChild(i);
            if (IsEffect(child.gameObject))
            {
                effectGameObjects.Add(child.gameObject);
            }
        }
    }

    /// <summary>
    /// Only components on the child itself count; a ParticleSystem or PlayableDirector on a deeper
    /// child is not found.
    /// </summary>
    private bool IsEffect(GameObject go)
    {
        var p = go.GetComponent<ParticleSystem>();
        var t = go.GetComponent<PlayableDirector>();
        return p != null || t != null;
    }
    
    private void LoadData()
    {
        // An unknown name only logs a warning; loading still goes on with that name.
        if (!LeaderDataRepository.GetAllLeaderNames().Contains(leaderName))
        {
            Debug.LogWarning( leaderName + " is not leader" );
        }
        var data = CardDataRepository.GetCardPresentationData(leaderName);
        
        leaderPresentationData = data.LeaderPresentationData;        
    }
    
    public void ClearEffects()
    {
        // Timeline effects with a PlayableDirectorHelper go through DirectorTool; everything else
        // goes through EffectTool.
        if (effectGameObjects != null)
        {
            foreach (var go in effectGameObjects)
            {
                var playableDirectorHelper = go.GetComponent<PlayableDirectorHelper>();
                if (playableDirectorHelper != null)
                {
                    DirectorTool.Destroy(playableDirectorHelper.gameObject);
                }
                else
                {   
                    EffectTool.Destroy(go);
                }
            }
            effectGameObjects.Clear();
        }
    }

    private void SpawnEffectPrefabs()
    {
        var triggerPrefabs = GetEffectTriggerPrefabs();
        // Timings are looked up by position in the gathered list, not by the prefab key. If only
        // LeaderFocusDepthMapEffect1 exists, it lands at index 0 and waits BattleLineEffect0, or 0
        // seconds if that timing is absent.
        for (int i = 0; i < triggerPrefabs.Count; i++)
        {
            var delayBeforeSpawn = leaderPresentationData.TryGetEffectTiming( "BattleLineEffect" + i, 0 );
            SpawnLeaderEffect( triggerPrefabs[i], delayBeforeSpawn);
        }
    }
    
    private List<TriggerPrefab> GetEffectTriggerPrefabs()
    {
        List<TriggerPrefab> prefabs = new List<TriggerPrefab>();
        // Only the keys LeaderFocusDepthMapEffect0 to 2 are tried, so there are at most three
        // effects, and missing keys are skipped.
        for (int i = 0; i < 3; i++)
        {
            var key = "LeaderFocusDepthMapEffect" + i; 
            if (leaderPresentationData.EffectPrefab.ContainsKey(key))
            {
                prefabs.Add(leaderPresentationData.EffectPrefab[key]);
            }
        }

        return prefabs;
    }
    
    private void SpawnLeaderEffect(TriggerPrefab data, float delayBeforeSpawn)
    {
        GameObject go = null;
        // Other effect types spawn nothing; go stays null and nothing is tracked.
        switch (data.EffectType)
        {
            case EffectType.ParticleSystem:
                go = EffectTool.PlayOnceDelayed(data.Prefab, delayBeforeSpawn, EffectSpawnTarget(data), false, null, null, true);
                break;
            case EffectType.Timeline:
                go = DirectorTool.PlayOnceDelayed(data.Prefab, EffectSpawnTarget(data), delayBeforeSpawn).gameObject;
                break;
        }

        if (go != null)
        {
            effectGameObjects.Add(go);
        }
    }

    private Transform EffectSpawnTarget(TriggerPrefab data)
    {
        // An unlisted position falls back to the front layer, the same as BattlelineLeaderImage.
        switch (data.EffectLocation)
        {
            case EffectPosition.BattlelineLeaderImage:
                return frontEffectLayer;
            case EffectPosition.BattlelineLeaderAnchor:
                return depthMapMesh.transform;
            case EffectPosition.BattlelineLeaderRearEffect:
                return rearEffectLayer;
            default:
                return frontEffectLayer;
        }
    }
    
    public void ResetMaterialsForBattlelineFade( float delay )
    {
        // Without a BattleLineFade timing, nothing fades.
        if (leaderPresentationData.EffectTiming.ContainsKey("BattleLineFade") == false)
            return;

        // With delay 0.5 and a BattleLineFade of 1.2, the fade starts 1.7 seconds later and lasts
        // BattleLineFadeDuration, or 0.8 if unset.
        var totalDelay = delay + leaderPresentationData.TryGetEffectTiming( "BattleLineFade" );
        var fadeDuration = leaderPresentationData.TryGetEffectTiming( "BattleLineFadeDuration", 0.8f );
        DOVirtualEx.DelayedCallFix(totalDelay, () =>
        {
            foreach (var effect in effectGameObjects)
            {
                // Reaches particle systems nested anywhere under each tracked effect.
                var particleSystems = effect.transform.GetComponentsInChildren<ParticleSystem>();

                foreach (var ps in particleSystems)
                {
                    // UI particles are faded through a SetPropertyGraphic. Other systems write a
                    // MaterialPropertyBlock to their renderer.
                    if (ps.transform.GetComponent<UiParticles.UiParticles>() != null)
                    {
                        var modifier = ps.transform.GetOrAddComponent<SetPropertyGraphic>();

                        // _MainTex_OP is tweened from 1 to 0 over fadeDuration and set back to 1
                        // when the tween completes.
                        1f.ToFloat(0f, fadeDuration, f =>
                        {
                            modifier.SetFloat("_MainTex_OP", f);
                        }).OnComplete( () =>
                        {
                            modifier.SetFloat("_MainTex_OP", 1f);
                        } );
                    }
                    else
                    {
                        var renderer = ps.GetComponent<ParticleSystemRenderer>();
                        // Each renderer gets its own block, reused on every tween step, so one
                        // system's value never leaks to another.
                        var materialBlock = new MaterialPropertyBlock();
                        if (renderer == null)
                            continue;

                        1f.ToFloat( 0f, fadeDuration, f =>
                        {
                            materialBlock.SetFloat( "_MainTex_OP", f );
                            renderer.SetPropertyBlock( materialBlock );
                        } ).OnComplete( () =>
                        {
                            materialBlock.SetFloat("_MainTex_OP", 1f);
                            renderer.SetPropertyBlock( materialBlock );
                        } );
                    }
                }
            }
        }, false );
    }
}
