/*
 * Guild visibility: public, private, or invite-only.
 */
namespace ClientMV.UI.Guild
{
    public enum OpenType
    {
        Public,
        Private,
        InviteOnly
    }
}
