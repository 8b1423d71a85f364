/*
 * Startup voice settings read from JSON, listing the sound groups to play and a delay; the empty
 * constructor leaves both unset.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace ClientMV.Sound
{
	public class AppStartVoiceData
	{
		[JsonProperty]
		public List<string> SoundGroups { get; private set; }

		[JsonProperty]
		public float Delay { get; private set; }

		[JsonConstructor]
        public AppStartVoiceData(List<string> soundGroups, float delay)
        {
			SoundGroups = soundGroups; 
			Delay = delay;
		}

		public AppStartVoiceData() { }
	}
}
