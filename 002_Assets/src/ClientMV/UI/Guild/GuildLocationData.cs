/*
 * Plain pair of a location code and its display name.
 */
namespace ClientMV.UI.Guild
{
    public class GuildLocationData
    {
        public string code;
        public string name;
    }
}
