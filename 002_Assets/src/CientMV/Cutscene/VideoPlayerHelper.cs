/*
 * Copies a video, stored in a bundle as a text asset's raw bytes, into a file under persistent
 * storage and points the attached VideoPlayer at that file by URL. Awake runs AwakeInternal, which
 * caches first and configures the player only if the cache file then exists. A failed cache can
 * end setup early through the WhenNotEnoughSpace callback.
 */
using Melvezo;
using IxmeZa;
using System;
using System.IO;
using UnityEngine;
using UnityEngine.Video;

namespace CientMV.Cutscene
{
    [DisallowMultipleComponent]
    [RequireComponent(typeof(VideoPlayer))]
    public class VideoPlayerHelper : MonoBehaviour
    {
        [Sirenix.OdinInspector.InfoBox("번들의 확장자가 bytes인 비디오 어셋 경로 (확장자 빼고 입력)", Sirenix.OdinInspector.InfoMessageType.Info)]
        [SerializeField]
        private string assetPath;

        /// <summary>
        /// Invoked whenever CacheVideoFile returns false, which also covers a missing bundle asset,
        /// not only low storage.
        /// </summary>
        protected Action WhenNotEnoughSpace;

        /// <summary>
        /// Maps an asset path to persistentDataPath/VideoCache/&lt;assetPath&gt;.mp4, so the same
        /// asset path always resolves to the same file.
        /// </summary>
        private static string GetCacheFullPath(string assetPath)
        {
            return PathEx.Combine(Application.persistentDataPath, PathEx.Combine("VideoCache", assetPath))+".mp4";
        }

        // assetPath의 에셋을 캐시 경로에 저장하고 결과를 반환한다.
        public static bool CacheVideoFile(string assetPath)
        {
            string cachePath = GetCacheFullPath(assetPath); // 캐시 경로

            // An existing file is reused as is, with no size or content check, and counts as
            // success.
            if (!File.Exists(cachePath))
            {
                TextAsset asset = BundleResources.Load<TextAsset>(assetPath);
                if (asset == null)
                    return false; // 캐시할 특정 에셋이 존재하지 않음.

                // The asset needs more than 10% headroom; for a 1,000,000-byte asset, free space
                // must exceed 1,100,000 bytes, and exactly that amount counts as too little.
                var queryDeviceSpace = new ClientMV.GetDeviceUsableStorageByteSize();

                // 여유 공간 조회에 실패했다면 공간 검사를 건너뛴다.
                if (!queryDeviceSpace.Query() || queryDeviceSpace.DeviceFreeSpaceSize > (ulong)(asset.bytes.Length * 1.1f))
                {
                    // 캐시 경로에 쓰기.
                    PathEx.AssurePath(cachePath);
                    File.WriteAllBytes(cachePath, asset.bytes);
                    // The loaded text asset is released once its bytes are written, and also on
                    // the failure path below.
                    Resources.UnloadAsset(asset);
                }
                else
                {
                    // 여유 공간 부족.
                    Resources.UnloadAsset(asset);
                    return false;
                }
            }

            return true;
        }

        protected void AwakeInternal()
        {
            // 캐시 파일 생성
            bool cachingFinished = (CacheVideoFile(assetPath));

            // With no handler set, a failed cache does not stop setup; the file check below then
            // decides whether the player is configured.
            if(!cachingFinished && WhenNotEnoughSpace != null)
            {
                WhenNotEnoughSpace();
                return;
            }

            string cachePath = GetCacheFullPath(assetPath); // 캐시 경로

            if (File.Exists(cachePath))
            {
                var vp = GetComponent<VideoPlayer>();
                // Clearing the clip and switching to Url makes the player read the cached file
                // rather than any clip assigned in the inspector.
                vp.clip = null;
                vp.source = VideoSource.Url;
                vp.url = cachePath;

                if (vp.playOnAwake)
                {
                    // Stopping before playing restarts playback so that it uses the new URL.
                    vp.Stop();
                    vp.Play();
                }
            }
        }

        void Awake()
        {
            AwakeInternal();
        }        
    }
}
