using ClientMV.Sound;
using DarkTonic.MasterAudio;
using UnityEngine.StandIn;
using Xunit;

namespace Tests.Media
{
	// SoundModule.LoadSoundGroups makes the missing groups known to Master Audio, and PlaySoundByLane plays one
	// panned to its lane of the battlefield.
	[Collection("Engine")]
	public class SoundGroupLaneTest
	{
		[Fact]
		public void LoadedGroupPlaysPannedToItsLane()
		{
			EngineLoop.Start("Media", "Sound");
			var module = new SoundModule();
			// The group must be absent first, or the next assert would not show that
			// LoadSoundGroups added it.
			Assert.False(MasterAudio.SoundGroupExists("Bf_Combat_Slot_Destroy_sG"));

			module.LoadSoundGroups("UsedInDuel", new[] { "Bf_Combat_Slot_Destroy_sG" });
			Assert.True(MasterAudio.SoundGroupExists("Bf_Combat_Slot_Destroy_sG"));

			var result = module.PlaySoundByLane("Bf_Combat_Slot_Destroy_sG", MusicLane.Left);
			Assert.True(result.SoundPlayed);
			// The left lane pans fully left, the low end of Unity's -1 to 1 stereo pan.
			Assert.Equal(-1f, result.ActingVariation.VarAudio.panStereo);
		}
	}
}
