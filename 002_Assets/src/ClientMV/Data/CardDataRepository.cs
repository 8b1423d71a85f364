/*
 * Loads every card definition and its detail data from bundled JSON, then serves card data, name
 * lists, and per-card presentation and view data to the client. Reset builds the card table, the
 * relation table and the content hashes, and it must run before any lookup; the constructor calls
 * it. View, face, box-offset, attack-offset and presentation data load lazily per card name into
 * name-keyed caches. Fallback objects are cached as well, so a missing asset is requested only
 * once. ClearCaches drops those caches but keeps the card table and the trigger and combat name
 * lists.
 */
#pragma warning disable 0168, 0219, 0414
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Melvezo;
using System.Text;
using ClientMV.AssetBundle;
using EvtaRel;
using EvtaRel.Data;
using IxmeZa;

namespace ClientMV.Data
{
	public class CardDataRepository : ICardFactory
	{
		// Private Fields
		private Dictionary<CardName, CardData> cardDataTable;
		/// <summary>
		/// The outer key is the card name and the inner key is the CardViewType name as text, such
		/// as "Hand". An empty inner dictionary marks a card that has no view asset.
		/// </summary>
		private Dictionary<string, Dictionary<string, CardViewData>> viewDataCache;
		private Dictionary<string, CardViewFaceData> faceDataCache;
		private Dictionary<string, CharacterBoxOffsetData> characterBoxOffsetDataCache;
		private Dictionary<string, BattleLineAttackOffsetData> battleLineAttackOffsetDataCache;
		private Dictionary<string, CardPresentationData> presentationDataCache;
		/// <summary>
		/// One shared instance is returned for the default name and for every card whose own
		/// presentation file does not load, so any change to it reaches all of those cards.
		/// </summary>
		private CardPresentationData defaultCardPresentationData;
		private Dictionary<string, TriggerPresentationData> triggerPresentationDataCache;
		/// <summary>
		/// Entries are also removed at runtime when their file fails to load.
		/// </summary>
		private List<string> triggerPresentationTable; // 서버에 있는 Presentation Folder 소속 File 들의 이름 목록. 실제 파일을 로드할 수 있는지는 체크하지 않음.
		private List<string> combatPresentationTable; // 서버에 있는 Presentation Folder 소속 File 들의 이름 목록. 실제 파일을 로드할 수 있는지는 체크하지 않음.
		private Dictionary<string, RelationData> relationDataTable;
		/// <summary>
		/// Replaced by a new BattleLineAttackParameter when its file yields null.
		/// </summary>
		private BattleLineAttackParameter battleLineAttackParameter;

		// Constructors
		public CardDataRepository()
		{
			Reset();
		}

