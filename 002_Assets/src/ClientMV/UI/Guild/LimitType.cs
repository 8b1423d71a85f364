/*
 * Guild join limit: none, or a level requirement.
 */
namespace ClientMV.UI.Guild
{
    public enum LimitType
    {
        None,
        Level,
    }
}
