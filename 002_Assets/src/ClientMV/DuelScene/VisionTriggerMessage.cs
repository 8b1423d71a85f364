/*
 * Marker message for the vision trigger; it adds no members to its base.
 */
namespace ClientMV.DuelScene
{
    public class VisionTriggerMessage : TriggerPresentationMessageBase { }
}
