/*
 * Relays MasterAudio PlaylistController song events to the Melvezo message system. Awake caches
 * the controller from the same GameObject and subscribes to its SongChanged and SongEnded events.
 * Each handler fills a message with the song name and controller, then dispatches it.
 */
using DarkTonic.MasterAudio;
using Melvezo;
using UnityEngine;

namespace Melvezo {
[AddComponentMenu("SUF/MasterAudio/MaPlaylistAssistant")]
[RequireComponent(typeof(PlaylistController))]
public partial class MAPlaylistAssistant : MonoBehaviour {
    public partial class SongChanged : MessageBase { }
    public partial class SongEnded : MessageBase { }

    /// <summary>
    /// One static message per type is shared by every instance and refilled before each dispatch,
    /// so a receiver's values are replaced on the next song event from any playlist.
    /// </summary>
    static readonly SongChanged changedMsg = new SongChanged();
    static readonly SongEnded endedMsg = new SongEnded();

    void Awake() {
        this.listController = this.GetComponent<PlaylistController>();
        this.listController.SongChanged += this.ListController_SongChanged;
        this.listController.SongEnded += this.ListController_SongEnded;
    }

    void OnDestroy() {
        // Unsubscribing through the cached controller keeps the PlaylistController from holding
        // delegates to this destroyed component.
        this.listController.SongEnded -= this.ListController_SongEnded;
        this.listController.SongChanged -= this.ListController_SongChanged;
    }

    void ListController_SongChanged(string newSongName) {
        changedMsg.NewSongName = newSongName;
        changedMsg.ListController = this.listController;
        changedMsg.Dispatch(null);
    }

    void ListController_SongEnded(string songName) {
        endedMsg.SongName = songName;
        endedMsg.ListController = this.listController;
        endedMsg.Dispatch(null);
    }
}
}
