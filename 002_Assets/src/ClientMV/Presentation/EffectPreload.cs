/*
 * Prepares and releases visual effect prefabs through EffectPrefabPool. A JSON registry, read once
 * by the static constructor, groups prefab names by Source and then by a source key. Preload and
 * PreloadAsync gather the names for one source, or for one key within it, and prepare them, but
 * only on devices with at least 2048 MB of system memory. The card methods take a separate path:
 * they read a card's presentation data from CardDataRepository and apply TryPrepare or TryUnload
 * to its combat prefabs and to the prefabs of the triggers that the ETB flag selects.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using ClientMV.Data;
using Melvezo;
using IxmeZa;
using UnityEngine;
using Newtonsoft.Json;

namespace ClientMV.Presentation
{
	using static ClientMV.Data.DB;
	public static class EffectPreload
	{
		private static int asyncLoadingCount = 0;
		public static int AsyncLoadingCount { get { return asyncLoadingCount; } }

		static EffectPreload()
		{
			// Runs before any static member is used, so preloadData is set before Preload or
			// PreloadAsync reads it.
			LoadRegisteredPreloads();
		}
		
		public static IEnumerator PreloadAsync(Source source, string sourceKey = null)
		{
			// Unity reports systemMemorySize in megabytes. Below 2048 nothing is prepared and the
			// coroutine ends at once.
			int memoryLimit = 2048;
			if (SystemInfo.systemMemorySize >= memoryLimit)
			{
				// Yielding the nested enumerator lets the Unity coroutine spread the preparation
				// over several frames.
				yield return preloadData.PreloadAsync(source, sourceKey);
			}
		}
		
		public static void Preload(Source source, string sourceKey = null)
		{
			int memoryLimit = 2048;
			if (SystemInfo.systemMemorySize >= memoryLimit)
			{
				preloadData.Preload(source, sourceKey);
			}
		}
		
		private static PreloadData preloadData;
		private static readonly string preloadAssetPath = "Data/EffectPreloadData.json";
		
		public enum Source
		{
			Always = 0,
			Scene = 1,
			Leader = 2,
			Card = 3,
		}
        
		public static void LoadRegisteredPreloads()
		{
			try
			{
				preloadData = BundleResources.LoadJson<PreloadData>(preloadAssetPath);
			}
			catch (Exception e)
			{
				// A load failure only logs its stack trace, and the fallback below then applies.
				Debug.LogWarning(e.StackTrace);
			}
			// A null result is replaced by an empty registry with one table per Source, so lookups
			// by source index still work.
			preloadData = preloadData ?? new PreloadData();
		}
		
		private class PreloadData
		{
			/// <summary>
			/// Indexed by (int)Source. Each entry maps a source key to prefab names and their
			/// counts. JsonProperty makes this private field serializable.
			/// </summary>
			[JsonProperty]
			private readonly List<Dictionary<string, Dictionary<string, int>>> registeredPreloads;
			
			public PreloadData()
			{
				registeredPreloads = new List<Dictionary<string, Dictionary<string, int>>>();
				// Builds one table per Source value, four in all, so each list index matches the
				// enum's numeric value.
				for (int i = 0; i < Enum.GetValues(typeof(Source)).Length; ++i)
				{
					registeredPreloads.Add(new Dictionary<string, Dictionary<string, int>>());
				}
			}
			
			[JsonConstructor]
			public PreloadData(List<Dictionary<string, Dictionary<string, int>>> registeredPreloads)
			{
				this.registeredPreloads = new List<Dictionary<string, Dictionary<string, int>>>(registeredPreloads);
			}
			
			public void Register(string effectPrefabName, Source source, string sourceKey = null)
			{
				// Only Always may omit the key, and its entries are stored under the empty string.
				// For any other source, a null key makes the call do nothing.
				if (source != Source.Always && sourceKey == null)
					return;
				
				var key = sourceKey ?? string.Empty;
				var preloads = registeredPreloads[(int)source];
				if (!preloads.ContainsKey(key))
					preloads.Add(key, new Dictionary<string, int>());
                
				var values = preloads[key];
				// A prefab that is already registered keeps its count. A new prefab starts with a
				// count of 1.
				if (!values.ContainsKey(effectPrefabName))
					values.Add(effectPrefabName, 1);
			}
            
			private static IEnumerator PreloadAsyncInternal(List<KeyValuePair<string, int>> values)
			{
				foreach (var countData in values)
				{
					// The stored count is ignored here. TryPrepare runs once per name, and a frame
					// is yielded after each one.
					EffectPrefabPool.TryPrepare(countData.Key);
					yield return null;
				}
			}
			
			private static void PreloadSyncInternal(List<KeyValuePair<string, int>> values)
			{
				// Unlike the async path, this passes each stored count to PreparePool together
				// with the name.
				foreach (var v in values)
					EffectPrefabPool.PreparePool(v.Key, v.Value);
			}
			
			private static void Collect(string key, Dictionary<string, int> values,
										List<KeyValuePair<string, int>> collected,
										List<string> removes)
			{
				
				foreach (var p in values)
					collected.Add(new KeyValuePair<string, int>(p.Key, p.Value));
			}

			public IEnumerator PreloadAsync(Source source, string sourceKey = null)
			{
				var removes = new List<string>();
				var collected = new List<KeyValuePair<string, int>>();
				// A null or empty key gathers every key under the source, so Scene with keys A and
				// B collects both tables. Any other key gathers only its own table, if it exists.
				if (sourceKey.IsNullOrEmpty())
				{
					foreach (var pair in registeredPreloads[(int)source])
					{
						Collect(pair.Key, pair.Value, collected, removes);
					}
				}
				else
				{
					Dictionary<string, int> values;
					if (registeredPreloads[(int)source].TryGetValue(sourceKey, out values))
					{
						Collect(sourceKey, values, collected, removes);
					}
				}
				
				foreach (var key in removes)
					registeredPreloads[(int)source].Remove(key);
                
				yield return PreloadAsyncInternal(collected);
			}

			public void Preload(Source source, string sourceKey = null)
			{
				var removes = new List<string>();
				var collected = new List<KeyValuePair<string, int>>();
				if (sourceKey.IsNullOrEmpty())
				{
					foreach (var pair in registeredPreloads[(int)source])
					{
						Collect(pair.Key, pair.Value, collected, removes);
					}
				}
				else
				{
					Dictionary<string, int> values;
					if (registeredPreloads[(int)source].TryGetValue(sourceKey, out values))
					{
						Collect(sourceKey, values, collected, removes);
					}
				}
				
				foreach (var key in removes)
					registeredPreloads[(int)source].Remove(key);
                
				PreloadSyncInternal(collected);
			}
		}
		
		public static void TryLoadCardEffects(string cardName, bool isEtb)
		{
			// With isEtb true, only EnterTheBattlefield triggers are added. With false, all
			// triggers are added except ETB and leader-skill types.
			CallPerCombatPrefab(cardName, EffectPrefabPool.TryPrepare);
			CallPerTriggerPrefab(cardName, isEtb, EffectPrefabPool.TryPrepare);
		}

		/// <summary>
		/// 카드의 전투 연출과 모든 트리거 연출(ETB 포함)을 미리 불러옵니다 (손패로 들어온 카드)
		/// </summary>
		public static void TryLoadCardEffects(string cardName)
		{
			TryLoadCardEffects(cardName, true);
			// The first call already covered combat prefabs and ETB triggers, so this call adds
			// only the remaining non-leader triggers.
			CallPerTriggerPrefab(cardName, false, EffectPrefabPool.TryPrepare);
		}

		public static void TryLoadCardCombatEffects(string cardName)
		{
			CallPerCombatPrefab(cardName, EffectPrefabPool.TryPrepare);
		}
		
		public static void TryUnloadCardEffects(string cardName, bool isEtb)
		{
			// Releases the same set of prefabs that TryLoadCardEffects(cardName, isEtb) prepares
			// for the same flag.
			CallPerCombatPrefab(cardName, EffectPrefabPool.TryUnload);
			CallPerTriggerPrefab(cardName, isEtb, EffectPrefabPool.TryUnload);
		}
		
		private static void CallPerCombatPrefab(string cardName, Action<string> call)
		{
			var presentation = CardDataRepository.GetCardPresentationData(cardName);
			var combat = presentation.CombatData;
			foreach (var prefab in GetCombatPrefabs(combat.CombatCharacterPresName))
			{
				call(prefab.Prefab);
			}
			foreach (var prefab in GetCombatPrefabs(combat.CombatLeaderPresName))
			{
				call(prefab.Prefab);
			}
		}
		
		private static List<TriggerPrefab> GetCombatPrefabs(string combatPresentationName)
		{
			var combatData = CardDataRepository.GetCombatPresentationData(combatPresentationName);
			return combatData.Prefab.Values.ToList();
		}
		
		private static void CallPerTriggerPrefab(string cardName, bool isEtb, Action<string> call)
		{
			var cardData = CardDataRepository.GetCardPresentationData(cardName);
			foreach (var trigger in cardData.Trigger)
			{
				// A LeaderSkill trigger fails the first test when isEtb is false and the second
				// when it is true, so its prefabs never reach call.
				var isTrigger = (!isEtb && (trigger.TriggerType != EvtaRel.Data.TriggerType.EnterTheBattlefield && trigger.TriggerType != EvtaRel.Data.TriggerType.LeaderSkill && trigger.TriggerType != EvtaRel.Data.TriggerType.StageLeaderSkill)) || (isEtb && trigger.TriggerType == EvtaRel.Data.TriggerType.EnterTheBattlefield);
				if (!isTrigger)
					continue;
				
				var triggerData = CardDataRepository.GetTriggerPresentationData(trigger.GetPresentationName());
				// Triggers that have no presentation data or no prefab table are skipped.
				if (triggerData == null)
					continue;
				
				var prefabs = triggerData.TriggerPrefab;
				if (prefabs == null)
					continue;
				
				foreach (var effectData in prefabs)
				{
					call(effectData.Value.Prefab);
				}
			}
		}
	}
}