		// Public Methods
		public void Reset()
		{
			cardDataTable = new Dictionary<CardName, CardData>();
			viewDataCache = new Dictionary<string, Dictionary<string, CardViewData>>();
			faceDataCache = new Dictionary<string, CardViewFaceData>();
			characterBoxOffsetDataCache = new Dictionary<string, CharacterBoxOffsetData>();
			presentationDataCache = new Dictionary<string, CardPresentationData>();
			triggerPresentationDataCache = new Dictionary<string, TriggerPresentationData>();
			battleLineAttackOffsetDataCache = new Dictionary<string, BattleLineAttackOffsetData>();

			// Loaded before the card tables so that it is in place for any presentation lookup
			// that falls back to it.
			defaultCardPresentationData = BundleResources.LoadJson<CardPresentationData>("Data/DefaultCardPresentationData");

			cardDataTable = BundleResources.LoadEncodedJson<Dictionary<CardName, CardData>>("Data/CardData");
			Dictionary<CardName, CardDetailData> cardDetailData = BundleResources.LoadEncodedJson<Dictionary<CardName, CardDetailData>>("Data/CardDetailData");
			// Only detail entries whose card already exists in the table are merged; the others
			// are ignored.
			foreach (CardName name in cardDetailData.Keys)
			{
				if (cardDataTable.ContainsKey(name) == true)
				{
					cardDataTable[name].SetCardDetailData(cardDetailData[name]);
				}
			}
			triggerPresentationTable = BundleResources.LoadJson<List<string>>("Data/TriggerPresentationData");
			combatPresentationTable = BundleResources.LoadJson<List<string>>("Data/CombatPresentationData");
			battleLineAttackParameter = BundleResources.LoadJson<BattleLineAttackParameter>("Data/BattleLineAttackParameter") ?? new BattleLineAttackParameter();

			// Keyed by the raw card name string rather than CardName, so GetRelationData takes
			// plain names.
			relationDataTable = cardDataTable.ToDictionary(x => x.Key.RawValue, x => new RelationData(x.Value.RelationAllies, x.Value.RelationFoes, x.Value.RelationActions, x.Value.RelationCharacters));

			foreach (CardData cardData in cardDataTable.Values)
			{
				// Each card is serialized after its detail data has been merged, so the hash
				// reflects that state; cards with equal serialized JSON get equal hashes.
				cardData.Hash = JsonConvert.SerializeObject(cardData).GetHashCode();
			}
		}

		/// <summary>
		/// Reset does not set TranslateHash, and the value depends on the current translations, so
		/// run this again after translations change.
		/// </summary>
		public void UpdateTranslateHash()
		{
			foreach (CardData cardData in cardDataTable.Values)
			{
				cardData.TranslateHash = GetTranslateHash(cardData);
			}
		}

		/// <summary>
		/// Concatenates the translated text of every public CardData property whose name ends in
		/// "Key", then hashes the result. A non-string property with such a name passes null to
		/// TranslateText.
		/// </summary>
		private int GetTranslateHash(CardData cardData)
		{
			StringBuilder builder = new StringBuilder();
			PropertyInfo[] properties = typeof(CardData).GetProperties();
			foreach(PropertyInfo property in properties)
			{
				if(property.Name.EndsWith("Key") == true)
				{
					string key = property.GetValue(cardData) as string;
					builder.Append(DB.LocalizationDataRepository.TranslateText(key));
				}
			}
			return builder.ToString().GetHashCode();
		}

		public void ClearCaches()
		{
			// Recreating the dictionaries also drops cached fallbacks, so the next lookup for each
			// name goes back to the bundles.
			viewDataCache = new Dictionary<string, Dictionary<string, CardViewData>>();
			faceDataCache = new Dictionary<string, CardViewFaceData>();
			characterBoxOffsetDataCache = new Dictionary<string, CharacterBoxOffsetData>();
			presentationDataCache = new Dictionary<string, CardPresentationData>();
			triggerPresentationDataCache = new Dictionary<string, TriggerPresentationData>();
			battleLineAttackOffsetDataCache = new Dictionary<string, BattleLineAttackOffsetData>();
			// Reloaded so that later fallbacks use a fresh default; presentation data handed out
			// earlier keeps the old instance.
			defaultCardPresentationData = BundleResources.LoadJson<CardPresentationData>("Data/DefaultCardPresentationData");
		}

		public List<CardData> GetAllCard()
		{
			return cardDataTable.Values.ToList();
		}

		public List<string> GetAllCardNames()
		{
			var Names = new List<string>();
			foreach (CardName cardName in cardDataTable.Keys)
			{
				Names.Add(cardName.RawValue);
			}

			return Names;
		}

		public List<string> GetAllCharacterCardNames()
		{
			var Names = new List<string>();
			foreach (var cardData in cardDataTable)
			{
				if (cardData.Value.cardType == CardType.MeleeCharacterCard ||
					cardData.Value.cardType == CardType.RangeCharacterCard)
				{
					Names.Add(cardData.Key.RawValue);
				}
			}

			return Names;
		}

