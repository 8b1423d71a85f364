// Stands in for the Unity YouTube player asset (YoutubeSubtitlesReader): shows a video's subtitles in a Text; offline,
// none can be loaded, so the text stays empty.
using UnityEngine;
using UnityEngine.UI;

public class YoutubeSubtitlesReader : MonoBehaviour
{
    public Text uiSubtitle;
    public string langCode;
    public string videoID;

    public void LoadSubtitle()
    {
        if (uiSubtitle != null) uiSubtitle.text = string.Empty;
    }
}
