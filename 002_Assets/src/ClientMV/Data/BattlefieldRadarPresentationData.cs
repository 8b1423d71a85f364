/*
 * Presentation settings for the battlefield radar effect, read from JSON through private setters:
 * several timing floats and a UnityEngine Color for each side.
 */
using Newtonsoft.Json;
using UnityEngine;

namespace ClientMV.Data
{
public class BattlefieldRadarPresentationData
{
    [JsonProperty] public float Duration { get; private set; }
    [JsonProperty] public float Interval { get; private set; }
    [JsonProperty] public float ShowResourceDelay { get; private set; }

    [JsonProperty] public Color MyColor { get; private set; }
    [JsonProperty] public Color OpponentColor { get; private set; }

    [JsonProperty] public float TurnSideEffectDelay { get; private set; }
    [JsonProperty] public float CardOutlineEffectDelay { get; private set; }
    [JsonProperty] public float EachCardOutlineDelay { get; private set; }
}
}