		public List<string> GetAllActionCardNames()
		{
			var Names = new List<string>();
			foreach (var cardData in cardDataTable)
			{
				if (cardData.Value.cardType == CardType.EventCard)
				{
					Names.Add(cardData.Key.RawValue);
				}
			}

			return Names;
		}

		public List<string> GetAllTestArenaCardNames()
		{
			// Returns cardData.name, not the dictionary key's RawValue that the loops above use.
			return cardDataTable.Values.Where((cardData) => cardData.cardTestArena).Select((cardData) => cardData.name).ToList();
		}

		public List<string> GetAllBlitzCardNames()
		{
			return cardDataTable.Values.Where((cardData) => cardData.useBlitz).Select((cardData) => cardData.name).ToList();
		}

		public List<string> GetAllCardNamesbyProgress(Progress progress)
		{
			// Story-only cards are excluded even when their progress matches.
			List<string> progressCards = cardDataTable.Values.Where((x) => (!x.storyOnly && x.progress == progress)).Select((x) => x.name).ToList();

			return progressCards;
		}

		public List<string> GetAllLocalizedCardNames()
		{
			var Names = new List<string>();
			foreach (var cardData in cardDataTable)
			{
				var aliasKey = DB.LocalizationDataRepository.TranslateText(cardData.Value.currentAliasKey);
				var cardName = cardData.Key.RawValue;

				// Joins the translated alias and the raw name with a colon; for example, alias
				// text "Knight" with raw name "Card01" gives "Knight:Card01".
				var value = aliasKey + ":" + cardName;
				Names.Add(value);
			}

			return Names;
		}

		public List<string> GetAllLocalizedCharacterCardNames()
		{
			var Names = new List<string>();
			foreach (var cardData in cardDataTable)
			{
				if (cardData.Value.cardType == CardType.MeleeCharacterCard ||
					cardData.Value.cardType == CardType.RangeCharacterCard)
				{
					var aliasKey = DB.LocalizationDataRepository.TranslateText(cardData.Value.currentAliasKey);
					var cardName = cardData.Key.RawValue;

					var value = aliasKey + ":" + cardName;
					Names.Add(value);
				}
			}
			return Names;
		}

		public string GetDefaultCardName(string intendedCardName)
		{
			// Names unknown to CardName resolve to the Dummy entry through GetCardData, so their
			// result follows the Dummy card's type.
			var cardData = GetCardData(intendedCardName);
			if (cardData.cardType == CardType.EventCard)
			{
				return "ActionTbdDummy";
			}
			return "Dummy";
		}

		public Card CreateCard(string name)
		{
			// Indexes the table directly, so a name missing from the table throws
			// KeyNotFoundException instead of falling back to Dummy.
			CardData cardData = cardDataTable[CardName.FromRawValue(name)];
			// Each lookup below may load the card's view asset on first use and fills its own
			// cache.
			CardPresentationData cardPresentationData = GetCardPresentationData(name);
			CardViewData cardDetailViewData = FindCardDetailViewData(name);
			CardViewData cardDepthMeshDetailViewData = FindCardDepthMeshDetailViewData(name);
			CardViewData cardHandViewData = FindCardHandViewData(name);
			CardViewData cardCompactViewData = FindCardCompactViewData(name);
			CardViewData cardIllustViewData = FindCardIllustViewData(name);
			CardViewFaceData cardViewFaceData = FindCardViewFaceData(name);
			CardViewData cardLeaderViewData = FindCardLeaderViewData(name);
			CharacterBoxOffsetData characterBoxOffsetData = FindCharacterBoxOffsetData(name);
			BattleLineAttackOffsetData battleLineAttackOffsetData = FindBattleLineAttackOffsetData(name);
			return new Card(cardData, cardPresentationData, cardDetailViewData, cardDepthMeshDetailViewData, cardHandViewData, cardCompactViewData, cardIllustViewData, cardViewFaceData, cardLeaderViewData, characterBoxOffsetData, battleLineAttackOffsetData);
		}

