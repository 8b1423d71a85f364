/*
 * Holds three card-display enums: a blend mode, the card type, and the card view layout.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace EvtaRel.Data
{
    /// <summary>
    /// Default is 0, so an unset BlendMode reads as Default.
    /// </summary>
    public enum BlendMode
    {
        Default,
        Additive,
        Multiply,
        Screen,
        Lighten
    }
            
    /// <summary>
    /// CharacterCard and AbilityCard come after LeaderCard, so their implicit values are 4 and 5.
    /// </summary>
    public enum CardType
    {
        MeleeCharacterCard,
        RangeCharacterCard,
        EventCard,
        LeaderCard,
        CharacterCard,
        AbilityCard,
    }
    
    /// <summary>
    /// Unknown is 0, so an uninitialized view type reads as Unknown and not as a real layout.
    /// </summary>
    public enum CardViewType
    {
        Unknown,
        Detail,
        Hand,
        Compact,
        Illust,
        Leader,
        LeaderOffset,
        BattleLineAttack,
        BlitzHand,
        BlitzCompact,
        DepthMeshDetail
    }
}
