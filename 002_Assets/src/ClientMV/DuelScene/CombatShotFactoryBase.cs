/*
 * Turns combat results and slot pairs into combat shots. Each public entry point builds
 * CombatTargetData for the attacker and the defender. It then looks up a CombatPresentationData by
 * the attacker's card name, or uses a default when graphics are on low quality or no entry exists.
 * All three values go to CreateShot, which stores them in protected fields and runs the registered
 * [Shot] method named by the data's FunctionName. Those fields are overwritten on every call, so
 * each shot is fully constructed before the next CreateShot begins.
 */
using IxmeZa;
using System;
using System.Collections.Generic;
using System.Reflection;
using ClientMV.Data;
using Melvezo;
using EvtaRel;
using EvtaRel.Duel;

namespace ClientMV.DuelScene
{
	using static ClientMV.Data.DB;
	public class CombatShotFactoryBase:Melvezo.Module
	{
		protected CombatShotFactoryBase()
		{
			// DeclaredOnly combined with GetType() picks up the methods declared on the runtime
			// subclass, not those on this base.
			var combatMethods = GetType().GetMethods(BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly);
			foreach (var info in combatMethods)
			{
				var attributeShot = info.GetAttribute<ShotAttribute>();
				if (attributeShot == null) continue;
				var method = (Func<CombatShotBase>)Delegate.CreateDelegate(typeof(Func<CombatShotBase>), this, info);
				// Each method is keyed by its bare name, so two [Shot] methods sharing a name
				// would make Dictionary.Add throw.
				combatMethodPool.Add(info.Name, method);
			}
			graphicsConfigQuery = new GraphicsConfigModule.GraphicsConfigQuery
			{
				ConfigType = GraphicsConfigModule.ConfigType.NoFX
			};
		}

		[Injection] protected BattlefieldModule BattlefieldModule;

		[Injection] protected DuelSceneMainModule DuelSceneMainModule;

		[Injection] protected MyPlayerHandModule MyPlayerHandModule;

		private readonly Dictionary<string, Func<CombatShotBase>> combatMethodPool = new Dictionary<string, Func<CombatShotBase>>();
		private readonly GraphicsConfigModule.GraphicsConfigQuery graphicsConfigQuery;

		/// <summary>
		/// CreateShot sets these fields and the subclass's [Shot] methods read them. They keep the
		/// values from the most recent call.
		/// </summary>
		protected CombatPresentationData Data;
		protected CombatTargetData Attacker;
		protected CombatTargetData Defender;

		public CombatShotBase CreateShot(CombatPerSlotCharacterResult combatResult)
		{
			var attacker = CreateCombatTargetData(combatResult.Attacker);
			var defender = CreateCombatTargetData(combatResult.Defender);
			var type = GetCombatPresData(attacker.Name,CombatDataType.Character);
			return CreateShot(attacker, defender, type);
		}

		public CombatShotBase CreateShot(CombatPerSlotLeaderResult combatResult, bool isFinalAttack)
		{
			var attacker = CreateCombatTargetData(combatResult.Attacker);
			// The defender of a leader attack is the leader belonging to DefenderPlayerNo, not a
			// slot.
			var defender = CreateCombatTargetData(combatResult.LeaderResult, combatResult.DefenderPlayerNo);
			var type = GetCombatPresData(attacker.Name,CombatDataType.Leader);
			return CreateShot(attacker, defender, type).SetFinalAttackFlag(isFinalAttack);
		}

		public CombatShotBase CreateShot(CombatTargetData attacker, CombatTargetData defender, CombatPresentationData data)
		{
			Attacker = attacker;
			Defender = defender;
			Data = data;
			return Invoke();
		}

		public CombatEachOtherShot CreateEachOtherShot(CombatPerSlotCharacterResult combatResult)
		{
			var attackerData = CreateCombatTargetData(combatResult.Attacker);
			var defenderData = CreateCombatTargetData(combatResult.Defender);

			var attackerPres = GetCombatPresData(attackerData.Name,CombatDataType.Character);
			var defenderPres = GetCombatPresData(defenderData.Name,CombatDataType.Character);

			// The second call swaps the roles and uses the defender's own character data. It
			// overwrites the shared fields, but the first shot has already been built by then.
			var attackerShot = CreateShot(attackerData, defenderData, attackerPres);
			var defenderShot = CreateShot(defenderData, attackerData, defenderPres);
			return new CombatEachOtherShot(attackerShot, defenderShot);
		}
		
		public CombatShotBase CreateEliminationCombatShot(CombatPerSlotCharacterResult combatResult)
		{
			var attacker = CreateCombatTargetData(combatResult.Attacker);
			var defender = CreateCombatTargetData(combatResult.Defender);
			// This uses the attacker's Leader presentation even though both targets come from
			// character slots.
			var presData = GetCombatPresData(attacker.Name,CombatDataType.Leader);
			return CreateShot(attacker, defender, presData);
		}