		public CardDesc CreateRandomCharacterCard_Dev(PlayerNo playerNo, int cardID = 0, int level = 0)
		{
			Dictionary<string, CardData> CharacterCardTable = new Dictionary<string, CardData>();
			foreach (var cardData in cardDataTable)
			{
				if(cardData.Value.cardType.IsCharacterCard())
				{
					CharacterCardTable[cardData.Key.RawValue] = cardData.Value;
				}
			}

			// Random.Range with int bounds excludes the upper bound, so the index lies in
			// 0..Count-1. When no card matches, Count is 0 and keys[0] throws
			// ArgumentOutOfRangeException.
			List<String> keys = new List<string>(CharacterCardTable.Keys);
			string keyName = keys[UnityEngine.Random.Range(0, keys.Count)];
			return new CardDesc(keyName, cardID, level, playerNo, CharacterCardTable[keyName].cost);
		}

		public CardDesc CreateRandomActionCard_Dev(PlayerNo playerNo, int cardID = 0, int level = 0)
		{
			Dictionary<string, CardData> ActionCardTable = new Dictionary<string, CardData>();
			foreach (var cardData in cardDataTable)
			{
				if (cardData.Value.cardType == CardType.EventCard)
				{
					ActionCardTable[cardData.Key.RawValue] = cardData.Value;
				}
			}

			List<String> keys = new List<string>(ActionCardTable.Keys);
			// Same draw as in CreateRandomCharacterCard_Dev, with the same behaviour when there
			// are no event cards.
			string keyName = keys[UnityEngine.Random.Range(0, keys.Count)];
			return new CardDesc(keyName, cardID, level, playerNo, ActionCardTable[keyName].cost);
		}

		public CardDesc CreateRandomCard_Dev(PlayerNo playerNo, int cardID = 0, int level = 0)
		{
			Dictionary<string, CardData> CardTable = new Dictionary<string, CardData>();
			foreach (var cardData in cardDataTable)
			{
				// Every card type except LeaderCard is eligible.
				if(cardData.Value.cardType != CardType.LeaderCard)
				{
					CardTable[cardData.Key.RawValue] = cardData.Value;
				}
			}

			List<String> keys = new List<string>(CardTable.Keys);
			string keyName = keys[UnityEngine.Random.Range(0, keys.Count)];
			return new CardDesc(keyName, cardID, level, playerNo, CardTable[keyName].cost);
		}

		public CardData GetCardData(string name)
		{
			// Only names rejected by CardName.HasValue fall back to the Dummy entry; an accepted
			// name that is absent from the table still throws.
			if (CardName.HasValue(name) == true)
				return cardDataTable[CardName.FromRawValue(name)];
			else
				return cardDataTable[CardName.FromRawValue("Dummy")];
		}

		public CardPresentationData GetCardPresentationData(string name)
		{
			// Null, empty, and "default" in any letter case skip the cache and return the shared
			// default.
			if (name.IsNullOrEmpty() == true || name.ToUpper() == "DEFAULT")
			{
				return defaultCardPresentationData;
			}
			CardPresentationData presentationData = null;
			if (presentationDataCache.TryGetValue(name, out presentationData) == false)
			{
				presentationData = BundleResources.LoadJson<CardPresentationData>("Data/Presentation/Card/" + name);
				// A failed load is cached as the default, so the file is requested once per name
				// until ClearCaches runs.
				presentationData = presentationData ?? defaultCardPresentationData;
				presentationDataCache[name] = presentationData;
			}
			return presentationData;
		}

