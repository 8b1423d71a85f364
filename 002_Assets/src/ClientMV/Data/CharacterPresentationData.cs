/*
 * Holds durations, an idle scale and easing types for character tweens. The private setters mean
 * these values come only from JSON, and any value absent from the JSON keeps its type's default.
 * LineHeader groups the properties under section labels.
 */
using Melvezo;
using DG.Tweening;
using IxmeZa;
using Newtonsoft.Json;

namespace ClientMV.Data
{
  public class CharacterPresentationData
  {
    public CharacterPresentationData() { }

    [JsonProperty, LineHeader("캐릭터 등장")]
    public float SynergyBlinkDuration { get; private set; }

    [JsonProperty, LineHeader("캐릭터 공방")]
    public float CharacterCombatReturnDuration { get; private set; }

    [JsonProperty, LineHeader("캐릭터 IDLE")]
    public float CharacterIdleScale { get; private set; }
    [JsonProperty]
    public float CharacterIdleDuration { get; private set; }
    /// <summary>
    /// Stored as the Ease name text rather than its number, so saved data does not depend on enum
    /// order.
    /// </summary>
    [JsonProperty, JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
    public DG.Tweening.Ease CharacterIdleEase { get; private set; }

    [JsonProperty, LineHeader("캐릭터 자리 이동")]
    public float CharacterSwapDuration { get; private set; }
    [JsonProperty, JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
    public DG.Tweening.Ease CharacterSwapEase { get; private set; }

    [JsonProperty, LineHeader("캐릭터 체력, 모랄 변동")]
    public float CharacterSetHPDuration { get; private set; }
  }
}
