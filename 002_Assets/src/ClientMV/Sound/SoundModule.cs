using DarkTonic.MasterAudio;
using Melvezo;
using UnityEngine;

namespace ClientMV.Sound
{
    /// <summary>
    /// 게임의 소리: UI 효과음, 사운드 그룹, 플레이리스트(메뉴, 대전). Master Audio 위에서 재생합니다.
    /// </summary>
    public class SoundModule : Module
    {
        const string UI_SOUND_GROUP_PREFIX = "UI_";

        public static bool IsDebugging;

        static string currentPlaylist;
        static string mainDuelPlaylist;

        public static string ConvertPlaylistEnum(Playlist playlist)
        {
            return playlist.ToString();
        }

        public static PlaySoundResult PlaySoundGroup(string groupName)
        {
            var result = MasterAudio.PlaySound(groupName);
            if (IsDebugging)
                Debug.LogFormat("[Sound] {0} : {1}", groupName, result.SoundPlayed ? "played" : "not played");
            return result;
        }

        public static void PlayUISound(UISound sound, Object source = null)
        {
            if (IsDebugging && source != null)
                Debug.LogFormat("[Sound] {0} from {1}", sound, source.name);
            PlaySoundGroup(UI_SOUND_GROUP_PREFIX + sound);
        }

        public static void PlayToggleSound(bool isOn = true)
        {
            PlayUISound(isOn ? UISound.CheckboxDown : UISound.CheckboxUp);
        }

        /// <summary>
        /// 플레이리스트를 재생합니다. 같은 플레이리스트가 재생 중이면 forceRestart일 때만 처음부터 다시 재생합니다.
        /// </summary>
        static void PlayPlaylist(string playlistName, bool forceRestart)
        {
            if (!forceRestart && currentPlaylist == playlistName)
                return;

            currentPlaylist = playlistName;
            MasterAudio.StartPlaylist(playlistName);
        }

        public static void PlayPlaylistSimple(Playlist playlist)
        {
            PlayPlaylist(ConvertPlaylistEnum(playlist), true);
        }

        public static void PlayMainDuelPlaylist(string playlistName, bool forceRestart)
        {
            mainDuelPlaylist = playlistName;
            PlayPlaylist(playlistName, forceRestart);
        }

        public static void PlayAnyMainDuelPlaylist()
        {
            PlayMainDuelPlaylist(mainDuelPlaylist ?? ConvertPlaylistEnum(Playlist.CombatDefault), false);
        }

        public static void ReturnToMenuPlaylist(bool forceRestart = false)
        {
            PlayPlaylist(ConvertPlaylistEnum(Playlist.MainMenu), forceRestart);
        }

        public static void StopPlaylist(float fadeTime)
        {
            currentPlaylist = null;
            MasterAudio.StopAllPlaylists();
        }

        public static void MuteForVideo()
        {
            MasterAudio.MuteAllPlaylists();
        }

        public static void UnMuteForVideo()
        {
            MasterAudio.UnmuteAllPlaylists();
        }
    }
}
