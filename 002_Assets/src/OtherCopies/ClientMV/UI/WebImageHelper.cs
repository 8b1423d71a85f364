/*
 * Loads an image from a URL into the Image on the same object and keeps the downloaded bytes in a
 * disk cache under the temporary cache folder. StartLoadingImage runs LoadingImage as a Unity
 * coroutine when not playing or when GameSystem is not initialized, and as a Chore otherwise;
 * IsLoading checks both handles. LoadingImage removes stale cache files, works out the cache path
 * and calls LoadingImageThroughUnityOnly. That method reuses the cached file when the server's
 * Last-Modified or ETag header shows it is current, and otherwise downloads the image and writes
 * it to the cache. The result comes back through the shared returnedTexture field and is wrapped
 * in a sprite named with a "<web>" prefix, so the next load can find that sprite and destroy it
 * along with its texture.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

using Melvezo;
using Melvezo.HttpModule;
using IxmeZa;
using DG.Tweening;

namespace ClientMV.UI
{
    [RequireComponent(typeof(Image))]
    [DisallowMultipleComponent]
    [ExecuteInEditMode]
    public partial class WebImageHelper : MonoBehaviour
    {
        #region Loading Image

        public bool IsLoading
        {
            get
            {
                // A chore counts as loading only while it is neither done nor canceled; the
                // coroutine counts as loading whenever its handle is set.
                return loadingCoroutine != null ||
                    (loadingChore != null && (!loadingChore.IsDone && !loadingChore.IsCanceled));
            }
        }
        protected string ImageUrl
        {
            get
            {
                return imageUrl.IsNullOrEmpty() ? string.Empty : imageUrl;
            }
        }
        protected string CachePath
        {
            get
            {
                return Application.temporaryCachePath + "/WebImageCache/";
            }
        }

        public void SetImageUrl(string url)
        {
            imageUrl = url;
            // Passing IsLoading as reload means a load already running is restarted with the new
            // URL; when nothing is running, a fresh load starts.
            StartLoadingImage(IsLoading);
        }
        private void OnEnable()
        {
            StartLoadingImage();
        }
        private void OnDisable()
        {
            // Both handles are cleared here; otherwise the next OnEnable would find a stale handle
            // and return early in StartLoadingImage without loading.
            if (loadingCoroutine != null) {
                StopCoroutine(loadingCoroutine);
                loadingCoroutine = null;
            }
            if (loadingChore != null) {
                loadingChore.Cancel();
                loadingChore = null;
            }
        }
        public virtual void Refresh()
        {
            // Calls made during a load are ignored; otherwise a reload is forced even if the same
            // URL was already loaded.
            if (IsLoading)
                return;

            StartLoadingImage(true);
        }

        // 7일 동안 사용되지 않는 캐시 파일 삭제
        protected void ClearOldCaches()
        {
            PathEx.AssurePath(CachePath);
            // The cutoff is seven days before now in local time, which matches GetLastAccessTime,
            // also in local time.
            DateTime days = (DateTime.Now - TimeSpan.FromDays(7.0));
            foreach (var item in Directory.GetFiles(CachePath))
            {
                // LoadingImage updates a file's access time after each successful load, so only
                // files left unused for a week are deleted.
                if (File.GetLastAccessTime(item) < days)
                {
                    File.Delete(item);
                }
            }
        }
        protected string GetCacheFilepath(string url)
        {
            if (url.IsNullOrEmpty())
                return string.Empty;

            int tempIndex = url.LastIndexOf('/');
            if (tempIndex == -1)
                tempIndex = 0;
            // Keeps only the text after the last slash, so "a/b/icon.png" becomes "icon.png", and
            // then "icon" once the extension is removed below.
            string filename = url.Substring(tempIndex + 1);
            foreach (var item in Path.GetInvalidFileNameChars())
            {
                filename = filename.Replace(item, '_');
            }
            tempIndex = filename.LastIndexOf('.');
            if (tempIndex != -1)
                filename = filename.Substring(0, tempIndex); // extension 제거

            // The hex hash of the full URL in front of the name keeps files with the same name
            // from different URLs apart in the cache folder.
            return Path.Combine(CachePath, string.Format("{0:X}_{1}", url.GetHashCode(), filename));
        }

        protected System.Collections.IEnumerator LoadingImageThroughSuf(string url, string localPath)
        {
            if (url.IsNullOrEmpty())
                yield break;

            PathEx.AssurePath(localPath);
            // Cleared first so that a failed attempt leaves null for the caller, not a texture
            // from an earlier load.
            returnedTexture = null;

            /** first trial **/
            LoadRequest req = new LoadRequest() { WebPath = url, LocalCachePath = localPath, FallbackToCache = true };
            // remote or local access
            yield return WaitFor.Reply(req);

            if (req.Success && req.Data != null) {
                // LoadImage resizes the 0x0 texture to the image's size; passing true marks it
                // non-readable, which frees the CPU-side copy.
                var texture = new Texture2D(0, 0, TextureFormat.RGBA32, false);
                if (texture.LoadImage(req.Data, true)) {
                    returnedTexture = texture;
                }
            }
        }

        protected System.Collections.IEnumerator LoadingImageThroughUnityOnly(string url, string localPath, bool isChore)
        {
            if (url.IsNullOrEmpty())
                yield break;

            PathEx.AssurePath(localPath);
            returnedTexture = null;

            // A HEAD request is sent only when a cached file exists; with no file, the code goes
            // straight to the download below.
            if (File.Exists(localPath)) {
                /** local time check **/
                // remote header check (HTTP::HEAD)
                using (UnityWebRequest headReq = UnityWebRequest.Head(url)) {
                    // As a chore the operation is waited on through WaitFor.Async; as a coroutine
                    // the AsyncOperation is yielded directly.
                    if (isChore)
                        yield return WaitFor.Async(headReq.SendWebRequest());
                    else
                        yield return headReq.SendWebRequest();

                    if (headReq.isDone && !headReq.isHttpError) {
                        // 서버의 지원에 따라 날짜 비교 (last-modified) 또는 해쉬값 비교(ETag)

                        // 날짜 비교
                        string lastModified = headReq.GetResponseHeader("last-modified");
                        if (!lastModified.IsNullOrEmpty()) {
                            DateTime parsedTime;
                            // The one-second margin allows for Last-Modified having whole-second
                            // precision: a file written at 10:00:00.600 against a header of
                            // 10:00:01 gives 10:00:01.600 >= 10:00:01, so the cache is used.
                            if (DateTime.TryParse(lastModified, out parsedTime) &&
                                (File.GetLastWriteTimeUtc(localPath) + TimeSpan.FromSeconds(1)) >= parsedTime.ToUniversalTime()) {
                                /** local data use **/
                                byte[] localData = null;
                                try {
                                    localData = File.ReadAllBytes(localPath);
                                } catch (IOException) { }
                                if (localData != null && localData.Length > 0) {
                                    Texture2D texture = new Texture2D(0, 0, TextureFormat.RGBA32, false);
                                    if (texture.LoadImage(localData, true))
                                    {
                                        returnedTexture = texture;
                                        // 파일 날짜가 늦고 로컬데이타 적재에 성공 했으면 여기서 종료
                                        yield break;
                                    }
                                }
                            }
                        }
                        else {
                            // ETag is used only when Last-Modified is missing; if Last-Modified is
                            // present but the date check fails, the code downloads without trying
                            // the ETag.
                            string etag = headReq.GetResponseHeader("ETag");
                            if (!etag.IsNullOrEmpty()) {
                                byte[] localData = null;
                                try {
                                    localData = File.ReadAllBytes(localPath);
                                } catch (IOException) { }
                                if (localData != null && localData.Length > 0) {
                                    // Lowercase hex MD5 of the cached bytes, compared with the
                                    // ETag after removing its quotes, so a match happens only when
                                    // the server's ETag is the content MD5.
                                    string eTag = System.BitConverter.ToString(System.Security.Cryptography.MD5.Create().ComputeHash(localData)).Replace("-", string.Empty).ToLower();
                                    if (eTag == etag.Trim('"')) {
                                        Texture2D texture = new Texture2D(0, 0, TextureFormat.RGBA32, false);
                                        if (texture.LoadImage(localData, true)) {
                                            returnedTexture = texture;
                                            // 해쉬가 똑같고 로컬 데이터 불러오기에 성공 했으면 여기서 종료
                                            yield break;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                /** local data is invalid **/
            }

            // happy new cache :D
            using (WWW www = new WWW(url)) {
                // Reached when there is no cached file, the HEAD request failed, or the cached
                // data was stale or could not be decoded.
                if (isChore)
                    yield return WaitFor.WWW(www);
                else
                    yield return www;

                Texture2D downloaded = string.IsNullOrEmpty(www.error) ? www.texture : null;
                if (downloaded != null) {
                    try {
                        // If the cache write fails, the downloaded texture is still used; the next
                        // load simply finds no valid cache.
                        File.WriteAllBytes(localPath, www.bytes);
                    } catch (IOException) { }
                    returnedTexture = downloaded;
                }
            }
        }

        protected virtual System.Collections.IEnumerator LoadingImage(bool isChore)
        {
            // Pruning runs at the start of every load.
            ClearOldCaches();

            var uiImage = GetComponent<Image>();
            // With no sprite yet, the fallback is assigned with zero alpha so it stays hidden
            // until the result decides whether to reveal it.
            if (uiImage.sprite == null) {
                uiImage.sprite = defaultFallback;
                uiImage.color = new Color(0, 0, 0, 0);
                uiImage.enabled = true; // for webimage
            }

            string url = ImageUrl;
            // With no URL, both handles are cleared so IsLoading turns false.
            if (url.IsNullOrEmpty()) {
                loadingCoroutine = null;
                loadingChore = null;
                yield break;
            }

            string localPath = GetCacheFilepath(url);
            if (!localPath.IsNullOrEmpty())
                PathEx.AssurePath(localPath);

            // request texture
            yield return LoadingImageThroughUnityOnly(url, localPath, isChore);

            // The object may have been destroyed during the download, so stop before touching its
            // components.
            if (this.IsDestroyed()) yield break;

            /** update image **/
            if (returnedTexture != null) {
                var texture = returnedTexture;
                texture.filterMode = FilterMode.Bilinear;
                texture.mipMapBias = -2f;
                // HideAndDontSave keeps the runtime texture out of saved scenes and out of
                // automatic unloading, so it has to be destroyed explicitly, as the code further
                // down does for the previous texture.
                texture.hideFlags = HideFlags.HideAndDontSave;

                try {
                    // Refreshing the access time resets the seven-day clock in ClearOldCaches; any
                    // failure here is ignored.
                    File.SetLastAccessTimeUtc(localPath, DateTime.UtcNow);
                } catch (System.Exception) {
                }

                Sprite deprecatedSprite = null;
                uiImage = GetComponent<Image>(); // 혹시 변경된 게 있을 수 있으니 다시
                // Only sprites created by this method carry the "<web>" prefix, so defaultFallback
                // and sprites assigned in the editor are never destroyed.
                if (uiImage.sprite != null && uiImage.sprite.name.StartsWith("<web>"))
                    deprecatedSprite = uiImage.sprite;

                // The sprite covers the whole texture with a centered pivot.
                var sprite = Sprite.Create(texture, Rect.MinMaxRect(0, 0, texture.width, texture.height), Vector2.one * 0.5f);
                sprite.name = "<web>" + url;
                sprite.hideFlags = HideFlags.HideAndDontSave;
                uiImage.sprite = sprite;

                // The fade runs only in play mode with the option turned on; otherwise the color
                // is set at once.
                if (Application.isPlaying && usingFadeInAfterLoading) {
                    uiImage.DOColor(Color.white, 0.25f);
                } else {
                    uiImage.color = Color.white;
                }

                // 새 텍스쳐 로드됬으면 이전 스프라이트는 지우자
                if (deprecatedSprite != null) {
                    Texture2D deprecatedTexture = deprecatedSprite.texture;
                    deprecatedSprite.DestroySelf();
                    // The comparison keeps the method from destroying the texture it has just
                    // assigned.
                    if (deprecatedTexture != null && deprecatedTexture != texture) {
                        // Destroy is not allowed outside play mode, so DestroyImmediate is used
                        // there.
                        if (Application.isPlaying) Destroy(deprecatedTexture); else DestroyImmediate(deprecatedTexture);
                    }
                }
            } else if (defaultFallback != null) {
                // Loading failed, so the placeholder that was hidden at the start is revealed.
                if (Application.isPlaying && usingFadeInAfterLoading) {
                    uiImage.DOColor(Color.white, 0.25f);
                } else {
                    uiImage.color = Color.white;
                }
            } else {
                // 기다리다 뜨는 것 방지, 로딩 실패해도 enabled를 끈다 alpha0으로 대체
                uiImage.enabled = false;
            }

            // Clearing the handles makes IsLoading false, so later calls to StartLoadingImage and
            // Refresh are not blocked.
            loadingCoroutine = null;
            loadingChore = null;
        }
        public void StartLoadingImage(bool reload = false)
        {
            // 에디터상에서 이미지 바꾸고 UI보게 할때 Chore.Execute해놓고 잘안됨
            //  ( IEnumerator GameSystem 난리남 .. EnterPlayMode 막 할 때 돌아감 )
            if (!GameSystem.IsInitialized || !Application.isPlaying) {
                if (loadingCoroutine != null) {
                    // Without reload, a coroutine that is still running is kept and this call does
                    // nothing.
                    if (!reload)
                        return;

                    StopCoroutine(loadingCoroutine);
                    loadingCoroutine = null;
                }

                // This path passes isChore false, so the loaders yield Unity operations directly
                // instead of using the WaitFor helpers.
                loadingCoroutine = StartCoroutine(LoadingImage(false));
                return;
            }

            if (loadingChore != null) {
                if (!reload)
                    return;

                loadingChore.Cancel();
                loadingChore = null;
            }

            // The chore path passes isChore true, and the handle is stored so that OnDisable,
            // SetImageUrl and Refresh can cancel or check it.
            loadingChore = Chore.Create(LoadingImage(true));
            loadingChore.Execute();
        }
        #endregion
    }
}
