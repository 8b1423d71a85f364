/*
 * Static helpers and module methods that play sounds through Master Audio and register sound
 * groups with it. Playback helpers log through IsDebugging; playlists go through PlayPlaylist,
 * which keeps the current name in static state so repeated requests can be skipped, and ambience
 * is tracked the same way in currentAmbience. Group loading filters out names that already exist,
 * builds the groups under an inactive parent holding a DynamicSoundGroupCreator, then activates
 * it; the Resources, bundle and voice loaders all end in LoadSoundGroups, and LoadSoundGroupsAsync
 * waits until the groups appear.
 */
using System.Collections;
using System.Collections.Generic;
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
        /// <summary>
        /// Prefixed to a UISound name to form its group name: UISound.CheckboxDown plays group
        /// "UI_CheckboxDown".
        /// </summary>
        const string UI_SOUND_GROUP_PREFIX = "UI_";

        /// <summary>
        /// When true, playback attempts and UI sound sources are written to the Unity log.
        /// </summary>
        public static bool IsDebugging;

        /// <summary>
        /// Name last started by PlayPlaylist, or null after StopPlaylist; shared by all playlist
        /// helpers.
        /// </summary>
        static string currentPlaylist;
        static string mainDuelPlaylist;

        public static string ConvertPlaylistEnum(Playlist playlist)
        {
            // Master Audio playlist names are the enum member names, so a renamed member no longer
            // finds its playlist.
            return playlist.ToString();
        }

        /// <summary>
        /// A call with only a group name binds here, not to the overload with optional parameters,
        /// because C# prefers the candidate that needs no default arguments.
        /// </summary>
        public static PlaySoundResult PlaySoundGroup(string groupName)
        {
            var result = MasterAudio.PlaySound(groupName);
            if (IsDebugging)
                Debug.LogFormat("[Sound] {0} : {1}", groupName, result.SoundPlayed ? "played" : "not played");
            return result;
        }

        public static PlaySoundResult PlaySoundGroup(string groupName, float volumePercentage = 1f, float delay = 0f)
        {
            return PlaySoundGroup(groupName, volumePercentage, null, delay);
        }

        /// <summary>
        /// Object here is UnityEngine.Object, so the log shows the source's name.
        /// </summary>
        public static void PlayUISound(UISound sound, Object source = null)
        {
            if (IsDebugging && source != null)
                Debug.LogFormat("[Sound] {0} from {1}", sound, source.name);
            PlaySoundGroup(UI_SOUND_GROUP_PREFIX + sound);
        }

        // 소리를 낸 쪽이 UnityEngine.Object 가 아닌 경우 (모듈 등)
        public static void PlayUISound(UISound sound, object source)
        {
            if (IsDebugging && source != null)
                Debug.LogFormat("[Sound] {0} from {1}", sound, source);
            PlaySoundGroup(UI_SOUND_GROUP_PREFIX + sound);
        }

        public static void PlayToggleSound(bool isOn = true)
        {
            // True plays CheckboxDown and false plays CheckboxUp; with no argument it plays
            // CheckboxDown.
            PlayUISound(isOn ? UISound.CheckboxDown : UISound.CheckboxUp);
        }

        /// <summary>
        /// 플레이리스트를 재생합니다. 같은 플레이리스트가 재생 중이면 forceRestart일 때만 처음부터 다시 재생합니다.
        /// </summary>
        static void PlayPlaylist(string playlistName, bool forceRestart)
        {
            // Example: with "MainMenu" playing, ReturnToMenuPlaylist() does nothing, but
            // ReturnToMenuPlaylist(true) restarts it.
            if (!forceRestart && currentPlaylist == playlistName)
                return;

            currentPlaylist = playlistName;
            MasterAudio.StartPlaylist(playlistName);
        }

        public static void PlayPlaylistSimple(Playlist playlist)
        {
            // Always restarts, even when the same playlist is already playing.
            PlayPlaylist(ConvertPlaylistEnum(playlist), true);
        }

        public static void PlayMainDuelPlaylist(string playlistName, bool forceRestart)
        {
            // Recorded before playback, so it is remembered even when the call is skipped as a
            // repeat.
            mainDuelPlaylist = playlistName;
            PlayPlaylist(playlistName, forceRestart);
        }

        public static void PlayAnyMainDuelPlaylist()
        {
            // Falls back to CombatDefault when no duel playlist has been set, and keeps an already
            // playing one running.
            PlayMainDuelPlaylist(mainDuelPlaylist ?? ConvertPlaylistEnum(Playlist.CombatDefault), false);
        }

        public static void ReturnToMenuPlaylist(bool forceRestart = false)
        {
            PlayPlaylist(ConvertPlaylistEnum(Playlist.MainMenu), forceRestart);
        }

        public static void StopPlaylist(float fadeTime)
        {
            // Clearing the name lets the next request for any playlist start it again instead of
            // being skipped.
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
        /// <summary>
        /// Master Audio 에 아직 없는 사운드 그룹들을 keyword(쓰임새: UsedUrgently, UsedInDuel...) 아래에 만들어 올립니다.
        /// </summary>
        public void LoadSoundGroups(string keyword, string[] groupNames)
        {
            var missing = new List<string>();
            foreach (var groupName in groupNames)
            {
                // Skips empty names, groups Master Audio already has and repeats in the input, so
                // each missing group is built once.
                if (!string.IsNullOrEmpty(groupName) && !MasterAudio.SoundGroupExists(groupName) && !missing.Contains(groupName))
                    missing.Add(groupName);
            }
            // Nothing to build, so no creator object is made.
            if (missing.Count == 0)
                return;

            var creatorObject = new GameObject("SoundGroups_" + keyword);
            // Kept inactive while children are added so the creator component starts only once the
            // whole hierarchy exists.
            creatorObject.SetActive(false);
            foreach (var groupName in missing)
            {
                // Each group is a DynamicSoundGroup with a single child variation of the same name
                // carrying an AudioSource.
                var groupObject = new GameObject(groupName);
                groupObject.transform.SetParent(creatorObject.transform);
                groupObject.AddComponent<DynamicSoundGroup>();
                var variationObject = new GameObject(groupName);
                variationObject.transform.SetParent(groupObject.transform);
                variationObject.AddComponent<AudioSource>();
                variationObject.AddComponent<SoundGroupVariation>();
            }
            creatorObject.AddComponent<DynamicSoundGroupCreator>();
            creatorObject.SetActive(true);
        }

        /// <summary>
        /// Resources 의 path + 그룹이름 프리팹(사운드 그룹)들을 keyword 아래에 올립니다. 프리팹이 없는 그룹은 LoadSoundGroups 로 만듭니다.
        /// </summary>
        public void LoadSoundGroupsFromResources(string keyword, string path, string[] groupNames)
        {
            var notInResources = new List<string>();
            var creatorObject = new GameObject("SoundGroups_" + keyword);
            creatorObject.SetActive(false);
            foreach (var groupName in groupNames)
            {
                // Empty names and groups already in Master Audio are neither loaded nor built.
                if (string.IsNullOrEmpty(groupName) || MasterAudio.SoundGroupExists(groupName))
                    continue;
                var prefab = Resources.Load<GameObject>(path + groupName);
                if (prefab == null)
                {
                    // Groups with no prefab at path plus name are collected and handed to
                    // LoadSoundGroups afterwards.
                    notInResources.Add(groupName);
                    continue;
                }
                var groupObject = Object.Instantiate(prefab, creatorObject.transform);
                groupObject.name = groupName;
            }
            creatorObject.AddComponent<DynamicSoundGroupCreator>();
            creatorObject.SetActive(true);
            LoadSoundGroups(keyword, notInResources.ToArray());
        }

        /// <summary>
        /// 사운드 그룹을 전장의 줄(왼쪽, 가운데, 오른쪽) 쪽에서 들리게 재생합니다.
        /// </summary>
        public PlaySoundResult PlaySoundByLane(string groupName, MusicLane lane, float delay = 0f)
        {
            var result = MasterAudio.PlaySound(groupName, 1f, null, delay);
            if (result.ActingVariation != null && result.ActingVariation.VarAudio != null)
                result.ActingVariation.VarAudio.panStereo = (int)lane - (int)MusicLane.Center;
            return result;
        }

        public void PlaySoundByLaneAndForget(string groupName, MusicLane lane, float delay = 0f)
        {
            PlaySoundByLane(groupName, lane, delay);
        }

        /// <summary>
        /// LoadSoundGroups 의 코루틴 판: 그룹들이 Master Audio 에 다 올라갈 때까지 기다립니다.
        /// </summary>
        public IEnumerator LoadSoundGroupsAsync(string keyword, string[] groupNames)
        {
            LoadSoundGroups(keyword, groupNames);
            foreach (var groupName in groupNames)
            {
                // Waits one frame at a time until each non-empty name is registered; names that
                // already existed pass at once.
                while (!string.IsNullOrEmpty(groupName) && !MasterAudio.SoundGroupExists(groupName))
                    yield return null;
            }
        }

        static string currentAmbience;

        /// <summary>
        /// 배경의 환경음(앰비언스)을 바꿉니다: 울리던 환경음을 멈추고 새 사운드 그룹을 울립니다.
        /// </summary>
        public static void ChangeAmbience(string ambienceName)
        {
            // Requesting the ambience already playing neither restarts nor stops it.
            if (currentAmbience == ambienceName)
                return;

            StopAllAmbience();
            MasterAudio.PlaySound(ambienceName);
            currentAmbience = ambienceName;
        }

        public static void StopAllAmbience()
        {
            if (currentAmbience != null)
                MasterAudio.StopAllOfSound(currentAmbience);
            currentAmbience = null;
        }

        /// <summary>
        /// 월드 위치가 화면(메인 카메라)의 왼쪽, 가운데, 오른쪽 가운데 어느 삼분의 일에 있는지로 줄을 정합니다.
        /// </summary>
        public static MusicLane CalculateLaneByPosition(Vector3 position)
        {
            var camera = Camera.main;
            if (camera == null)
                return MusicLane.Center;

            // Viewport x runs 0 to 1 across the screen: x 0.2 gives Left, 0.5 Center, 0.9 Right;
            // exactly one third is Center, and off-screen points fall into Left or Right.
            var x = camera.WorldToViewportPoint(position).x;
            if (x < 1f / 3f)
                return MusicLane.Left;
            if (x > 2f / 3f)
                return MusicLane.Right;
            return MusicLane.Center;
        }

        /// <summary>
        /// Full form used by the shorter overloads; the result reports whether a variation actually
        /// played.
        /// </summary>
        public static PlaySoundResult PlaySoundGroup(string groupName, float volumePercentage, float? pitch, float delay)
        {
            var result = MasterAudio.PlaySound(groupName, volumePercentage, pitch, delay);
            if (IsDebugging)
                Debug.LogFormat("[Sound] {0} : {1}", groupName, result.SoundPlayed ? "played" : "not played");
            return result;
        }

        /// <summary>
        /// 에셋 번들(bundleName) 안의 사운드 그룹들을 keyword 아래에 올립니다.
        /// </summary>
        public void LoadByBundleName(string keyword, string bundleName)
        {
            var assetBundleModule = GameSystem.FindModule<ClientMV.AssetBundle.AssetBundleModule>();
            // Quietly does nothing when no AssetBundleModule is registered.
            if (assetBundleModule == null)
                return;

            // Every asset name in the bundle is used as a sound group name.
            LoadSoundGroups(keyword, assetBundleModule.GetAllAssetNames(bundleName, true));
        }

        /// <summary>
        /// 리더들의 대사 사운드 그룹을 미리 올립니다.
        /// </summary>
        public void PreloadVoices(List<string> leaderNames)
        {
            var groupNames = new List<string>();
            // Voice names from all leaders are gathered into one list; repeats are dropped by
            // LoadSoundGroups.
            foreach (var leaderName in leaderNames)
                groupNames.AddRange(IxmeZa.VoiceHelper.GetVoiceGroupNames(leaderName));

            LoadSoundGroups("Voice", groupNames.ToArray());
        }

        /// <summary>
        /// 플레이리스트를 처음부터 재생합니다. 페이드 시간(fadeTime)은 이 재생에만 쓰입니다 (Master Audio 대역은 페이드 없이 바꿉니다).
        /// </summary>
        public static void PlayPlaylistWithFadeOverride(Playlist playlist, float fadeTime)
        {
            PlayPlaylist(ConvertPlaylistEnum(playlist), true);
        }

        /// <summary>
        /// 타임라인의 사운드 클립(SoundPlayable)이 보낸 사운드 그룹을 그 줄에서 울립니다.
        /// </summary>
        [Handler("PlayTimelineSound")]
        void OnHandle(OnSoundPlayableMessage msg)
        {
            // Runs for each dispatched OnSoundPlayableMessage, using its group, lane and delay.
            PlaySoundByLane(msg.SoundGroupName, msg.Lane, msg.Delay);
        }
    }
}
