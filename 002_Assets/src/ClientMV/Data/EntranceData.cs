/*
 * Describes where, and at what scale, both duelists are placed on entry, plus an entry speech
 * line, read from JSON through private setters. The constructor's defaults of origin, scale 1 and
 * an empty speech remain for any property absent from the JSON.
 */
using Newtonsoft.Json;
using UnityEngine;

namespace ClientMV.Data {
    public class EntranceData {
        public EntranceData() {
            MyPosition = Vector2.zero;
            MyScale = 1f;
            OpponentPosition = Vector2.zero;
            OpponentScale = 1f;
            EnterSpeech = string.Empty;
        }

        [JsonProperty]
        public SerializableVector2 MyPosition { get; private set; }
        [JsonProperty]
        public float MyScale { get; private set; }

        [JsonProperty]
        public SerializableVector2 OpponentPosition { get; private set; }
        [JsonProperty]
        public float OpponentScale { get; private set; }

        [JsonProperty]
        public string EnterSpeech { get; private set; }
    }
}