		public TriggerPresentationData GetTriggerPresentationData(string presName)
		{
			// A name outside the list returns null without touching the bundles.
			if ( triggerPresentationTable.Contains( presName ) == false )
			{
				return null;
			}

			TriggerPresentationData returnValue = null;
			if ( triggerPresentationDataCache.TryGetValue( presName, out returnValue ) == false )
			{
				var presPath = "Data/Presentation/Trigger/" + presName;
				returnValue = BundleResources.LoadJson<TriggerPresentationData>( presPath );
				if ( returnValue != null )
				{
					triggerPresentationDataCache[ presName ] = returnValue;
				}
				else
				{
					// Removing a name whose load failed makes later calls stop at the Contains
					// check, so each file is tried only once. GetAllTriggerPresNames then stops
					// listing that name.
					triggerPresentationTable.Remove( presName );
				}
			}
			return returnValue;
		}

		public List<string> GetAllTriggerPresNames()
		{
			// Returns the live list, so callers see later removals, and any change they make
			// alters lookups.
			return triggerPresentationTable;
		}

		public CombatPresentationData GetCombatPresentationData( string presName )
		{
			if ( combatPresentationTable.Contains( presName ) == false )
			{
				return null;
			}

			// Nothing is cached here; every call reloads the file.
			var presPath = "Data/Presentation/Combat/" + presName;
			return BundleResources.LoadJson<CombatPresentationData>( presPath );
		}

		public List<string> GetAllCombatPresNames()
		{
			return combatPresentationTable;
		}

		public CardViewData FindCardDetailViewData(string name)
		{
			return FindCardViewData(name, CardViewType.Detail);
		}

		public CardViewData FindCardDepthMeshDetailViewData(string name)
		{
			return FindCardViewData(name, CardViewType.DepthMeshDetail);
		}

		public CardViewData FindCardHandViewData(string name)
		{
			return FindCardViewData(name, CardViewType.Hand);
		}

		public CardViewData FindCardCompactViewData(string name)
		{
			return FindCardViewData(name, CardViewType.Compact);
		}

		public CardViewData FindCardIllustViewData(string name)
		{
			return FindCardViewData(name, CardViewType.Illust);
		}

		public CardViewData FindCardLeaderViewData(string name)
		{
			return FindCardViewData(name, CardViewType.Leader);
		}

		public CardViewData FindCardViewData(string name, CardViewType type)
		{
			// Blitz view types share the data of their normal counterparts; for example,
			// BlitzCompact reads the "Compact" entry.
			if (type == CardViewType.BlitzCompact)
			{
				type = CardViewType.Compact;
			}
			else if(type == CardViewType.BlitzHand)
			{
				type = CardViewType.Hand;
			}
			CardViewData resultData = null;
			if (viewDataCache.TryGetValue(name, out var dataSet) == false)
			{
				// Each Find method loads the container on its own, so one card's asset may be
				// loaded once per cache.
				var container = AssetBundleManager.LoadCardViewData(name);
				if (container != null)
				{
					dataSet = container.CardViewDataSet;
				}
				// Caching an empty dictionary when no asset exists stops repeated load attempts
				// for that name.
				dataSet = dataSet ?? new Dictionary<string, CardViewData>();
				viewDataCache[name] = dataSet;
				foreach(var key in dataSet.Keys)
				{
					// Hashes are computed once, when the set is first loaded.
					dataSet[key].Hash = JsonConvert.SerializeObject(dataSet[key]).GetHashCode();
				}
			}
			dataSet.TryGetValue(type.ToString(), out resultData);
			// The fallback for a missing view type is built with the remapped type and is not
			// cached, so each call returns a new instance.
			resultData = resultData ?? new CardViewData(name, type);
			return resultData;
		}

		public CardViewFaceData FindCardViewFaceData(string name)
		{
			CardViewFaceData resultData = null;
			if (faceDataCache.TryGetValue(name, out resultData) == false)
			{
				var container = AssetBundleManager.LoadCardViewData(name);
				if (container != null)
				{
					resultData = container.Face;
				}
				// Unlike a missing view type, a fallback face object is cached, so repeated calls
				// return the same instance.
				resultData = resultData ?? new CardViewFaceData(name);
				faceDataCache[name] = resultData;
			}
			return resultData;
		}

