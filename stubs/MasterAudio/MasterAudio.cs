// Stands in for Master Audio (DarkTonic.MasterAudio.MasterAudio): the sound groups known by name, the playlists'
// mute state, the sounds asked to play (kept in PlayedSounds, since the stand-in's player makes no sound), and the
// playlist playing (kept in PlayingPlaylist; every start kept in StartedPlaylists).
using System.Collections.Generic;
using UnityEngine;

namespace DarkTonic.MasterAudio
{
    public class MasterAudio : MonoBehaviour
    {
        static MasterAudio instance;
        static readonly Dictionary<string, List<SoundGroupVariation>> groups = new Dictionary<string, List<SoundGroupVariation>>();
        static readonly List<string> playedSounds = new List<string>();

        public static MasterAudio SafeInstance
        {
            get
            {
                if (instance == null) instance = FindObjectOfType<MasterAudio>();
                return instance;
            }
        }

        public static bool PlaylistsMuted { get; private set; }

        public static IList<string> PlayedSounds => playedSounds;

        static readonly List<string> startedPlaylists = new List<string>();

        public static IList<string> StartedPlaylists => startedPlaylists;

        // The playlist playing, or null when none plays.
        public static string PlayingPlaylist { get; private set; }

        public static void StartPlaylist(string playlistName)
        {
            PlayingPlaylist = playlistName;
            startedPlaylists.Add(playlistName);
        }

        public static void StopAllPlaylists()
        {
            PlayingPlaylist = null;
        }

        void Awake()
        {
            instance = this;
        }

        public static void MuteAllPlaylists()
        {
            // Only the flag changes in this stub; Master Audio also mutes the audio of its
            // playlist controllers.
            PlaylistsMuted = true;
        }

        public static void UnmuteAllPlaylists()
        {
            PlaylistsMuted = false;
        }

        public static bool SoundGroupExists(string sType)
        {
            return sType != null && groups.ContainsKey(sType);
        }

        public static List<SoundGroupVariation> GetAllVariationsOfGroup(string sType, bool logIfMissing = true)
        {
            if (sType != null && groups.TryGetValue(sType, out var variations)) return variations;
            if (logIfMissing) Debug.LogError("Could not locate group '" + sType + "'.");
            return null;
        }

        // Plays one variation of a group: the first one not playing, else the first one.
        public static PlaySoundResult PlaySound(string sType, float volumePercentage = 1f, float? pitch = null, float delaySoundTime = 0f, string variationName = null)
        {
            // Unlike Master Audio, this stub applies neither volumePercentage, pitch nor
            // delaySoundTime, and it ignores each variation's weight instead of using it to choose
            // a variation.
            var result = new PlaySoundResult();
            if (sType == null || !groups.TryGetValue(sType, out var variations) || variations.Count == 0) return result;
            SoundGroupVariation chosen = null;
            foreach (var variation in variations)
            {
                if (variation == null) continue;
                if (variationName != null && variation.name != variationName) continue;
                if (chosen == null || (chosen.IsPlaying && !variation.IsPlaying)) chosen = variation;
            }
            if (chosen == null) return result;
            chosen.Play();
            playedSounds.Add(sType);
            result.SoundPlayed = true;
            result.ActingVariation = chosen;
            return result;
        }

        internal static void AddGroup(string sType, List<SoundGroupVariation> variations)
        {
            groups[sType] = variations;
        }

        internal static void RemoveGroup(string sType)
        {
            groups.Remove(sType);
        }

        // Stops every playing variation of a group.
        public static void StopAllOfSound(string sType)
        {
            if (sType == null || !groups.TryGetValue(sType, out var variations)) return;
            foreach (var variation in variations)
            {
                if (variation != null && variation.IsPlaying) variation.Stop();
            }
        }
    }
}
