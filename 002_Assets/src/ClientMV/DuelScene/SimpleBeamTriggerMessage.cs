/*
 * Marker message for the simple beam trigger; it adds no members to its base.
 */
namespace ClientMV.DuelScene
{
    public class SimpleBeamTriggerMessage : TriggerPresentationMessageBase { }
}
