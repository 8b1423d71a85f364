/*
 * Maps each presentation function name to the combat shot it builds. The base constructor finds
 * every private instance method here marked [Shot] and stores it under its method name. A
 * CombatPresentationData entry picks one of them through its FunctionName, and a name with no
 * match falls back to Default. Each method builds its shot from the Data, Attacker and Defender
 * fields, which the base CreateShot sets immediately before calling it, so the methods give
 * meaningful results only inside that call. Several names build the same shot class, so different
 * data entries can share one presentation.
 */
using EvtaRel;
using Melvezo;
using IxmeZa;
using UnityEngine;
using ClientMV.Data;

namespace ClientMV.DuelScene
{
	/// <summary>
	/// Methods here must stay parameterless non-public instance methods that return CombatShotBase,
	/// because the base constructor binds each [Shot] method to Func&lt;CombatShotBase&gt;. A
	/// method of another shape makes that binding throw while the factory is constructed. The
	/// method name is the lookup key, so renaming a method sends every data entry that used the old
	/// name to Default.
	/// </summary>
	public class CombatShotFactory : CombatShotFactoryBase
	{
		#region 분기함수
		/// <summary>
		/// GetFunctionName in the base class substitutes the name "Default" for any FunctionName
		/// that is not registered. Removing or renaming this method therefore makes that lookup
		/// throw KeyNotFoundException instead of falling back.
		/// </summary>
		[Shot]private CombatShotBase Default()
		{
			return new DefaultMeleeCombat(Data, Attacker, Defender);
		}
		
		/// <summary>
		/// This is the ranged counterpart to Default. It is reached only when a data entry names
		/// "RangeDefault" explicitly, because the automatic fallback substitutes only "Default".
		/// </summary>
		[Shot]private CombatShotBase RangeDefault()
		{
			return new DefaultRangeCombat(Data, Attacker, Defender);
		}

		/// <summary>
		/// Builds DefaultSkillCombatLeader, which is a separate class from the melee and ranged
		/// defaults.
		/// </summary>
		[Shot]private CombatShotBase SkillDefault()
		{
			return new DefaultSkillCombatLeader(Data, Attacker, Defender);
		}
		#endregion

		[Shot]
		private CombatShotBase ThorCombatCharacter()
		{
			return new ThorCombatCharacterShot(Data, Attacker, Defender);
		}

		[Shot]
		private CombatShotBase AbombCombatLeader()
		{
			return new AbombCombatShot(Data, Attacker, Defender);
		}

		[Shot]
		private CombatShotBase ThorCombatLeader()
		{
			return new ThorCombatLeaderShot(Data, Attacker, Defender);
		}

		[Shot]
		private CombatShotBase BaronMordoCombatLeader()
		{
			return new BaronMordoCombatLeaderShot(Data, Attacker, Defender);
		}

		[Shot]
		private CombatShotBase ElectroCombatLeader()
		{
			return new ElectroCombatLeaderShot(Data, Attacker, Defender);
		}

		/// <summary>
		/// SlashCombatLeader and SlashCombatCharacter build the same SlashCombatShot. The two keys
		/// let leader and character data entries name it separately while sharing one presentation.
		/// </summary>
		[Shot]
		private CombatShotBase SlashCombatLeader()
		{
			return new SlashCombatShot(Data, Attacker, Defender);
		}
		[Shot]
		private CombatShotBase SlashCombatCharacter()
		{
			return new SlashCombatShot(Data, Attacker, Defender);
		}

		/// <summary>
		/// GwenPoolCombatLeader, AgamottoCombatLeader and AncientOneCombatLeader all build
		/// SkillProjectileCombatLeaderShot, so any difference between them comes from the Data
		/// passed in.
		/// </summary>
		[Shot]
		private CombatShotBase GwenPoolCombatLeader()
		{
			return new SkillProjectileCombatLeaderShot(Data, Attacker, Defender);
		}

