// Stands in for Master Audio (DarkTonic.MasterAudio.PlaylistController): a playlist player; callers listen for song changes.
using UnityEngine;

namespace DarkTonic.MasterAudio
{
    public class PlaylistController : MonoBehaviour
    {
        public delegate void SongChangedEventHandler(string newSongName);
        public delegate void SongEndedEventHandler(string songName);

        public event SongChangedEventHandler SongChanged;
        public event SongEndedEventHandler SongEnded;
    }
}
