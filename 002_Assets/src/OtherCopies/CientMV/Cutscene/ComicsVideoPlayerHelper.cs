/*
 * A cutscene video helper for comic pages. If the video cannot be cached for lack of space, it
 * moves on to the next page. While enabled, it hides the background download indicator.
 */
using UnityEngine.Video;
using UnityEngine;
using Melvezo;
using ClientMV;

namespace CientMV.Cutscene
{
  [DisallowMultipleComponent]
  [RequireComponent(typeof(VideoPlayer))]
  public class ComicsVideoPlayerHelper : VideoPlayerHelper
  {
    //-----------------------------------------------------
    // 디바이스 여유공간 부족할 시 컷씬 플레이어는 만화 페이지로 넘어감.
    void SkipComicsPage()
    {
      new OnGraphStartMessage().Dispatch("MoveToNextPage");
    }

    //-----------------------------------------------------
    void Awake()
    {
      // Subscribes before AwakeInternal runs, so a failed cache write already has a handler to
      // call.
      WhenNotEnoughSpace += SkipComicsPage;
      AwakeInternal();
    }

    //-----------------------------------------------------
    void OnEnable()
    { 
      new BackgroundDownloadIndicatorModule.VisibleIndicatorMessage { Visible = false}.Dispatch();
    }

    //-----------------------------------------------------
    void OnDisable()
    { 
      // Shows the indicator again, pairing with the hide in OnEnable.
      new BackgroundDownloadIndicatorModule.VisibleIndicatorMessage { Visible = true}.Dispatch();
    }
  }
}