		/// <summary>
		/// This follows the same pattern as the Slash pair: both Claw keys build ClawCombatShot.
		/// </summary>
		[Shot]
		private CombatShotBase ClawCombatCharacter()
		{
			return new ClawCombatShot(Data, Attacker, Defender);
		}

		[Shot]
		private CombatShotBase ClawCombatLeader()
		{
			return new ClawCombatShot(Data, Attacker, Defender);
		}

		[Shot]
		private CombatShotBase DoctorOctopusCombat()
		{
			// Unlike the other methods, this one also passes the local player's number, read from
			// the injected BattlefieldModule at the moment the shot is built. The module must
			// therefore already be injected when this runs.
			var myPlayerNo = BattlefieldModule.MyPlayerNo;
			return new DoctorOctopusCombatShot(Data, Attacker, Defender, myPlayerNo);
		}

		/// <summary>
		/// FirearmCombatLeader and RangeCombatLeader both build RangeCombatLeaderShot.
		/// </summary>
		[Shot]
		private CombatShotBase FirearmCombatLeader()
		{
			return new RangeCombatLeaderShot(Data, Attacker, Defender);
		}
		
		[Shot]
		private CombatShotBase AgamottoCombatLeader()
		{
			return new SkillProjectileCombatLeaderShot(Data, Attacker, Defender);
		}

		[Shot]
		private CombatShotBase RangeAtPivotCombatLeader()
		{
			return new RangeCombatAtPivotShot(Data, Attacker, Defender);
		}

		[Shot]
		private CombatShotBase WarMachineCombatLeader()
		{
			return new WarMachineCombatLeader(Data, Attacker, Defender);
		}
		
		[Shot]
		private CombatShotBase RangeCombatLeader()
		{
			return new RangeCombatLeaderShot(Data, Attacker, Defender);
		}

		[Shot]
		private CombatShotBase MsMarvelCombat()
		{
			return new MsMarvelCombat(Data, Attacker, Defender);
		}

		[Shot]
		private CombatShotBase HulkCombat()
		{
			return new HulkCombatShot(Data, Attacker, Defender);
		}

		/// <summary>
		/// Both Carnage keys build CarnageCombatShot, as with the Slash and Claw pairs.
		/// </summary>
		[Shot]
		private CombatShotBase CarnageCombatCharacter()
		{
			return new CarnageCombatShot(Data, Attacker, Defender);
		}

		[Shot]
		private CombatShotBase CarnageCombatLeader()
		{
			return new CarnageCombatShot(Data, Attacker, Defender);
		}

		[Shot]
		private CombatShotBase YellowJacketCombatLeader()
		{
			return new YellowJacketCombatLeaderShot(Data, Attacker, Defender);
		}

		[Shot]
		private CombatShotBase EricBrooksCombatLeader()
		{
			return new EricBrooksCombatLeaderShot(Data, Attacker, Defender);
		}

		[Shot]
		private CombatShotBase AncientOneCombatLeader()
		{
			return new SkillProjectileCombatLeaderShot(Data, Attacker, Defender);
		}

		[Shot]
		private CombatShotBase CaptainAmericaCombatLeader()
		{
			return new CaptainAmericaCombatLeaderShot(Data, Attacker, Defender);
		}

		[Shot]
		private CombatShotBase SwingCombat()
		{
			return new SwingCombatShot(Data, Attacker, Defender);
		}

		[Shot]
		private CombatShotBase SpearCombat()
		{
			return new SpearCombatShot(Data, Attacker, Defender);
		}

		[Shot]
		private CombatShotBase ShouLaoCombatLeader()
		{
			return new ShouLaoCombatLeaderShot(Data, Attacker, Defender);
		}

		[Shot]
		private CombatShotBase WhiplashCombat()
		{
			return new WhiplashCombatShot(Data, Attacker, Defender);
		}

		[Shot]
		private CombatShotBase SmashCombat()
		{
			return new SmashCombatShot(Data, Attacker, Defender);
		}