		public CharacterBoxOffsetData FindCharacterBoxOffsetData(string name)
		{
			CharacterBoxOffsetData resultData = null;
			// "Me" is replaced by the player's avatar name before the cache lookup, so the cache
			// is keyed by the resolved name.
			if (name.Equals("Me"))
				AssetBundleManager.FindPlayerAvatarName(ref name);
			if (characterBoxOffsetDataCache.TryGetValue(name, out resultData) == false)
			{
				var container = AssetBundleManager.LoadCardViewData(name);
				if (container != null)
				{
					resultData = container.CharacterBoxOffset;
				}
				resultData = resultData ?? new CharacterBoxOffsetData(name);
				characterBoxOffsetDataCache[name] = resultData;
			}
			return resultData;
		}

		public BattleLineAttackOffsetData FindBattleLineAttackOffsetData(string name)
		{
			BattleLineAttackOffsetData resultData = null;
			if (battleLineAttackOffsetDataCache.TryGetValue(name, out resultData) == false)
			{
				var container = AssetBundleManager.LoadCardViewData(name);
				if (container != null)
				{
					resultData = container.BattleLineAttackOffset;
				}
				resultData = resultData ?? new BattleLineAttackOffsetData(name);
				battleLineAttackOffsetDataCache[name] = resultData;
			}
			return resultData;
		}

		public BattleLineAttackCutOffset FindBattleLineAttackCutOffset(string name, int cutIndex)
		{
			BattleLineAttackOffsetData battleLineAttackOffsetData = FindBattleLineAttackOffsetData(name);
			// Loads or reuses the card's attack offset data, then picks the offset for the given
			// cut index.
			return battleLineAttackOffsetData.GetResultOffset(cutIndex);
		}

		public List<int> GetBattleLineAttackResolutionHeightAdaptiveCutIndices()
		{
			return battleLineAttackParameter.ResolutionHeightAdaptiveCutIndices;
		}

		public bool IsBattleLineAttackResolutionHeightAdaptiveCut(int cutIndex)
		{
			// True only when the cut index appears in the loaded parameter list.
			return battleLineAttackParameter.ResolutionHeightAdaptiveCutIndices.Contains(cutIndex);
		}

		public bool Contains(string name)
		{
			// Answers from CardName.HasValue rather than from the loaded table.
			return CardName.HasValue(name);
		}

		public CardData GetCardData(CardDesc desc)
		{
			// There is no Dummy fallback here; a name missing from the table throws.
			return cardDataTable[CardName.FromRawValue(desc.Name)];
		}

		public RelationData GetRelationData(string cardName)
		{
			// Throws KeyNotFoundException for a name that is not in the table.
			return relationDataTable[cardName];
		}

		public CardData GetBaseCardData(CardData cardData)
		{
			// Follows BaseCard links recursively until it reaches a card with an empty BaseCard.
			// For example, A with BaseCard B, where B has none, returns B. An unknown BaseCard
			// resolves to Dummy, and the walk continues from there. The links must not form a
			// cycle.
			string baseCard = cardData.BaseCard;
			if (!baseCard.IsNullOrEmpty())
			{
				CardData baseCardData = GetCardData(baseCard);
				return GetBaseCardData(baseCardData);
			}
			return cardData;
		}

		public CardData GetBaseCardData(string cardName)
		{
			CardData cardData = GetCardData(cardName);
			return GetBaseCardData(cardData);
		}

		// 사카아르 아레나는 실험실 테스트 아레나 카드(cardTestArena)로 덱을 짭니다
		public List<CardData> GetAllSakaarArenaCards()
		{
			// Uses the same filter as GetAllTestArenaCardNames but returns the CardData objects.
			return cardDataTable.Values.Where((cardData) => cardData.cardTestArena).ToList();
		}
	}
}
