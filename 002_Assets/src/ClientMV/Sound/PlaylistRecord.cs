/*
 * Plain record pairing a song name with a playback position in seconds.
 */
using System;

using ClientMV.Sound;

namespace ClientMV.Sound
{
    public class PlaylistRecord
    {
        public String SongName;
        public Single LastTimeInSec;
    }
}
