using ClientMV.Sound;
using DarkTonic.MasterAudio;
using Xunit;

namespace Tests.Media
{
	// The game's SoundModule plays its playlists through Master Audio: the menu playlist is not restarted while it
	// plays, a duel playlist switches to it, and stopping leaves none playing (the Master Audio stand-in records it).
	public class SoundModuleTest
	{
		[Fact]
		public void PlaylistPlaysSwitchesAndStops()
		{
			// SoundModule's playlist calls are static. Stopping first keeps a playlist left by an
			// earlier test from changing the start.
			SoundModule.StopPlaylist(1f);

			SoundModule.ReturnToMenuPlaylist();
			Assert.Equal("MainMenu", MasterAudio.PlayingPlaylist);
			int started = MasterAudio.StartedPlaylists.Count;
			// A second call while MainMenu plays must not start it again, so the count of started
			// playlists stays the same.
			SoundModule.ReturnToMenuPlaylist();
			Assert.Equal(started, MasterAudio.StartedPlaylists.Count);

			SoundModule.PlayMainDuelPlaylist("Combat_Stage1", false);
			Assert.Equal("Combat_Stage1", MasterAudio.PlayingPlaylist);

			SoundModule.StopPlaylist(1f);
			Assert.Null(MasterAudio.PlayingPlaylist);
		}
	}
}
