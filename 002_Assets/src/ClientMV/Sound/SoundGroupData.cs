/*
 * Holds a sound group's name with its bundle and bus names; the constructor sets them, or Json.NET
 * does through the JsonProperty attributes despite the private setters.
 */
using Newtonsoft.Json;

namespace ClientMV.Sound
{
    public class SoundGroupData
    {
        [JsonProperty]
        public string SoundGroupName { get; private set; }

        [JsonProperty]
        public string BundleName { get; private set; }

        [JsonProperty]
        public string BusName { get; private set; }
        
        public SoundGroupData(string groupName, string bundleName, string busName)
        {
            SoundGroupName = groupName;
            BundleName = bundleName;
            BusName = busName;
        }
    }
}
