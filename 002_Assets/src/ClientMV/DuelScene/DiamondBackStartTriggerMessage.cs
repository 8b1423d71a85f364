/*
 * Marker message for the diamond back start trigger; it adds no members to its base.
 */
namespace ClientMV.DuelScene
{
    public class DiamondBackStartTriggerMessage : TriggerPresentationMessageBase { }
}
