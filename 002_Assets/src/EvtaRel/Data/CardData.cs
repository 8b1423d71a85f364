/*
 * Maps card rows from JSON into CardData and keeps display details in a separate CardDetailData
 * record, which SetCardDetailData copies in afterwards. The JsonIgnore properties of a card stay
 * empty until that copy runs. RelationData turns the slash-separated relation strings into lists
 * of card names, and CardTypeExt classifies card types. InfinityDeckData holds an opponent deck
 * row whose AIDeckInfo is built by InfinityDeckDataConverter.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Melvezo;

namespace EvtaRel.Data
{
	using Newtonsoft.Json;
	using Newtonsoft.Json.Converters;
	
	public static class CardTypeExt
	{
		/// <summary>
		/// Returns true for exactly two types, melee and range characters; every other CardType
		/// gives false.
		/// </summary>
		public static bool IsCharacterCard(this CardType cardType)
		{
			return (cardType == CardType.MeleeCharacterCard) || (cardType == CardType.RangeCharacterCard);
		}
	}

	/// <summary>
	/// Json.NET uses the public parameterless constructor and writes through the private setters,
	/// because each property is marked JsonProperty. After loading, an instance changes only
	/// through SetCardDetailData and the public Hash and TranslateHash setters.
	/// </summary>
	public class CardData
	{
		public CardData()
		{
		}

		[JsonProperty]
		public int uniqueId { get; private set; }

		[JsonProperty]
		public string name { get; private set; }

		[JsonProperty]
		public string originalAlias { get; private set; }

		[JsonProperty]
		public string currentAliasKey { get; private set; }

		[JsonProperty]
		public string currentAlias { get; private set; }

		[JsonProperty]
		public string realNameKey { get; private set; }

		[JsonProperty]
		public string realName { get; private set; }

		/// <summary>
		/// These keys and the Relation strings below are not read from the card JSON. They stay
		/// null until SetCardDetailData copies them from a CardDetailData.
		/// </summary>
		[JsonIgnore]
		public string summaryKey { get; private set; }

		[JsonIgnore]
		public string siteKey { get; private set; }

		[JsonIgnore]
		public string powersKey { get; private set; }

		[JsonProperty]
		public string season { get; private set; }

		[JsonProperty]
		public CardRarity rarity { get; private set; }

		/// <summary>
		/// StringEnumConverter lets the JSON give the enum member name as text, such as
		/// MeleeCharacterCard, instead of a number.
		/// </summary>
		[JsonProperty]
		[JsonConverter(typeof(StringEnumConverter))]
		public CardType cardType { get; private set; }

		[JsonProperty]
		public bool cardTestArena { get; private set; }

		[JsonProperty]
		public bool storyOnly { get; private set; }

		[JsonProperty]
		public bool minion { get; private set; }

		/// <summary>
		/// There are three trigger values, each with nine per-level variants below named
		/// triggerValueNLevelM, with N from 1 to 3 and M from 1 to 9, giving 27 level fields.
		/// </summary>
		[JsonProperty]
		public string triggerValue1 { get; private set; }

		[JsonProperty]
		public string triggerValue2 { get; private set; }

		[JsonProperty]
		public string triggerValue3 { get; private set; }

		[JsonProperty]
		public string triggerValue1Level1 { get; private set; }
		[JsonProperty]
		public string triggerValue1Level2 { get; private set; }
		[JsonProperty]
		public string triggerValue1Level3 { get; private set; }
		[JsonProperty]
		public string triggerValue1Level4 { get; private set; }
		[JsonProperty]
		public string triggerValue1Level5 { get; private set; }
		[JsonProperty]
		public string triggerValue1Level6 { get; private set; }
		[JsonProperty]
		public string triggerValue1Level7 { get; private set; }
		[JsonProperty]
		public string triggerValue1Level8 { get; private set; }
		[JsonProperty]
		public string triggerValue1Level9 { get; private set; }
		[JsonProperty]
		public string triggerValue2Level1 { get; private set; }
		[JsonProperty]
		public string triggerValue2Level2 { get; private set; }
		[JsonProperty]
		public string triggerValue2Level3 { get; private set; }
		[JsonProperty]
		public string triggerValue2Level4 { get; private set; }
		[JsonProperty]
		public string triggerValue2Level5 { get; private set; }
		[JsonProperty]
		public string triggerValue2Level6 { get; private set; }
		[JsonProperty]
		public string triggerValue2Level7 { get; private set; }
		[JsonProperty]
		public string triggerValue2Level8 { get; private set; }
		[JsonProperty]
		public string triggerValue2Level9 { get; private set; }
		[JsonProperty]
		public string triggerValue3Level1 { get; private set; }
		[JsonProperty]
		public string triggerValue3Level2 { get; private set; }
		[JsonProperty]
		public string triggerValue3Level3 { get; private set; }
		[JsonProperty]
		public string triggerValue3Level4 { get; private set; }
		[JsonProperty]
		public string triggerValue3Level5 { get; private set; }
		[JsonProperty]
		public string triggerValue3Level6 { get; private set; }
		[JsonProperty]
		public string triggerValue3Level7 { get; private set; }
		[JsonProperty]
		public string triggerValue3Level8 { get; private set; }
		[JsonProperty]
		public string triggerValue3Level9 { get; private set; }

		/// <summary>
		/// Blitz values use the same layout as the trigger values: three base values plus 27 level
		/// variants, with N from 1 to 3 and M from 1 to 9.
		/// </summary>
		[JsonProperty]
		public string blitzTriggerValue1 { get; private set; }

		[JsonProperty]
		public string blitzTriggerValue2 { get; private set; }

		[JsonProperty]
		public string blitzTriggerValue3 { get; private set; }

		[JsonProperty]
		public string blitzTriggerValue1Level1 { get; private set; }
		[JsonProperty]
		public string blitzTriggerValue1Level2 { get; private set; }
		[JsonProperty]
		public string blitzTriggerValue1Level3 { get; private set; }
		[JsonProperty]
		public string blitzTriggerValue1Level4 { get; private set; }
		[JsonProperty]
		public string blitzTriggerValue1Level5 { get; private set; }
		[JsonProperty]
		public string blitzTriggerValue1Level6 { get; private set; }
		[JsonProperty]
		public string blitzTriggerValue1Level7 { get; private set; }
		[JsonProperty]
		public string blitzTriggerValue1Level8 { get; private set; }
		[JsonProperty]
		public string blitzTriggerValue1Level9 { get; private set; }
		[JsonProperty]
		public string blitzTriggerValue2Level1 { get; private set; }
		[JsonProperty]
		public string blitzTriggerValue2Level2 { get; private set; }
		[JsonProperty]
		public string blitzTriggerValue2Level3 { get; private set; }
		[JsonProperty]
		public string blitzTriggerValue2Level4 { get; private set; }
		[JsonProperty]
		public string blitzTriggerValue2Level5 { get; private set; }
		[JsonProperty]
		public string blitzTriggerValue2Level6 { get; private set; }
		[JsonProperty]
		public string blitzTriggerValue2Level7 { get; private set; }
		[JsonProperty]
		public string blitzTriggerValue2Level8 { get; private set; }
		[JsonProperty]
		public string blitzTriggerValue2Level9 { get; private set; }
		[JsonProperty]
		public string blitzTriggerValue3Level1 { get; private set; }
		[JsonProperty]
		public string blitzTriggerValue3Level2 { get; private set; }
		[JsonProperty]
		public string blitzTriggerValue3Level3 { get; private set; }
		[JsonProperty]
		public string blitzTriggerValue3Level4 { get; private set; }
		[JsonProperty]
		public string blitzTriggerValue3Level5 { get; private set; }
		[JsonProperty]
		public string blitzTriggerValue3Level6 { get; private set; }
		[JsonProperty]
		public string blitzTriggerValue3Level7 { get; private set; }
		[JsonProperty]
		public string blitzTriggerValue3Level8 { get; private set; }
		[JsonProperty]
		public string blitzTriggerValue3Level9 { get; private set; }

		[JsonProperty]
		public string text { get; private set; }

		[JsonProperty]
		public string textKey { get; private set; }

		[JsonProperty]
		public int cost { get; private set; }

		[JsonProperty]
		public int maxCardLevel { get; private set; }

		[JsonProperty]
		public int hp { get; private set; }

		[JsonProperty]
		public int atk { get; private set; }

		[JsonProperty]
		public int slotHp { get; private set; }

		[JsonProperty]
		public int slotAtk { get; private set; }

		[JsonProperty]
		public bool useBlitz { get; private set; }

		[JsonProperty]
		public bool generateBan { get; private set; }

		[JsonProperty]
		public bool boosterBan { get; private set; }

		[JsonProperty]
		public bool usePlaceholder { get; private set; }

		[JsonIgnore]
		public string finishWordKey { get; private set; }

		[JsonProperty]
		[JsonConverter(typeof(StringEnumConverter))]
		public Progress progress { get; private set; }

		[JsonProperty]
		public string tempImage { get; private set; }

		[JsonProperty]
		public string msgKey { get; private set; }

		[JsonProperty]
		public string msg { get; private set; }

		/// <summary>
		/// The tag is nullable, so a card with no tag in the JSON keeps null instead of the first
		/// enum member. The converter reads the tag by its member name.
		/// </summary>
		[JsonProperty]
		[JsonConverter(typeof(StringEnumConverter))]
		public AbilityTag? AbilityTag { get; private set; }

		[JsonProperty]
		public string artist { get; private set; }

		/// <summary>
		/// Hash and TranslateHash are never read from JSON and have public setters, so they stay 0
		/// until other code assigns them.
		/// </summary>
		[JsonIgnore]
		public int Hash { get; set; }

		[JsonIgnore]
		public int TranslateHash { get; set; }
		
		[JsonIgnore]
		public string RelationAllies { get; private set; }

		[JsonIgnore]
		public string RelationFoes { get; private set; }

		[JsonIgnore]
		public string RelationActions { get; private set; }

		[JsonIgnore]
		public string RelationCharacters { get; private set; }

		[JsonProperty]
		public string MovieLogo { get; private set; }

		[JsonProperty]
		public bool CardTestArenaUnderConstruction { get; private set; }

		[JsonProperty]
		public string BaseCard { get; private set; }

		/// <summary>
		/// Only Common and Uncommon rarities count; every other rarity returns false.
		/// </summary>
		public bool IsPurchasableByGold()
		{
			return (rarity == CardRarity.Common) || (rarity == CardRarity.Uncommon);
		}
		
		/// <summary>
		/// Copies all eight detail fields at once and overwrites anything set by an earlier call.
		/// detailData must not be null, since its members are read without a check.
		/// </summary>
		public void SetCardDetailData(CardDetailData detailData)
		{
			finishWordKey = detailData.finishWordKey;
			summaryKey = detailData.summaryKey;
			siteKey = detailData.siteKey;
			powersKey = detailData.powersKey;
			RelationAllies = detailData.RelationAllies;
			RelationFoes = detailData.RelationFoes;
			RelationActions = detailData.RelationActions;
			RelationCharacters = detailData.RelationCharacters;
		}

		[JsonProperty]
		public string SynergyData1 { get; private set; }

		[JsonProperty]
		public string SynergyData2 { get; private set; }

		[JsonProperty]
		public string SynergyData3 { get; private set; }
	}

	/// <summary>
	/// Built from the four Relation strings of a card, with each list in the same order as its
	/// source string.
	/// </summary>
	public class RelationData
	{
		/// <summary>
		/// Each list starts empty and stays empty for any input that IsNullOrEmpty reports.
		/// readonly fixes the list references, not their contents.
		/// </summary>
		public readonly List<string> Allies = new List<string>();
		public readonly List<string> Foes = new List<string>();
		public readonly List<string> Actions = new List<string>();
		public readonly List<string> Characters = new List<string>();
		/// <summary>
		/// Each non-empty input is split on '/', and every piece passes through
		/// EnumImpl&lt;CardName&gt;.FromRawValue and back to RawValue, so each piece must be
		/// accepted by FromRawValue. For example, an allies string "X/Y" becomes two Allies
		/// entries, X then Y.
		/// </summary>
		public RelationData(string relationAllies, string relationFoes, string relationActions, string relationCharacters)
		{
			if (!relationAllies.IsNullOrEmpty())
			{
				Allies.AddRange(relationAllies.Split('/').Select(x => EnumImpl<CardName>.FromRawValue(x).RawValue));
			}

			if (!relationFoes.IsNullOrEmpty())
			{
				Foes.AddRange(relationFoes.Split('/').Select(x => EnumImpl<CardName>.FromRawValue(x).RawValue));
			}

			if (!relationActions.IsNullOrEmpty())
			{
				Actions.AddRange(relationActions.Split('/').Select(x => EnumImpl<CardName>.FromRawValue(x).RawValue));
			}

			if (!relationCharacters.IsNullOrEmpty())
			{
				Characters.AddRange(relationCharacters.Split('/').Select(x => EnumImpl<CardName>.FromRawValue(x).RawValue));
			}
		}
	}
	
	/// <summary>
	/// SetCardDetailData copies the fields of this JSON record into the matching JsonIgnore
	/// properties of CardData. The relation fields keep their slash-separated form here.
	/// </summary>
	public class CardDetailData
	{
		public CardDetailData()
		{
		}
		
		[JsonProperty]
		public string finishWordKey { get; private set; }

		[JsonProperty]
		public string summaryKey { get; private set; }

		[JsonProperty]
		public string siteKey { get; private set; }

		[JsonProperty]
		public string powersKey { get; private set; }

		[JsonProperty]
		public string RelationAllies { get; private set; }

		[JsonProperty]
		public string RelationFoes { get; private set; }

		[JsonProperty]
		public string RelationActions { get; private set; }

		[JsonProperty]
		public string RelationCharacters { get; private set; }
	}
	
	
	/// <summary>
	/// ID and OpponentLeader come from JSON. The serializer ignores AIDeckInfo, which
	/// InfinityDeckDataConverter assigns from the OpponentCardName and OpponentCardLevel keys.
	/// </summary>
	public class InfinityDeckData
	{
		[JsonProperty]
		public readonly int ID;

		[JsonProperty]
		public readonly string OpponentLeader;

		[JsonIgnore]
		public DeckInfo AIDeckInfo;
	}
}
