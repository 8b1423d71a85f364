/*
 * Loads voice option flags, speech availability templates and per-leader speech data from encoded
 * bundle JSON. It keeps the speech text translated into the localization repository's current
 * target language. The LeaderSpeechData getter compares the stored language with that target on
 * every read and retranslates all entries when they differ.
 */
using IxmeZa;
using Newtonsoft.Json;
using System.Collections.Generic;
using Melvezo;
using ClientMV.Localization;

namespace ClientMV.Data
{
    public class LeaderSpeechDataRepository
    {
        public Dictionary<string, StageOptionData> StageOptionData { get; private set; }
        public Dictionary<string, SpeechAvailabilityData> SpeechAvailabilityTemplates { get; private set; }

        private Dictionary<string, LeaderSpeechData> leaderSpeechData;
        public Dictionary<string, LeaderSpeechData> LeaderSpeechData
        {
            get
            {
                // The language is updated before SetLanguage runs, and its loop reads this getter
                // again. With the languages now equal, that inner read returns without
                // retranslating.
                if (currentLanguage != DB.LocalizationDataRepository.TargetLanguage)
                {
                    currentLanguage = DB.LocalizationDataRepository.TargetLanguage;
                    SetLanguage();
                }

                return leaderSpeechData;
            }
            private set
            {
                leaderSpeechData = value;
            }
        }
        private Language currentLanguage;
        
        public LeaderSpeechDataRepository()
        {
            StageOptionData = BundleResources.LoadEncodedJson<Dictionary<string, StageOptionData>>("Data/VoiceOptionData");
            SpeechAvailabilityTemplates = BundleResources.LoadEncodedJson<Dictionary<string, SpeechAvailabilityData>>("Data/VoiceAvailabilityTemplates");
            // currentLanguage is set before SetLanguage so that its loop, reading through the
            // getter, sees matching languages and translates only once.
            currentLanguage = DB.LocalizationDataRepository.TargetLanguage;
            LeaderSpeechData = BundleResources.LoadEncodedJson<Dictionary<string, LeaderSpeechData>>("Data/LeaderSpeechData");
            SetLanguage();
        }

        private void SetLanguage()
        {
            foreach (KeyValuePair<string, LeaderSpeechData> iter in LeaderSpeechData)
            {
                iter.Value.SetLanguage(currentLanguage);
            }
        }
    }
}
