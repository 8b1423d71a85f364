/*
 * Describes a player's leader: a fixed name, starting HP, whether its skill may be used, and a
 * count per leader flag. Skill checks compare against OriginalLeaderName when it is set and
 * against Name otherwise, and the stage check also needs IsStageLeader. LeaderFactory picks a
 * subclass by exact name, and both subclasses read an optional integer from the LeaderValue1
 * parameter.
 */
using System.Collections.Generic;

namespace EvtaRel.Duel
{
	public class Leader
	{
		public readonly string Name;

		public readonly int DefaultLeaderHp;

		public readonly bool IsLeaderSkillUsable;

		public readonly string OriginalLeaderName;

		public bool IsStageLeader;

		/// <summary> 리더스킬의 플래그와 그 횟수 </summary>
		public Dictionary<LeaderFlag, int> LeaderFlags { get; private set; }

		public Leader(string name, int defaultLeaderHp, bool isLeaderSkillUsable, string originalLeaderName = null)
		{
			Name = name;
			DefaultLeaderHp = defaultLeaderHp;
			IsLeaderSkillUsable = isLeaderSkillUsable;
			OriginalLeaderName = originalLeaderName;
			IsStageLeader = false;
			LeaderFlags = new Dictionary<LeaderFlag, int>();
		}

		public string GetLeaderNameForLeaderSkill()
		{
			// Example: Name "A" with OriginalLeaderName "B" checks skills against "B"; a null or
			// empty original name falls back to "A".
			return string.IsNullOrEmpty(OriginalLeaderName) == false ? OriginalLeaderName : Name;
		}

		public bool CheckLeaderSkillUsable(string targetName)
		{
			return IsLeaderSkillUsable && GetLeaderNameForLeaderSkill() == targetName;
		}

		public bool CheckStageLeaderSkillUsable(string targetName)
		{
			return IsStageLeader && CheckLeaderSkillUsable(targetName);
		}

		/// <summary>
		/// Overwrites any earlier count for the flag instead of adding to it.
		/// </summary>
		public void SetFlag(LeaderFlag leaderFlag, int count)
		{
			LeaderFlags[leaderFlag] = count;
		}
	}

	public class HelaLeader : Leader
	{
		public HelaLeader(string name, int defaultLeaderHp, bool isLeaderSkillUsable, Dictionary<string, string> parameters)
			: base(name, defaultLeaderHp, isLeaderSkillUsable, null)
		{
			// Stays 100 when the parameter is missing or empty; int.Parse throws on a value that
			// is not an integer.
			HealPoint = 100;
			if (parameters != null && parameters.ContainsKey("LeaderValue1") && string.IsNullOrEmpty(parameters["LeaderValue1"]) == false)
			{
				HealPoint = int.Parse(parameters["LeaderValue1"]);
			}
		}

		public int HealPoint { get; set; }
	}
	
	public class SurturLeader : Leader
	{
		public SurturLeader(string name, int defaultLeaderHp, bool isLeaderSkillUsable, Dictionary<string, string> parameters)
			: base(name, defaultLeaderHp, isLeaderSkillUsable, null)
		{
			// With no usable parameter FlameDamage keeps its default of 0.
			if (parameters != null && parameters.ContainsKey("LeaderValue1") && string.IsNullOrEmpty(parameters["LeaderValue1"]) == false)
			{
				FlameDamage = int.Parse(parameters["LeaderValue1"]);
			}
		}

		public int FlameDamage { get; set; }
	}

	public static class LeaderFactory
	{
		public static Leader CreateLeader(string name, int defaultLeaderHp, bool isLeaderSkillUsable, string originalLeaderName, Dictionary<string, string> parameters)
		{
			// Both subclasses are built with a null OriginalLeaderName, so originalLeaderName is
			// dropped for them and their skill checks use the name itself.
			switch (name)
			{
				case "HelaHelaOdinsdottir":
					return new HelaLeader(name, defaultLeaderHp, isLeaderSkillUsable, parameters);
				case "SurturSurtur":
					return new SurturLeader(name, defaultLeaderHp, isLeaderSkillUsable, parameters);
				default:
					return new Leader(name, defaultLeaderHp, isLeaderSkillUsable, originalLeaderName);
			}
		}
	}
}
