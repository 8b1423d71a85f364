/*
 * Shows a leader portrait as a depth-map mesh and spawns that leader's effect prefabs into the
 * front layer, the rear layer or the mesh itself. SetLeaderPortrait checks the serialized
 * references, reads the leader's presentation data and regenerates the mesh. It then destroys the
 * effects already under the front and rear layers and spawns up to three new ones with per-index
 * delays. Spawned instances are tracked in effectGameObjects, which both ClearEffects and
 * ResetMaterialsForBattlelineFade walk. ResetMaterialsForBattlelineFade reads
 * leaderPresentationData, so it depends on SetLeaderPortrait having run first.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Sirenix.OdinInspector;
using UnityEngine;
using Melvezo;
using DG.Tweening;
using IxmeZa;
using UnityEngine.UI;
using ClientMV.CommonTools;
using static ClientMV.Data.DB;
using ClientMV.Data;
using ClientMV.Presentation;
using UnityEngine.Playables;
using UiParticles;

/// <summary>
/// 배틀 라인 리더 일러스트와 DepthMap이 적용된 이펙트 연출
/// </summary>
[RequireComponent(typeof(RectTransform))]
public class AllOutAttackLeaderPortraitWithDepthMap : MonoBehaviour
{
	[SerializeField] CanvasDepthMapMeshCharacter depthMapMesh = default;

	[SerializeField] RectTransform frontEffectLayer = default;
	[SerializeField] RectTransform rearEffectLayer = default;

	string leaderName = default;
	LeaderPresentationData leaderPresentationData = default;
	/// <summary>
	/// Holds the effect objects that ClearEffects will destroy and the fade will touch. It is
	/// filled by CollectEffects and by each successful spawn.
	/// </summary>
	List<GameObject> effectGameObjects = new List<GameObject>();

	[Button("리더 변경")]
	public void SetLeaderPortrait(string leaderName, float depthBias = 250f)
	{
		// If any reference is missing, nothing changes, including the stored leader name and data.
		if (Validate())
		{
			this.leaderName = leaderName;

			LoadData();

			depthMapMesh.Generate(leaderName);
			depthMapMesh.DepthBias = depthBias;

			// Collecting before clearing gathers the effect children currently under both layers,
			// so the clear removes them before new ones are spawned.
			CollectEffects();
			ClearEffects();
			SpawnEffectPrefabs();
		}
	}

	/// <summary>
	/// Every reference is checked and logged instead of returning at the first failure, so one call
	/// reports all missing fields.
	/// </summary>
	private bool Validate()
	{
		bool success = true;

		if (depthMapMesh == null)
		{
			Debug.LogError("Serialized CanvasDepthMapMesh is null");
			success = false;
		}

		if (frontEffectLayer == null)
		{
			Debug.LogError("Serialized frontEffectLayer is null");
			success = false;
		}
		if (rearEffectLayer == null)
		{
			Debug.LogError("Serialized rearEffectLayer is null");
			success = false;
		}

		return success;
	}

	private void CollectEffects()
	{
		effectGameObjects.Clear();

		for (int i = 0; i < frontEffectLayer.childCount; i++)
		{
			Transform child = frontEffectLayer.GetChild(i);
			if (IsEffect(child.gameObject))
			{
				effectGameObjects.Add(child.gameObject);
			}
		}

		for (int i = 0; i < rearEffectLayer.childCount; i++)
		{
			Transform child = rearEffectLayer.GetChild(i);
			if (IsEffect(child.gameObject))
			{
				effectGameObjects.Add(child.gameObject);
			}
		}
	}

	/// <summary>
	/// A child counts as an effect when it carries a ParticleSystem or a PlayableDirector on its
	/// own object; components on deeper children are not checked.
	/// </summary>
	private bool IsEffect(GameObject go)
	{
		ParticleSystem pCom = go.GetComponent<ParticleSystem>();
		PlayableDirector dCom = go.GetComponent<PlayableDirector>();
		return pCom != null || dCom != null;
	}

	private void LoadData()
	{
		// An unknown name only logs a warning, and loading continues with the card data for that
		// name.
		if (DB.LeaderDataRepository.GetAllLeaderNames().Contains(leaderName) == false)
		{
			Debug.LogWarning(leaderName + " is not leader");
		}

		var cardPresentationData = DB.CardDataRepository.GetCardPresentationData(leaderName);
		leaderPresentationData = cardPresentationData.LeaderPresentationData;
	}

	public void ClearEffects()
	{
		if (effectGameObjects != null)
		{
			foreach (GameObject effect in effectGameObjects)
			{
				// Objects with PlayableDirectorHelper go through DirectorTool, and all others go
				// through EffectTool.
				var helper = effect.GetComponent<PlayableDirectorHelper>();
				bool isDirectorEffect = helper != null;
				if (isDirectorEffect)
				{
					DirectorTool.Destroy(helper.gameObject);
				}
				else
				{
					EffectTool.Destroy(effect);
				}
			}
			effectGameObjects.Clear();
		}
	}

	private void SpawnEffectPrefabs()
	{
		List<TriggerPrefab> effectDatas = GetEffectTriggerPrefabs();

		for (int i = 0; i < effectDatas.Count; i++)
		{
			// The timing key uses the position in the filtered list, not the prefab key's number.
			// If only LeaderFocusDepthMapEffect1 and 2 exist, they use BattleLineEffect0 and
			// BattleLineEffect1.
			float delayBeforeSpawn = leaderPresentationData.TryGetEffectTiming("BattleLineEffect" + i, 0.0f);
			SpawnLeaderEffect(effectDatas[i], delayBeforeSpawn);
		}
	}

	private List<TriggerPrefab> GetEffectTriggerPrefabs()
	{
		List<TriggerPrefab> effectDatas = new List<TriggerPrefab>();

		// At most three prefab keys, numbered 0 to 2, are looked up, and missing keys are skipped.
		for (int i = 0; i < 3; i++)
		{
			string effectKey = "LeaderFocusDepthMapEffect" + i;
			if (leaderPresentationData.EffectPrefab.ContainsKey(effectKey))
			{
				effectDatas.Add(leaderPresentationData.EffectPrefab[effectKey]);
			}
		}

		return effectDatas;
	}

	private void SpawnLeaderEffect(TriggerPrefab data, float delayBeforeSpawn)
	{
		GameObject instance = null;

		// An EffectType other than these two leaves instance null, so nothing is spawned or
		// tracked.
		switch (data.EffectType)
		{
			case EffectType.ParticleSystem:
				instance = EffectTool.PlayOnceDelayed
				(
					data.Prefab,
					delayBeforeSpawn,
					spawnTarget: EffectSpawnTarget(data),
					spawnPosition: null,
					spawnRotation: null,
					autoDestroy: true
				);
				break;

			case EffectType.Timeline:
				PlayableDirectorHelper director = DirectorTool.PlayOnceDelayed
				(
					data.Prefab,
					spawnTarget: EffectSpawnTarget(data),
					delayBeforeSpawn,
					spawnPosition: null,
					spawnRotation: null
				);
				instance = director.gameObject;
				break;
		}

		if (instance != null)
		{
			effectGameObjects.Add(instance);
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
		// Any other location falls back to the front layer.
		return frontEffectLayer;
	}

	public void ResetMaterialsForBattlelineFade(float delay)
	{
		// Without a BattleLineFade timing, this method does nothing.
		if (leaderPresentationData.EffectTiming.ContainsKey("BattleLineFade"))
		{
			// For example, delay 0.5 and BattleLineFade 1.2 start the fade after 1.7 seconds, and
			// it lasts 0.8 seconds unless BattleLineFadeDuration is set.
			float delayBeforeReset = delay + leaderPresentationData.TryGetEffectTiming("BattleLineFade", 0.0f);
			float fadeDuration = leaderPresentationData.TryGetEffectTiming("BattleLineFadeDuration", 0.8f);

			DOVirtualEx.DelayedCallFix(delayBeforeReset, () =>
			{
				// The list is read when the delayed call fires, so it covers whatever is tracked
				// at that time.
				foreach (GameObject effect in effectGameObjects)
				{
					ParticleSystem[] coms = effect.transform.GetComponentsInChildren<ParticleSystem>();
					foreach (ParticleSystem com in coms)
					{
						// UI particles are faded through a SetPropertyGraphic component, and other
						// particles through a property block on their renderer.
						if (com.transform.GetComponent<UiParticles.UiParticles>() != null)
						{
							SetPropertyGraphic modifier = com.transform.GetOrAddComponent<SetPropertyGraphic>();

							DOTweenEx.ToFloat(1, 0, fadeDuration, (f) =>
							{
								modifier.SetFloat("_MainTex_OP", f);
							}).OnComplete(() =>
							{
								// The value is restored to 1 after the fade reaches 0.
								modifier.SetFloat("_MainTex_OP", 1);
							});
						}
						else
						{
							ParticleSystemRenderer renderer = com.GetComponent<ParticleSystemRenderer>();
							MaterialPropertyBlock materialBlock = new MaterialPropertyBlock();
							if (renderer != null)
							{
								DOTweenEx.ToFloat(1, 0, fadeDuration, (f) =>
								{
									materialBlock.SetFloat("_MainTex_OP", f);
									renderer.SetPropertyBlock(materialBlock);
								}).OnComplete(() =>
								{
									materialBlock.SetFloat("_MainTex_OP", 1);
									renderer.SetPropertyBlock(materialBlock);
								});
							}
						}
					}
				}
			});
		}
	}
}
