/*
 * Plays an asset-bundle video through a file cache. The bytes are loaded as a TextAsset, written
 * once under persistentDataPath, and the VideoPlayer is switched to play that file by URL. Space
 * is checked before writing. When the write is refused and a WhenNotEnoughSpace handler exists,
 * the handler runs instead of playback.
 */
using UnityEngine.Video;
using UnityEngine;
using IxmeZa;
using System.IO;
using ClientMV;
using Melvezo;

namespace CientMV.Cutscene
{
  [DisallowMultipleComponent]
  [RequireComponent(typeof(VideoPlayer))]
  public partial class VideoPlayerHelper : MonoBehaviour
  {
    //---------------------------------------------------------------
    // 캐시에 비디오 파일을 만든다.
    public static bool CacheVideoFile(string assetPath)
    {
      // An existing cache file is reused as is, so its bytes are never rewritten or checked.
      var path = GetCacheFullPath(assetPath);
      if (!File.Exists(path))
      {
        // 1. 에셋번들에서 원본 비디오 파일을 로드한다
        var video = BundleResources.Load<TextAsset>(assetPath);
        if (video == null)
          return false;

        // 2. 비디오 파일을 작성할 때 용량부족으로 인해 파일용량이 부족할 우려가 있는 경우는 만화만 우선감상이 가능하도록 조치한다.(CBT용)
        var releaseCacheBytes = new GetDeviceUsableStorageByteSize();
        // The write is refused only when the storage query succeeds. A 100 MB video needs more
        // than 110 MB free, and exactly 110 MB free also refuses. A failed query lets the write go
        // ahead.
        if (releaseCacheBytes.Query() && releaseCacheBytes.DeviceFreeSpaceSize <= (ulong)(video.bytes.Length * 1.1f))
        {
          Resources.UnloadAsset(video);
          return false;
        }

        // 3. 캐시에 비디오파일을 작성한다.
        PathEx.AssurePath(path);
        File.WriteAllBytes(path, video.bytes);

        // 4. 원본은 RAM에서 제거
        Resources.UnloadAsset(video);
      }
      
      // Also true when the file was already cached.
      return true;
    }

    //---------------------------------------------------------------
    protected void AwakeInternal()
    {
      // With no handler attached, a failed cache falls through, and the File.Exists check below
      // then skips the player setup.
      if(!CacheVideoFile(assetPath) && WhenNotEnoughSpace != null)
      {
        WhenNotEnoughSpace();       // 용량이 부족한 경우 처리
        return;
      }

      var path = GetCacheFullPath(assetPath);
      if (File.Exists(path))
      {
        var player = GetComponent<VideoPlayer>();
        // Clears the clip and switches to URL mode so that the player reads the cached file.
        player.clip = null;
        player.source = VideoSource.Url;
        player.url = path;

        if(player.playOnAwake)
        {
          // Stopping first restarts playback from the new URL, since playOnAwake may already have
          // started the old source.
          player.Stop();
          player.Play();
        }
      }
    }

    //---------------------------------------------------------------
    void Awake()
    {
      AwakeInternal();
    }

    //---------------------------------------------------------------
    static string GetCacheFullPath(string assetPath)
    {
      // Builds the cache path from the asset path under a VideoCache folder in persistentDataPath,
      // with .mp4 appended.
      return PathEx.Combine(Application.persistentDataPath, PathEx.Combine("VideoCache", assetPath)) + ".mp4";
    }
  }
}