		[Shot]
		private CombatShotBase CaptainMarvelCombat()
		{
			return new CaptainMarvelCombatShot(Data, Attacker, Defender);
		}

		[Shot]
		private CombatShotBase CaptainMarvelCombatLeader()
		{
			return new CaptainMarvelCombatLeaderShot(Data, Attacker, Defender);
		}

		[Shot]
		private CombatShotBase CaptainMarvelSHIELDCombatLeader()
		{
			return new CaptianMarvelSHIELDCombatLeaderShot(Data, Attacker, Defender);
		}

		[Shot]
		private CombatShotBase CorvusCombatLeader()
		{
			return new CorvusCombatLeaderShot(Data, Attacker, Defender);
		}

		[Shot]
		private CombatShotBase BlackMambaCombatLeader()
		{
			return new BlackMambaCombatLeaderShot(Data, Attacker, Defender);
		}

		[Shot]
		private CombatShotBase DestroyerCombat()
		{
			return new DestroyerCombatShot(Data, Attacker, Defender);
		}

		[Shot]
		private CombatShotBase EbonyMawCombatLeader()
		{
			return new EbonyMawCombatLeaderShot(Data, Attacker, Defender);
		}

		[Shot]
		private CombatShotBase SpotCombatCharacter()
		{
			return new SpotCombatCharacterShot(Data, Attacker, Defender);
		}

		[Shot]
		private CombatShotBase SpotCombatLeader()
		{
			return new SpotCombatLeaderShot(Data, Attacker, Defender);
		}

		[Shot]
		private CombatShotBase ThunderBallCombat()
		{
			return new ThunderBallCombatShot(Data, Attacker, Defender);
		}

		[Shot]
		private CombatShotBase SpiderWebCombatLeader()
		{
			return new SpiderWebCombatLeaderShot(Data, Attacker, Defender);
		}

		[Shot]
		private CombatShotBase SpiderWomanCombatLeader()
		{
			return new SpiderWomanCombatLeaderShot(Data, Attacker, Defender);
		}

		[Shot]
		private CombatShotBase QuakeCombatLeader()
		{
			return new QuakeCombatLeaderShot(Data, Attacker, Defender);
		}

		[Shot]
		private CombatShotBase ThrowMultipleKnifeCombatLeader()
		{
			return new ThrowMultipleKnifeCombatLeaderShot(Data, Attacker, Defender);
		}

		[Shot]
		private CombatShotBase MultipleProjectileCombatLeader()
		{
			return new MultipleProjectileCombatLeaderShot(Data, Attacker, Defender);
		}

		[Shot]
		private CombatShotBase BlackBoltCombatLeader()
		{
			return new BlackBoltCombatLeaderShot(Data, Attacker, Defender);
		}

		[Shot]
		private CombatShotBase WaspCombatLeader()
		{
			return new WaspCombatLeaderShot(Data, Attacker, Defender);
		}

		[Shot]
		private CombatShotBase ThanosCombatLeader()
		{
			return new ThanosCombatLeaderShot(Data, Attacker, Defender);
		}

		[Shot]
		private CombatShotBase ShockerCombatLeader()
		{
			return new ShockerCombatLeaderShot(Data, Attacker, Defender);
		}

		[Shot]
		private CombatShotBase NovaCombatLeader()
		{
			return new NovaCombatLeaderShot(Data, Attacker, Defender);
		}

		[Shot]
		private CombatShotBase HelaCombatLeader()
		{
			return new HelaSkillCombatLeader(Data, Attacker, Defender);
		}

		[Shot]
		private CombatShotBase NightmareCombatLeader()
		{
			return new NightmareCombatLeaderShot(Data, Attacker, Defender);
		}

		[Shot]
		private CombatShotBase SurturCombat()
		{
			return new SurturCombatShot(Data, Attacker, Defender);
		}

		[Shot]
		private CombatShotBase VenomCombat()
		{
			return new VenomCombatShot(Data, Attacker, Defender);
		}

