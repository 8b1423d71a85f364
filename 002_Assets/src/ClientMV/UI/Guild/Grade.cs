/*
 * Guild ranks numbered 1 to 4 from Member up to Leader.
 */
namespace ClientMV.UI.Guild
{
    public enum Grade
    {
        /// <summary>
        /// The values start at 1, so 0, an enum field's default value, matches no rank.
        /// </summary>
        Member = 1,
        Elder = 2,
        CoLeader = 3,
        Leader = 4
    }
}
