/*
 * Defines JSON-serialized presentation settings for character appearance, hit shake, melee and
 * ranged attack motions, projectiles and trigger overrides, with attributes that drive an editor
 * inspector (labels, value ranges, resource paths, toggle groups). Properties have private setters
 * and are filled by Newtonsoft.Json through [JsonProperty] or a [JsonConstructor]. Most types
 * offer a Clone that copies field by field, and composite types clone their parts too.
 * SelectableDataContainer adds enum-keyed lookup: a projectile entry missing from an instance's
 * own dictionary is taken from the shared default dictionary in DB.PresentationDataRepository,
 * created there if needed.
 */
using System;
using System.Collections.Generic;
using Melvezo;
using DG.Tweening;
using IxmeZa;
using EvtaRel;
using ClientMV.Attribute;
using Newtonsoft.Json;
using UnityEngine;

namespace ClientMV.Data
{
	/// <summary>
	/// Marker attribute for fields and properties; it carries no values.
	/// </summary>
	[AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
	public class VisibleTriggerAttribute : System.Attribute
	{
		public VisibleTriggerAttribute() { }
	}

	#region Character Data

	#region Character Appear

	public class CharacterAppear
	{
		/// <summary>
		/// ImageScale defaults to (0.6, 0.6, 1) when the JSON omits it; FigureRectPosition defaults
		/// to zero and is stored as a Vector2, so any z value in the JSON is dropped.
		/// </summary>
		[JsonConstructor]
		public CharacterAppear(bool useDefault, float duration, Ease fadeEase, Ease sweepEase, float delay, string effect,
		string material, Vector3? imageScale, Vector3? figureRectPosition)
		{
			UseDefault = useDefault;
			Duration = duration;
			FadeEase = fadeEase;
			SweepEase = sweepEase;
			Delay = delay;
			Material = material;
			Effect = effect;
			ImageScale = imageScale == null ? new Vector3(0.6f, 0.6f, 1f) : imageScale.Value;
			FigureRectPosition = (Vector2)(figureRectPosition == null ? Vector3.zero : figureRectPosition.Value);
		}

		/// <summary>
		/// Lets GetClone build an instance and set the private setters directly, skipping the
		/// defaulting in the JSON constructor.
		/// </summary>
		private CharacterAppear(){}
		[CustomLabel("Default값 사용")]
		[ToggleGroupBegin(ToggleActive.WhenFalse)]
		[JsonProperty]
		public bool UseDefault { get; private set; }

		[CustomLabel("시간")]
		[FloatRange(0f, 3f)]
		[JsonProperty]
		public float Duration { get; private set; }

		[CustomLabel("없어질때 Ease함수")]
		[JsonProperty, JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
		public Ease FadeEase { get; private set; }
		
		[CustomLabel("스윕효과 Ease함수")]
		[JsonProperty, JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
		public Ease SweepEase { get; private set; }
		[CustomLabel("지연 시간")]
		[FloatRange(0f, 3f)]
		[JsonProperty]
		public float Delay { get; private set; }

		[CustomLabel("이펙트 프리팹")]
		[DataDescription("BundleResources폴더 밑에 있는 Prefab 리소스만 설정해주세요.", "#aaaaaa66")]
		[JsonProperty]
		[ResourcePath(typeof(GameObject), ".prefab")]
		public string Effect { get; private set; }
		
		[CustomLabel("매터리얼")]
		[DataDescription("BundleResources폴더 밑에 있는 Prefab 리소스만 설정해주세요.", "#aaaaaa66")]
		[ResourcePath(typeof(Material), ".mat")]
		[JsonProperty]
		public string Material { get; private set; }

		[CustomLabel("생성 시 이미지 스케일")]
		[JsonProperty, JsonConverter(typeof(Vector3JsonConverter))]
		public Vector3 ImageScale { get; private set; }

		[CustomLabel("생성 시 Figure 위치")]
		[JsonProperty, JsonConverter(typeof(Vector2JsonConverter)), ToggleGroupEnd]
		public Vector2 FigureRectPosition { get; private set; }

		/// <summary>
		/// Every property is a value type or a string, so the copy can be changed without affecting
		/// this instance.
		/// </summary>
		public CharacterAppear GetClone()
		{
			CharacterAppear characterAppear = new CharacterAppear();
			characterAppear.UseDefault = UseDefault;
			characterAppear.Duration = Duration;
			characterAppear.Delay = Delay;
			characterAppear.Effect = Effect;
			characterAppear.FadeEase = FadeEase;
			characterAppear.SweepEase = SweepEase;
			characterAppear.Material = Material;
			characterAppear.ImageScale = ImageScale;
			characterAppear.FigureRectPosition = FigureRectPosition;
			return characterAppear;
		}

		/// <summary>
		/// A null or empty path counts as no effect prefab; HasMaterial applies the same rule to
		/// Material.
		/// </summary>
		public bool HasEffect()
		{
			return !string.IsNullOrEmpty(Effect);
		}

		public bool HasMaterial()
		{
			return !string.IsNullOrEmpty(Material);
		}
	}

	#endregion

	#region Character Hit Data

	public class CharacterHitData
	{
		/// <summary>
		/// Every value starts at its type default until deserialization fills it.
		/// </summary>
		public CharacterHitData()
		{

		}

		[CustomLabel("총 걸릴 시간")]
		[FloatRange(0f, 3f)]
		[JsonProperty]
		public float Duration { get; private set; }

		[CustomLabel("흔드는 강도")]
		[JsonProperty]
		public float ShakeStrength { get; private set; }

		[CustomLabel("진동수")]
		[IntRange(1, 180)]
		[JsonProperty]
		public int ShakeVibrato { get; private set; }

	}

	#endregion

	#region Melee Attack

	public class CharacterAdvanceMelee
	{
		public CharacterAdvanceMelee() { }
		[CustomLabel("전진 동작 사용")]
		[JsonProperty]
		[ToggleGroupBegin(ToggleActive.WhenTrue)]
		public bool UseAdvanceStep { get; private set; }

		[CustomLabel("전진 시간")]
		[FloatRange(0f, 3f)]
		[JsonProperty]
		public float AdvanceDuration { get; private set; }

		[CustomLabel("전진 이동 Ease함수")]
		[JsonProperty, JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
		public Ease AdvanceEase { get; private set; }

		[CustomLabel("목적지 타입")]
		[JsonProperty, JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter)), ToggleGroupEnd]
		public DestiationType DestinationType { get; private set; }

		/// <summary>
		/// The copy takes all four properties, including the toggle flag.
		/// </summary>
		public CharacterAdvanceMelee Clone()
		{
			CharacterAdvanceMelee characterAdvanceMelee = new CharacterAdvanceMelee();
			characterAdvanceMelee.UseAdvanceStep = this.UseAdvanceStep;
			characterAdvanceMelee.AdvanceDuration = this.AdvanceDuration;
			characterAdvanceMelee.AdvanceEase = this.AdvanceEase;
			characterAdvanceMelee.DestinationType = this.DestinationType;
			return characterAdvanceMelee;
		}
	}

	public class CharacterBackstep
	{
		public CharacterBackstep() { }

		[CustomLabel("사전 동작 사용")]
		[JsonProperty]
		[ToggleGroupBegin(ToggleActive.WhenTrue)]
		public bool UseBackstep { get; private set; }

		[CustomLabel("사전 동작 시간")]
		[FloatRange(0f, 3f)]
		[JsonProperty]
		public float BackstepDuration { get; private set; }

		[CustomLabel("사전 동작 이동 Ease함수")]
		[JsonProperty, JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
		public Ease BackstepEase { get; private set; }

		[CustomLabel("사전 동작 거리")]
		[JsonProperty]
		public float BackstepDistance { get; private set; }

		[CustomLabel("사전 동작 타입")]
		[JsonProperty, ToggleGroupEnd, JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
		public BackstepType BackstepType { get; private set; }

		public CharacterBackstep Clone()
		{
			CharacterBackstep characterBackstep = new CharacterBackstep();
			characterBackstep.UseBackstep = this.UseBackstep;
			characterBackstep.BackstepDuration = this.BackstepDuration;
			characterBackstep.BackstepEase = this.BackstepEase;
			characterBackstep.BackstepDistance = this.BackstepDistance;
			characterBackstep.BackstepType = this.BackstepType;
			return characterBackstep;
		}
	}

	public class CharacterReturn
	{
		public CharacterReturn() { }
		[CustomLabel("귀환 전 대기시간")]
		[FloatRange(0f, 3f)]
		[JsonProperty]
		public float ReturnWaitDuration { get; private set; }

		[CustomLabel("귀환 시간")]
		[FloatRange(0f, 3f)]
		[JsonProperty]
		public float ReturnDuration { get; private set; }

		[CustomLabel("귀환 Ease함수")]
		[JsonProperty, JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
		public Ease ReturnEase { get; private set; }

		public CharacterReturn Clone()
		{
			CharacterReturn characterReturn = new CharacterReturn();
			characterReturn.ReturnWaitDuration = this.ReturnWaitDuration;
			characterReturn.ReturnDuration = this.ReturnDuration;
			characterReturn.ReturnEase = this.ReturnEase;
			return characterReturn;
		}
	}

	#endregion

	#region Range Attack

	public class CharacterAdvanceRange
	{
		public CharacterAdvanceRange() { }
		[CustomLabel("사격 동작 시간")]
		[FloatRange(0f, 3f)]
		[JsonProperty]
		public float FireActionDuration { get; private set; }

		[CustomLabel("사격 동작 이징")]
		[JsonProperty, JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
		public Ease FireActionEase { get; private set; }

		[CustomLabel("사전 동작 거리")]
		[JsonProperty]
		public float FireActionDistance { get; private set; }

		[CustomLabel("사격 타입")]
		[JsonProperty, JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
		public FireAction FireActionType { get; private set; }

		[CustomLabel("발사 타이밍")]
		[JsonProperty, JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
		public FireTiming FireTiming { get; private set; }

	}

	#endregion

	#region Melee Motion Data

	public class MeleeAttack
	{
		/// <summary>
		/// Starts with UseDefault on and non-null parts, which Clone relies on because it calls
		/// Clone on each part.
		/// </summary>
		public MeleeAttack()
		{
			UseDefault = true;
			Backstep = new CharacterBackstep();
			Advance = new CharacterAdvanceMelee();
			Return = new CharacterReturn();
		}
		[CustomLabel("Default값 사용")]
		[JsonProperty]
		[ToggleGroupBegin(ToggleActive.WhenFalse)]
		public bool UseDefault { get; private set; }

		[LineHeaderAttribute("캐릭터 사전 동작", false, "#B4B4B499", "#ffffff20")]
		[JsonProperty]
		public CharacterBackstep Backstep { get; private set; }

		[LineHeaderAttribute("캐릭터 전진", false, "#B4B4B499", "#ffffff20")]
		[JsonProperty]
		public CharacterAdvanceMelee Advance { get; private set; }

		[LineHeaderAttribute("캐릭터 복귀", false, "#B4B4B499", "#ffffff20")]
		[JsonProperty, ToggleGroupEnd]
		public CharacterReturn Return { get; private set; }

		/// <summary>
		/// Deep copy: the backstep, advance and return parts are cloned, not shared.
		/// </summary>
		public MeleeAttack Clone()
		{
			MeleeAttack meleeAttack = new MeleeAttack();
			meleeAttack.UseDefault = this.UseDefault;
			meleeAttack.Backstep = this.Backstep.Clone();
			meleeAttack.Advance = this.Advance.Clone();
			meleeAttack.Return = this.Return.Clone();
			return meleeAttack;
		}
	}

	#endregion

	#region Range Motion Data

	/// <summary>
	/// Same layout as MeleeAttack, but the middle phase is a firing motion (CharacterAdvanceRange),
	/// not a melee advance.
	/// </summary>
	public class RangeAttack
	{
		public RangeAttack()
		{
			UseDefault = true;
			Backstep = new CharacterBackstep();
			Advance = new CharacterAdvanceRange();
			Return = new CharacterReturn();
		}
		[CustomLabel("Default값 사용")]
		[JsonProperty]
		[ToggleGroupBegin(ToggleActive.WhenFalse)]
		public bool UseDefault { get; private set; }

		[LineHeaderAttribute("캐릭터 사전 동작", false, "#B4B4B499", "#ffffff20")]
		[JsonProperty]
		public CharacterBackstep Backstep { get; private set; }

		[LineHeaderAttribute("캐릭터 사격 모션", false, "#B4B4B499", "#ffffff20")]
		[JsonProperty]
		public CharacterAdvanceRange Advance { get; private set; }

		[LineHeaderAttribute("캐릭터 후퇴", false, "#B4B4B499", "#ffffff20")]
		[JsonProperty, ToggleGroupEnd]
		public CharacterReturn Return { get; private set; }
	}

	/// <summary>
	/// Both attacks stay null unless deserialization supplies them, because the constructor sets
	/// nothing.
	/// </summary>
	public class RangeMotionData
	{
		public RangeMotionData() { }

		[CustomLabel("Default값 사용")]
		[JsonProperty]
		[ToggleGroupBegin(ToggleActive.WhenFalse)]
		public bool UseDefault { get; private set; }

		[LineHeaderAttribute("리더 원거리 공격 (일반)", false, "#B4B4B499", "#ffffff20")]
		[JsonProperty]
		public RangeAttack CommonLeaderRangeAttack { get; private set; }


		[LineHeaderAttribute("리더 원거리 공격 (막타)", false, "#B4B4B499", "#ffffff20")]
		[JsonProperty, ToggleGroupEnd]
		public RangeAttack FinalLeaderRangeAttack { get; private set; }
	}

	#endregion

	#endregion

	#region Projectile Data

	/// <summary>
	/// Enum-keyed container with a fallback: subclasses supply their own dictionary and a shared
	/// default dictionary, and GetData reads the first and falls back to the second.
	/// </summary>
	public abstract class SelectableDataContainer<TEnum, TData>
	{
		protected abstract Dictionary<TEnum, TData> GetDictioanry();
		protected abstract Dictionary<TEnum, TData> GetDefaultDictioanry();

		protected SelectableDataContainer() { }

		/// <summary>
		/// Input must match an enum member name exactly; for example "Foo", when no such member
		/// exists, yields defaultValue.
		/// </summary>
		protected TEnum TryToParse(string enumStr, TEnum defaultValue)
		{
			var result = defaultValue;
			if (Enum.IsDefined(typeof(TEnum), enumStr))
			{
				result = (TEnum)Enum.Parse(typeof(TEnum), enumStr);
			}

			return result;
		}

		/// <summary>
		/// Keys that don't name a defined enum member are dropped, and a null input gives an empty
		/// dictionary.
		/// </summary>
		protected Dictionary<TEnum, TData> TryToParseDictionary(Dictionary<string, TData> dictionary)
		{
			Dictionary<TEnum, TData> resultDictionary = new Dictionary<TEnum, TData>();
			if (dictionary != null)
			{
				foreach (var key in dictionary.Keys)
				{
					if (Enum.IsDefined(typeof(TEnum), key))
					{
						var enumValue = (TEnum)Enum.Parse(typeof(TEnum), key);
						resultDictionary[enumValue] = dictionary[key];
					}
				}
			}

			return resultDictionary;
		}

		/// <summary>
		/// If the entry is missing from both dictionaries, a new TData is created and stored in the
		/// default dictionary, so later calls get that same instance. With ifDefaultRestore, that
		/// default instance itself, not a copy, is also put into this container's dictionary.
		/// </summary>
		public TData GetData(TEnum type, bool ifDefaultRestore = false)
		{
			var dictionary = GetDictioanry();
			TData data;
			if (dictionary.ContainsKey(type))
			{
				data = dictionary[type];
			}
			else
			{
				var defaultDictionary = GetDefaultDictioanry();
				if (!defaultDictionary.ContainsKey(type))
					defaultDictionary[type] = Activator.CreateInstance<TData>();
				data = defaultDictionary[type];
				if (ifDefaultRestore)
					dictionary[type] = data;
			}

			return data;
		}
	}

	public class ProjectileData : SelectableDataContainer<ProjectileType, ProjectileBaseData>
	{
		/// <summary>
		/// Starts on ProjectileType.Default with an empty per-type dictionary.
		/// </summary>
		public ProjectileData()
		{
			ProjectileType = ProjectileType.Default;
			ProjectileDictionary = new Dictionary<ProjectileType, ProjectileBaseData>();
		}
		/// <summary>
		/// An unknown projectileType string falls back to ProjectileType.Default, and dictionary
		/// entries with unknown type names are discarded.
		/// </summary>
		[JsonConstructor]
		public ProjectileData(string projectileType, Dictionary<string, ProjectileBaseData> projectileDictionary)
		{
			ProjectileType = TryToParse(projectileType, ProjectileType.Default);
			ProjectileDictionary = TryToParseDictionary(projectileDictionary);
		}

		[CustomLabel("원거리 캐릭터 타입")]
		[JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
		public ProjectileType ProjectileType { get; private set; }

		[Visible("")]
		[JsonProperty]
		public Dictionary<ProjectileType, ProjectileBaseData> ProjectileDictionary { get; private set; }

		[LineHeaderAttribute("현재 원거리 데이터", false, "#B4B4B499", "#ffffff20")]
		[ToggleGroupEnd, JsonIgnore]
		public ProjectileBaseData CurrentProjectileData
		{
			get
			{
				if (!ProjectileDictionary.ContainsKey(ProjectileType))
					ProjectileDictionary[ProjectileType] = GetData(ProjectileType).Clone();
				return ProjectileDictionary[ProjectileType];
			}
			set
			{
				// The setter replaces the entry for whichever ProjectileType is current at the
				// time of the call.
				ProjectileDictionary[ProjectileType] = value;
			}
		}

		protected override Dictionary<ProjectileType, ProjectileBaseData> GetDictioanry()
		{
			return ProjectileDictionary;
		}

		/// <summary>
		/// Defaults come from the ProjectileData held by the presentation data repository, so that
		/// repository must be loaded before a lookup falls through to it.
		/// </summary>
		protected override Dictionary<ProjectileType, ProjectileBaseData> GetDefaultDictioanry()
		{
			var presentationData = DB.PresentationDataRepository.Data.ProjectileData;
			return presentationData.ProjectileDictionary;
		}

		/// <summary>
		/// Each entry is cloned, so the copy and the source don't share ProjectileBaseData objects.
		/// </summary>
		public ProjectileData Clone()
		{
			ProjectileData projectileData = new ProjectileData();
			projectileData.ProjectileType = this.ProjectileType;
			foreach (var dataKey in ProjectileDictionary.Keys)
			{
				projectileData.ProjectileDictionary[dataKey] = ProjectileDictionary[dataKey].Clone();
			}
			return projectileData;
		}
	}

	public class ProjectileBaseData
	{
		/// <summary>
		/// The dictionaries are created up front so Clone can iterate them on an instance that was
		/// never deserialized.
		/// </summary>
		public ProjectileBaseData()
		{
			UseDefault = true;
			ColorVariation = string.Empty;
			Duration = 0f;
			ProjectilePrefab = string.Empty;
			FloatData = new Dictionary<string, float>();
			EaseData = new Dictionary<string, Ease>();
		}

		[CustomLabel("Default값 사용")]
		[JsonProperty]
		[ToggleGroupBegin(ToggleActive.WhenFalse)]
		public bool UseDefault { get; private set; }

		[CustomLabel("총 걸릴 시간")]
		[FloatRange(0f, 3f)]
		[JsonProperty]
		public float Duration { get; private set; }

		[CustomLabel("투사체 프리팹")]
		[JsonProperty]
		[ResourcePath(typeof(GameObject), ".prefab")]
		public string ProjectilePrefab { get; private set; }

		[CustomLabel("투사체 컬러")]
		[JsonProperty]
		public string ColorVariation { get; private set; }

		[CustomLabel("투사체 float 데이터")]
		[JsonProperty]
		public Dictionary<string, float> FloatData { get; private set; }

		[CustomLabel("투사체 이징 데이터")]
		[JsonProperty, ToggleGroupEnd]
		public Dictionary<string, Ease> EaseData { get; private set; }

		/// <summary>
		/// FloatData and EaseData are copied entry by entry into the new instance's own
		/// dictionaries, so changing one object's maps does not affect the other's.
		/// </summary>
		public ProjectileBaseData Clone()
		{
			ProjectileBaseData projectileData = new ProjectileBaseData();
			projectileData.UseDefault = UseDefault;
			projectileData.Duration = Duration;
			projectileData.ColorVariation = ColorVariation;
			projectileData.ProjectilePrefab = ProjectilePrefab;
			foreach (var key in FloatData.Keys)
			{
				projectileData.FloatData[key] = FloatData[key];
			}

			foreach (var key in EaseData.Keys)
			{
				projectileData.EaseData[key] = EaseData[key];
			}
			return projectileData;
		}
	}

	#endregion

	#region Trigger Data

	public class TriggerDataOverride
	{
		/// <summary>
		/// Null sources are replaced with fresh ones. UseDefault is not a constructor parameter, so
		/// it is set afterwards from the JSON, and if the JSON omits it, it stays false, unlike the
		/// parameterless constructor, which sets it to true.
		/// </summary>
		[JsonConstructor]
		public TriggerDataOverride(TriggerDataSource triggerTimingOverride, TriggerDataSource triggerEasingOverride, TriggerDataSource triggerPrefabOverride)
		{
			TriggerTimingOverride = triggerTimingOverride ?? new TriggerDataSource();
			TriggerEasingOverride = triggerEasingOverride ?? new TriggerDataSource();
			TriggerPrefabOverride = triggerPrefabOverride ?? new TriggerDataSource();
		}

		/// <summary>
		/// Used when the object is created in code rather than read from JSON; it starts with the
		/// flag on and three fresh sources.
		/// </summary>
		public TriggerDataOverride()
		{
			UseDefault = true;
			TriggerTimingOverride = new TriggerDataSource();
			TriggerEasingOverride = new TriggerDataSource();
			TriggerPrefabOverride = new TriggerDataSource();
		}

		[CustomLabel("사용 안함")]
		[JsonProperty]
		[ToggleGroupBegin(ToggleActive.WhenFalse)]
		public bool UseDefault { get; private set; }

		[LineHeaderAttribute("타이밍 불러오기", false, "#B4B4B499", "#ffffff20")]
		[JsonProperty]
		public TriggerDataSource TriggerTimingOverride { get; private set; }

		[LineHeaderAttribute("이징 불러오기", false, "#B4B4B499", "#ffffff20")]
		[JsonProperty]
		public TriggerDataSource TriggerEasingOverride { get; private set; }

		[LineHeaderAttribute("프리팹 불러오기", false, "#B4B4B499", "#ffffff20")]
		[JsonProperty, ToggleGroupEnd]
		public TriggerDataSource TriggerPrefabOverride { get; private set; }
	}

	public class TriggerDataSource
	{
		/// <summary>
		/// Defaults to UseDefault on and an empty SourceName.
		/// </summary>
		public TriggerDataSource()
		{
			UseDefault = true;
			SourceName = string.Empty;
		}
		[CustomLabel("사용 안함")]
		[JsonProperty]
		[ToggleGroupBegin(ToggleActive.WhenFalse)]
		public bool UseDefault { get; private set; }

		[CustomLabel("연출 명세서 이름")]
		[JsonProperty]
		[UseCardNameSearchPopup]
		public string SourceName { get; private set; }
	}

	#endregion
}
