/*
 * Music playlists, marked serializable; None is 0, so an unset field selects no playlist.
 */
using UnityEngine;

namespace ClientMV.Sound
{
    [System.Serializable]
    public enum Playlist
    {
        /// <summary>
        /// Unity stores enum fields by number, so inserting or reordering members changes what
        /// saved fields point to.
        /// </summary>
        None,
        MainMenu,
        CombatDefault,
        Alert,
        Winning,
        Losing,
        CampaignScene,
        OriginalComicsScene,
        WorldMap,
        Victory,
        Defeat,
        CardGeneration,
        CardUpgrade,
        CardUpgradeWaitingLoop,
        DeckEditor,
        Shop,
        RandomBoxIntro,
        RandomBoxLoop,
        RandomBoxWaitingLoop,
    }
}
