/*
 * Holds battle rule switches read from JSON, with two construction paths whose defaults differ.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace EvtaRel.Data
{
	public class BattleConfigData
	{
		/// <summary>
		/// Code that creates the object directly gets EnableTrigger set to true and every other
		/// flag false, with SlotMachineRuleType at its enum default.
		/// </summary>
		public BattleConfigData()
		{
			EnableTrigger = true;
		}

		/// <summary>
		/// Json.NET calls this constructor and matches parameters to JSON keys by name. A missing
		/// key gives false, so EnableTrigger is false here unless the JSON sets it.
		/// disableCosmicCenterLock and enableCosmicVertices are accepted but not stored.
		/// UseActingPower, AbleToGetResourceUseActingPower and SlotMachineRuleType are not
		/// parameters, so they are filled through their setters after construction.
		/// </summary>
		[JsonConstructor]
		public BattleConfigData(bool enableUseFragmentTable, bool enableTrigger, bool disableCosmicCenterLock, bool enableCosmicVertices, bool advantagePostPlayer, bool exhaustNotReduceStat, bool exhaustCanCounterAttack, bool synergyNotApplyOnAI, bool dropCubeEverySlot)
		{
			EnableUseFragmentTable = enableUseFragmentTable;
			EnableTrigger = enableTrigger;
			AdvantagePostPlayer = advantagePostPlayer;
			ExhaustNotReduceStat = exhaustNotReduceStat;
			ExhaustCanCounterAttack = exhaustCanCounterAttack;
			SynergyNotApplyOnAI = synergyNotApplyOnAI;
			DropCubeEverySlot = dropCubeEverySlot;
		}

		[JsonProperty]
		public bool EnableUseFragmentTable { get; set; }

		[JsonProperty]
		public bool EnableTrigger { get; set; }

		[JsonProperty]
		public bool AdvantagePostPlayer { get; set; }

		[JsonProperty]
		public bool ExhaustNotReduceStat { get; set; }

		[JsonProperty]
		public bool ExhaustCanCounterAttack { get; set; }

		[JsonProperty]
		public bool SynergyNotApplyOnAI { get; set; }

		[JsonProperty]
		public bool DropCubeEverySlot { get; set; }

		[JsonProperty]
		public bool UseActingPower { get; set; }

		[JsonProperty]
		public bool AbleToGetResourceUseActingPower { get; set; }

		[JsonProperty]
		public EvtaRel.Duel.SlotMachineDuel.RuleType SlotMachineRuleType { get; set; }
	}
}
