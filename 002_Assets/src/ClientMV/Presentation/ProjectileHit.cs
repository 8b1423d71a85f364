/*
 * Message type with no members beyond PresentationMessageBase.
 */
namespace ClientMV.Presentation
{
    public class ProjectileHit : PresentationMessageBase
    {
    }
}
