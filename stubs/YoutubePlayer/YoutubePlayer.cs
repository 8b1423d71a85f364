// Stands in for the Unity YouTube player asset (YoutubePlayer): plays a YouTube video through a VideoPlayer once it has
// resolved the video's stream URL. The stand-in reaches no video service, so Start reports the URL as not ready.
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Video;

public class YoutubePlayer : MonoBehaviour
{
    public string youtubeUrl;
    public VideoPlayer videoPlayer;
    public GameObject videoControllerCanvas;
    public Camera mainCamera;
    public UnityEvent OnVideoStarted = new UnityEvent();
    public UnityEvent OnVideoFinished = new UnityEvent();
    public UnityEvent OnYoutubeUrlAreNotReady = new UnityEvent();
    public UnityEvent OnYoutubeError = new UnityEvent();

    public void Start()
    {
        if (string.IsNullOrEmpty(youtubeUrl))
        {
            OnYoutubeError.Invoke();
            return;
        }
        OnYoutubeUrlAreNotReady.Invoke();
    }

    public void RetryPlayYoutubeVideo()
    {
        Start();
    }

    public void Stop()
    {
        if (videoPlayer != null) videoPlayer.Stop();
    }
}
