using DarkTonic.MasterAudio;

namespace Melvezo {
// MAPlaylistAssistant 의 나머지: 곡이 바뀌거나 끝났다는 메시지의 내용과 지켜보는 PlaylistController.
public partial class MAPlaylistAssistant {
    public partial class SongChanged {
        public string NewSongName;
        /// <summary>
        /// Carries the sending controller, so a receiver can tell which playlist the change came
        /// from.
        /// </summary>
        public PlaylistController ListController;
    }

    public partial class SongEnded {
        public string SongName;
        public PlaylistController ListController;
    }

    private PlaylistController listController;
}
}
