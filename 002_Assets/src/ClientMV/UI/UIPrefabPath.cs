/*
 * Collects the UI prefab paths as shared static strings, so each prefab location is written in one
 * place and read by the UI code.
 */
namespace ClientMV.UI
{
public class UIPrefabPath
{
    /// <summary>
    /// Card prefabs sit under a Card subfolder and the title item under Modal; the rest sit
    /// directly in Prefabs/UI.
    /// </summary>
    public static readonly string CARD_Compact_RT = "Prefabs/UI/Card/CARD_Compact_RT";
    public static readonly string CARD_Hand_RT = "Prefabs/UI/Card/CARD_Hand_RT";
    public static readonly string RewardButton = "Prefabs/UI/RewardButton";
    public static readonly string RewardIcon = "Prefabs/UI/RewardIcon";
    public static readonly string RewardSlot_V2 = "Prefabs/UI/RewardSlot_V2";
    public static readonly string RewardSlotButton = "Prefabs/UI/RewardSlotButton";
    public static readonly string DeckSelectItem = "Prefabs/UI/DeckSelectItem";
	public static readonly string UserTitleSelectItem = "Prefabs/UI/Modal/UserTitleSelectItem";
}
}
