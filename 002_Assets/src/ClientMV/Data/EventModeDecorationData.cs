/*
 * Turns a decoration row read from JSON into its runtime form. RawData mirrors the JSON. The
 * constructor copies the id and image path, builds an offset vector and resolves the scale.
 */
using Newtonsoft.Json;
using UnityEngine;

namespace ClientMV.Data {
    public class EventModeDecorationData {
        [JsonObject(MemberSerialization.OptIn)]
        public class RawData {
            [JsonProperty]
            public readonly string Id;
            [JsonProperty]
            public readonly string ImagePath;
            /// <summary>
            /// A JSON null is skipped here, since a float field cannot hold it, so the offset stays
            /// 0.
            /// </summary>
            [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
            public readonly float OffsetX;
            [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
            public readonly float OffsetY;
            /// <summary>
            /// Nullable, so that a missing scale can be told apart from a scale of 0.
            /// </summary>
            [JsonProperty]
            public readonly float? Scale;
        }

        public EventModeDecorationData(RawData rawData) {

            Id = rawData.Id;
            ImagePath = rawData.ImagePath;
            // The two-argument Vector3 constructor sets z to 0.
            Offset = new Vector3(rawData.OffsetX, rawData.OffsetY);
            // A missing or null scale becomes 1; an explicit 0 is kept.
            Scale = rawData.Scale ?? 1f;
        }

        public string Id { get; private set; }
        public string ImagePath { get; private set; }
        public Vector3 Offset { get; private set; }
        public float Scale { get; private set; }
    }
}