		private CombatShotBase Invoke()
		{
			try
			{
				// Any exception from the lookup or from building the shot is logged here and
				// replaced by the fallback. An exception thrown inside InvokeDefault is not caught
				// and reaches the caller.
				return GetMethod(Data)();
			}
			catch(Exception e)
			{
				UnityEngine.Debug.LogException(e);
				return InvokeDefault();
			}
		}

		/// <summary>
		/// from 슬롯의 캐릭터가 target 슬롯을 공격하는 전투 연출 (트리거에서 전투 연출을 쓸 때)
		/// </summary>
		public CombatShotBase Invoke(Slot from, Slot target, CombatDataType dataType, bool playDefenderEffect)
		{
			var attacker = new CombatTargetData(from);
			var defender = new CombatTargetData(target).SetPlayEffectFlag(playDefenderEffect);
			return CreateShot(attacker, defender, GetCombatPresData(attacker.Name, dataType));
		}

		private CombatShotBase InvokeDefault()
		{
			// Only the choice of method comes from DefaultCharacter. The chosen method still
			// builds its shot from the unchanged Data, Attacker and Defender fields.
			var data = GetDefaultCombatData(CombatDataType.Character);
			var method = GetMethod(data);
			return method();
		}

		private CombatTargetData CreateCombatTargetData(CombatCharacterResult result)
		{
			var slot = BattlefieldModule.GetSlot(result.SlotEnum);
			return new CombatTargetData(slot, result);
		}
		
		private CombatTargetData CreateCombatTargetData(CombatLeaderResult result, PlayerNo defenerPlayerNo)
		{
			var leader = BattlefieldModule.GetLeader(defenerPlayerNo);
			return new CombatTargetData(leader, result);
		}

		public CombatPresentationData GetCombatPresData(string attackerName,CombatDataType type)
		{
			// With low quality on, every attacker gets DefaultCharacter or DefaultLeader.
			// Otherwise the card's CombatCharacterPresName or CombatLeaderPresName is looked up,
			// and a null result falls back to the same default.
			if (IsLowQuality())
			{
				return GetDefaultCombatData(type);
			}

			var combatDataName = GetCombatName(attackerName, type);
			return GetData(combatDataName)??GetDefaultCombatData(type);
		}
		
		public CombatPresentationData GetDefaultCombatData(CombatDataType type)
		{
			var presName = type == CombatDataType.Character ? "DefaultCharacter" : "DefaultLeader";
			return GetData(presName);
		}

		public CombatPresentationData GetData(string presName)
		{
			return CardDataRepository.GetCombatPresentationData(presName);
		}

		private string GetCombatName(string attackerName, CombatDataType type)
		{
			var presData = GetCardPresData(attackerName);
			return type == CombatDataType.Character ? presData.CombatData.CombatCharacterPresName : presData.CombatData.CombatLeaderPresName;
		}

		private CardPresentationData GetCardPresData(string cardName)
		{
			return CardDataRepository.GetCardPresentationData(cardName);
		}

		private bool IsRegisteredFunction(string functionName)
		{
			return combatMethodPool.ContainsKey(functionName);
		}

		private Func<CombatShotBase> GetMethod(CombatPresentationData data)
		{
			var functionName = GetFunctionName(data);
			var method = combatMethodPool[functionName];
			return method;
		}

		private string GetFunctionName(CombatPresentationData data)
		{
			var functionName = data.FunctionName;
			// A FunctionName with no matching [Shot] method, such as a misspelt one, resolves to
			// "Default" instead of throwing.
			return IsRegisteredFunction(functionName) ? functionName : "Default";
		}

		private bool IsLowQuality()
		{
			// Low quality applies only when the NoFX query succeeds and its value is exactly
			// "True". The string comparison is case-sensitive, so "true" counts as not low
			// quality.
			return graphicsConfigQuery.Query() && graphicsConfigQuery.ConfigValue.Value == "True";
		}
	}
	
	/// <summary>
	/// Reads the [Shot] method names from CombatShotFactory with the same filter as the base
	/// constructor, so the list matches the keys a CombatShotFactory instance registers. No
	/// instance is needed to get it.
	/// </summary>
	public static class CombatShotFactoryInformation
	{
		public static List<string> GetFunctionList()
		{
			var combatMethods = typeof(CombatShotFactory).GetMethods(BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly);
			var functionList = new List<string>();
			foreach (var info in combatMethods)
			{
				var attributeShot = info.GetAttribute<ShotAttribute>();
				if (attributeShot == null) continue;
				functionList.Add(info.Name);
			}
			return functionList;
		}
	}
}
