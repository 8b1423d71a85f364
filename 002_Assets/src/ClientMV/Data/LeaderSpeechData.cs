/*
 * Describes leader voice lines for battle events and per-leader option switches, deserialized
 * field by field from JSON. LeaderSpeechData holds one localization key per event. SetLanguage
 * resolves each key through the localization repository for the chosen language and splits the
 * translation on '/' into the alternative lines stored in the matching array.
 * LeaderSpeechDataRepository calls SetLanguage after loading and again whenever the target
 * language changes, so the arrays stay null until the first call.
 */
using Newtonsoft.Json;
using ClientMV.Localization;
using Melvezo;

namespace ClientMV.Data
{
    /// <summary>
    /// MemberSerialization.Fields makes Newtonsoft bind fields, readonly ones included, so My and
    /// Opponent are filled from JSON without setters.
    /// </summary>
    [JsonObject(MemberSerialization.Fields)]
    public class StageOptionData
    {
        [property:JsonProperty] public readonly bool My;
        [property:JsonProperty] public readonly bool Opponent;
    }

    /// <summary>
    /// Holds one flag per speech event. In Fields mode, JSON fills these readonly values even
    /// though they carry no attribute.
    /// </summary>
    [JsonObject(MemberSerialization.Fields)]
    public class SpeechAvailabilityData
    {
        public readonly bool AllowMatchingScene;
        public readonly bool AllowStartOfTurn;
        public readonly bool AllowAttackMove;
        public readonly bool AllowFinishingAttack;
        public readonly bool AllowMatchLoss;
        public readonly bool AllowMatchWin;
        public readonly bool AllowUsingActionCard;
        public readonly bool AllowFirstShard;
        public readonly bool AllowShardObtainA;
        public readonly bool AllowShardObtainB;
        public readonly bool AllowShardObtainC;
        public readonly bool AllowMaximumShards;
        public readonly bool AllowInsufficientShards;
        public readonly bool AllowCardSwitch;
    }

    [JsonObject(MemberSerialization.Fields)]
    public class LeaderSpeechData
    {
        /// <summary>
        /// The key fields below pair by name with the JsonIgnore string arrays, which only
        /// SetLanguage fills.
        /// </summary>
        [property:JsonProperty] public readonly string SelectionVoiceTypes;
        [property:JsonProperty] public readonly string OptionKey;
        [property:JsonProperty] public readonly string CounterpartLeader;
        [property:JsonProperty] public readonly string MatchingSceneKey;
        [property:JsonProperty] public readonly string StartOfTurnKey;
        [property:JsonProperty] public readonly string AttackMoveKey;
        [property:JsonProperty] public readonly string FinishingAttackKey;
        [property:JsonProperty] public readonly string MatchLossKey;
        [property:JsonProperty] public readonly string MatchWinKey;
        [property:JsonProperty] public readonly string UsingActionCardKey;
        [property:JsonProperty] public readonly string FirstShardKey;
        [property:JsonProperty] public readonly string ShardObtainAKey;
        [property:JsonProperty] public readonly string ShardObtainBKey;
        [property:JsonProperty] public readonly string ShardObtainCKey;
        [property:JsonProperty] public readonly string MaximumShardsKey;
        [property:JsonProperty] public readonly string InsufficientShardsKey;
        [property:JsonProperty] public readonly string CardSwitchKey;
        [property:JsonProperty] public readonly string CatchPhraseKey;
        [property:JsonProperty] public readonly string GeneralKey;
        
        /// <summary>
        /// Kept out of JSON. SetLanguage sets it, and TranslateKey reads it as the lookup language.
        /// </summary>
        [JsonIgnore] public Language CurrentLanguage { get; private set; }
        
        [JsonIgnore] public string[] MatchingScene { get; private set; }
        [JsonIgnore] public string[] StartOfTurn { get; private set; }
        [JsonIgnore] public string[] AttackMove { get; private set; }
        [JsonIgnore] public string[] FinishingAttack { get; private set; }
        [JsonIgnore] public string[] MatchLoss { get; private set; }
        [JsonIgnore] public string[] MatchWin { get; private set; }
        [JsonIgnore] public string[] UsingActionCard { get; private set; }
        [JsonIgnore] public string[] FirstShard { get; private set; }
        [JsonIgnore] public string[] ShardObtainA { get; private set; }
        [JsonIgnore] public string[] ShardObtainB { get; private set; }
        [JsonIgnore] public string[] ShardObtainC { get; private set; }
        [JsonIgnore] public string[] MaximumShards { get; private set; }
        [JsonIgnore] public string[] InsufficientShards { get; private set; }
        [JsonIgnore] public string[] CardSwitch { get; private set; }
        [JsonIgnore] public string[] CatchPhrase { get; private set; }
        [JsonIgnore] public string[] General { get; private set; }

        /// <summary>
        /// CurrentLanguage is assigned first because every TranslateKey call below reads it.
        /// Calling again with another language overwrites all sixteen arrays.
        /// </summary>
        public void SetLanguage(Language targetLanguage)
        {
            CurrentLanguage = targetLanguage;
            
            MatchingScene = TranslateKey(MatchingSceneKey);
            StartOfTurn = TranslateKey(StartOfTurnKey);
            AttackMove = TranslateKey(AttackMoveKey);
            FinishingAttack = TranslateKey(FinishingAttackKey);
            MatchLoss = TranslateKey(MatchLossKey);
            MatchWin = TranslateKey(MatchWinKey);
            UsingActionCard = TranslateKey(UsingActionCardKey);
            FirstShard = TranslateKey(FirstShardKey);
            ShardObtainA = TranslateKey(ShardObtainAKey);
            ShardObtainB = TranslateKey(ShardObtainBKey);
            ShardObtainC = TranslateKey(ShardObtainCKey);
            MaximumShards = TranslateKey(MaximumShardsKey);
            InsufficientShards = TranslateKey(InsufficientShardsKey);
            CardSwitch = TranslateKey(CardSwitchKey);
            CatchPhrase = TranslateKey(CatchPhraseKey);
            General = TranslateKey(GeneralKey);
        }

        /// <summary>
        /// Returns null for a null or empty key and for an empty translation, so callers must check
        /// for null before picking a line.
        /// </summary>
        private string[] TranslateKey(string key)
        {
            if (key.IsNullOrEmpty())
                return null;

            string text = DB.LocalizationDataRepository.TranslateText(key, CurrentLanguage);

            if (text.IsNullOrEmpty())
                return null;

            // Each '/'-separated segment is one alternative line. A translation of A/B/C yields
            // three entries, and an empty segment stays as an empty string.
            string[] tokens = text.Split('/');
            return tokens;
        }
    }
}
