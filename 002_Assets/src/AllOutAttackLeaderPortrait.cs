/*
 * Shows a leader portrait as a depth-mapped mesh and plays up to three leader effects around it,
 * each parented to a front layer, a rear layer or the mesh itself. SetLeaderPortrait drives the
 * whole process: it checks the serialized references, loads the leader's presentation data into a
 * field, rebuilds the mesh, removes the previous leader's effects and then spawns the new ones.
 * The spawning methods read that stored presentation data, so they only work after LoadData has
 * run in the same call.
 */
using System.Collections.Generic;
using ClientMV.Data;
using ClientMV.CommonTools;
using ClientMV.Presentation;
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.Playables;

[RequireComponent(typeof(RectTransform))]
public class AllOutAttackLeaderPortrait : MonoBehaviour
{
    #region Serialized Members
    [SerializeField] CanvasDepthMapMesh depthMapMesh;
    [SerializeField] RectTransform frontEffectLayer;
    [SerializeField] RectTransform rearEffectLayer;
    #endregion

    #region Non-Serialized Members
    private string leaderName;
    LeaderPresentationData leaderPresentationData;
    #endregion

    #region Initialize
    /// <summary>
    /// Returns before changing anything if a serialized reference is missing. Clearing runs before
    /// spawning so that effects from an earlier leader do not stay next to the new ones, and the
    /// depth bias is applied after Generate has rebuilt the mesh.
    /// </summary>
    [Button("리더 변경")]
    public void SetLeaderPortrait(string leaderName, float depthBias = 250f)
    {
        if (!Validate()) return;

        this.leaderName = leaderName;
        LoadData();
        depthMapMesh.Generate(leaderName);
        depthMapMesh.DepthBias = depthBias;

        ClearEffects();
        SpawnEffectPrefabs();
    }

    private bool Validate()
    {
        // Checks every reference instead of returning at the first null, so one call logs all
        // missing assignments.
        bool success = true;
        if (depthMapMesh == null) { Debug.LogError("Serialized CanvasDepthMapMesh is null"); success = false; }
        if (frontEffectLayer == null) { Debug.LogError("Serialized frontEffectLayer is null"); success = false; }
        if (rearEffectLayer == null) { Debug.LogError("Serialized rearEffectLayer is null"); success = false; }

        return success;
    }

    private void LoadData()
    {
        // A name outside the leader list only logs a warning; loading still goes ahead with the
        // card presentation data for that name.
        if (!DB.LeaderDataRepository.GetAllLeaderNames().Contains(leaderName))
            Debug.LogWarning(leaderName + " is not leader");

        var cardPresentationData = DB.CardDataRepository.GetCardPresentationData(leaderName);

        leaderPresentationData = cardPresentationData.LeaderPresentationData;
    }
    #endregion

    #region Spawn Leader Effect
    private void SpawnEffectPrefabs()
    {
        List<TriggerPrefab> dataList = GetEffectTriggerPrefabs();
        for (int i = 0; i < dataList.Count; ++i)
        {
            // i is the position in the filtered list, not the LeaderEffect number. If only
            // LeaderEffect1 and LeaderEffect2 exist, they read the timings BattleLineEffect0 and
            // BattleLineEffect1. A missing timing means no delay.
            var delayBeforeSpawn = leaderPresentationData.TryGetEffectTiming("BattleLineEffect" + i, 0f);
            SpawnLeaderEffect(dataList[i], delayBeforeSpawn);
        }
    }

    public void ClearEffects()
    {
        // Children are gathered from both layers first and then destroyed. Effects parented to the
        // depth-map mesh transform are not removed here.
        List<Transform> childTransform = new List<Transform>();
        for (int i = 0; i < frontEffectLayer.childCount; ++i)
            childTransform.Add(frontEffectLayer.GetChild(i));

        for (int i = 0; i < rearEffectLayer.childCount; ++i)
            childTransform.Add(rearEffectLayer.GetChild(i));

        foreach (var t in childTransform)
            Destroy(t.gameObject);
    }

    private List<TriggerPrefab> GetEffectTriggerPrefabs()
    {
        var dataList = new List<TriggerPrefab>();

        // Looks up the keys LeaderEffect0 to LeaderEffect2 and keeps, in order, the ones that are
        // present, skipping any gaps.
        for (int i = 0; i < 3; ++i)
        {
            var key = "LeaderEffect" + i;
            if (leaderPresentationData.EffectPrefab.ContainsKey(key))
                dataList.Add(leaderPresentationData.EffectPrefab[key]);
        }
        return dataList;
    }

    private void SpawnLeaderEffect(TriggerPrefab data, float delayBeforeSpawn)
    {
        var parent = EffectSpawnTarget(data);
        // Both tools get the same prefab, parent and delay, though in a different argument order.
        // Any other effect type spawns nothing.
        switch (data.EffectType)
        {
            case EffectType.ParticleSystem:
                EffectTool.PlayOnceDelayed(data.Prefab, delayBeforeSpawn, parent);
                break;
            case EffectType.Timeline:
                DirectorTool.PlayOnceDelayed(data.Prefab, parent, delayBeforeSpawn);
                break;
        }
    }

    private Transform EffectSpawnTarget(TriggerPrefab data)
    {
        switch (data.EffectLocation)
        {
            case EffectPosition.BattlelineLeaderImage:
                return frontEffectLayer;
            case EffectPosition.BattlelineLeaderAnchor:
                return depthMapMesh.transform;
            case EffectPosition.BattlelineLeaderRearEffect:
                return rearEffectLayer;
        }
        // Locations not matched above fall back to the front layer.
        return frontEffectLayer;
    }
    #endregion
}
