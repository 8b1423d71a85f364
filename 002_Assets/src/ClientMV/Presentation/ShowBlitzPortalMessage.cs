/*
 * Player message type with no fields of its own.
 */
namespace ClientMV.Presentation
{
    public class ShowBlitzPortalMessage : PlayerMessageBase
    {

    }
}