		[Shot]
		private CombatShotBase VenomTentacleCombatLeader()
		{
			return new VenomTentacleCombatLeaderShot(Data, Attacker, Defender);
		}

		[Shot]
		private CombatShotBase DeathlokCombatLeader()
		{
			return new DeathlokCombatLeaderShot(Data, Attacker, Defender);
		}

		[Shot]
		private CombatShotBase UltronCombatLeader()
		{
			return new UltronCombatShot(Data, Attacker, Defender);
		}

		[Shot]
		private CombatShotBase LaserCombat()
		{
			return new LaserCombatShot(Data, Attacker, Defender);
		}

		/// <summary>
		/// The key SandManCombat has no Leader suffix but builds SandManCombatLeaderShot. Data
		/// entries must use the method name exactly as it is written here.
		/// </summary>
		[Shot]
		private CombatShotBase SandManCombat()
		{
			return new SandManCombatLeaderShot(Data, Attacker, Defender);
		}

		[Shot]
		private CombatShotBase KillMongerCombat()
		{
			return new KillMongerCombatShot(Data, Attacker, Defender);
		}

		[Shot]
		private CombatShotBase BlackPantherClawCombat()
		{
			return new BlackPantherClawCombatShot(Data, Attacker, Defender);
		}

		[Shot]
		private CombatShotBase OddBallCombatLeader()
		{
			return new OddBallCombatLeaderShot(Data, Attacker, Defender);
		}

		[Shot]
		private CombatShotBase MoonGirlCombatLeader()
		{
			return new MoonGirlCombatLeaderShot(Data, Attacker, Defender);
		}

		/// <summary>
		/// Despite its Default prefix, this is an ordinary registered key and not the fallback;
		/// only the exact name "Default" is substituted for unknown names.
		/// </summary>
		[Shot]
		private CombatShotBase DefaultSpeedLineCombat()
		{
			return new DefaultSpeedLineCombatShot(Data, Attacker, Defender);
		}

		[Shot]
		private CombatShotBase IronManLadCombatLeader()
		{
			return new IronManLadCombatLeaderShot(Data, Attacker, Defender);
		}

		[Shot]
		private CombatShotBase CommonRangeCombatLeader()
		{
			return new CommonRangeCombatLeader(Data, Attacker, Defender);
		}

		[Shot]
		private CombatShotBase KidLokiCombatLeader()
		{
			return new KidLokiCombatLeaderShot(Data, Attacker, Defender);
		}
		
		[Shot]
		private CombatShotBase GamoraBlackVoltexCombat()
		{
			return new GamoraBlackVoltexCombatShot(Data, Attacker, Defender);
		}

		[Shot]
		private CombatShotBase IronManEndGameCombatLeader()
		{
			return new IronManEndGameCombatLeaderShot(Data, Attacker, Defender);
		}

		[Shot]
		private CombatShotBase StarLordAnnihilationConquestCombatLeader()
		{
			return new StarLordAnnihilationConquestCombatLeaderShot(Data, Attacker, Defender);
		}
		
		[Shot]
		private CombatShotBase NicoMinoruCombatLeader()
		{
			return new NicoMinoruCombatLeaderShot(Data, Attacker, Defender);
		}

		[Shot]
		private CombatShotBase SpeedCombat()
		{
			return new SpeedCombatShot(Data, Attacker, Defender);
		}
		
		[Shot]
		private CombatShotBase RonanUltimateCombatLeader()
		{
			return new RonanUltimateCombatLeaderShot(Data, Attacker, Defender);
		}

		[Shot]
		private CombatShotBase GridCombatLeader()
		{
			return new GridCombatLeaderShot(Data, Attacker, Defender);
		}

		[Shot]
		private CombatShotBase BlackWidowGrayCombatLeader()
		{
			// A new presentation is added by writing a method like this one with [Shot]. The
			// constructor registers it automatically, and
			// CombatShotFactoryInformation.GetFunctionList reports its name.
			return new BlackWidowGrayCombatLeaderShot(Data, Attacker, Defender);
		}
	}
}
