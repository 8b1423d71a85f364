/*
 * Shows an image from a web URL on the sibling UI Image and caches the downloaded bytes under the
 * temporary cache folder. StartLoadingImage runs LoadingImage either as a plain Unity coroutine
 * (outside play mode or before GameSystem is initialized) or as a Chore, and IsLoading reflects
 * whichever handle is live. LoadingImage purges cache files not accessed for seven days, shows the
 * fallback invisibly, and runs a loader that leaves its result in the shared returnedTexture
 * field. It then wraps that texture in a "<web>"-named sprite, fades it in, and destroys the
 * previous web sprite and its texture. OnDisable cancels any running load and OnEnable starts a
 * new one.
 */
using System;
using System.Collections;
using System.IO;
using System.Security.Cryptography;
using Melvezo;
using DG.Tweening;
using IxmeZa;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

namespace ClientMV.UI
{
    /// <summary>
    /// ExecuteInEditMode lets OnEnable start loads in the editor, where Application.isPlaying is
    /// false, so StartLoadingImage takes the plain coroutine branch.
    /// </summary>
    [DisallowMultipleComponent]
    [RequireComponent(typeof(Image))]
    [ExecuteInEditMode]
    public class WebImageHelper : MonoBehaviour
    {
        [SerializeField]
        protected string imageUrl;
        [SerializeField]
        protected Sprite defaultFallback;
        /// <summary>
        /// Each branch of StartLoadingImage tracks only its own handle; LoadingImage nulls both
        /// when it finishes or finds no URL.
        /// </summary>
        protected Chore loadingChore;
        protected Coroutine loadingCoroutine;
        /// <summary>
        /// Result slot shared by the loader coroutines and LoadingImage; each loader resets it to
        /// null first, so a failed load leaves null behind.
        /// </summary>
        protected Texture2D returnedTexture;
        
        [SerializeField]
        protected bool usingFadeInAfterLoading = true;

        /// <summary>
        /// True while a coroutine handle is held, or while a chore is held that is neither done nor
        /// canceled.
        /// </summary>
        public bool IsLoading
        {
            get { return loadingCoroutine != null || (loadingChore != null && !loadingChore.IsDone && !loadingChore.IsCanceled); }
        }

        protected string ImageUrl
        {
            get
            {
                if (imageUrl.IsNullOrEmpty()) return string.Empty;
                return imageUrl;
            }
        }

        /// <summary>
        /// Has a trailing slash, and GetCacheFilepath builds every cache file name inside it.
        /// </summary>
        protected string CachePath
        {
            get { return Application.temporaryCachePath + "/WebImageCache/"; }
        }

        /// <summary>
        /// Passes IsLoading as reload, so a load already running for the previous URL is stopped
        /// and restarted with the new one.
        /// </summary>
        public void SetImageUrl(string url)
        {
            imageUrl = url;
            StartLoadingImage(IsLoading);
        }

        void OnEnable()
        {
            StartLoadingImage();
        }

        void OnDisable()
        {
            if (loadingCoroutine != null)
            {
                StopCoroutine(loadingCoroutine);
                loadingCoroutine = null;
            }
            if (loadingChore != null)
            {
                loadingChore.Cancel();
                loadingChore = null;
            }
        }

        /// <summary>
        /// Does nothing while a load is running; otherwise forces a new load, which revalidates the
        /// cached copy.
        /// </summary>
        public virtual void Refresh()
        {
            if (IsLoading) return;

            StartLoadingImage(true);
        }

        /// <summary>
        /// Deletes cache files whose last access time is more than seven days before now, so a file
        /// last read eight days ago is removed. LoadingImage updates the access time after each
        /// successful load, so images still in use survive.
        /// </summary>
        protected void ClearOldCaches()
        {
            PathEx.AssurePath(CachePath);
            var tooOld = DateTime.Now - TimeSpan.FromDays(7);

            string[] liveCaches = Directory.GetFiles(CachePath);
            foreach (string path in liveCaches)
            {
                if (File.GetLastAccessTime(path) < tooOld)
                {
                    File.Delete(path);
                }
            }
        }

        /// <summary>
        /// Builds the cache name as the URL hash in hex, an underscore, then the last path segment
        /// with invalid file-name characters turned into '_' and the extension removed. For
        /// example, ".../img/banner.png" becomes "&lt;hash&gt;_banner", and the hash prefix keeps
        /// same-named files from different paths apart.
        /// </summary>
        protected string GetCacheFilepath(string url)
        {
            if (url.IsNullOrEmpty()) return string.Empty;

            //해시값하고 파일명을 이어붙여서 해결
            int lastUrlSlash = url.LastIndexOf('/');
            if (lastUrlSlash == -1) lastUrlSlash = 0;

            string filename = url.Substring(lastUrlSlash + 1);
            char[] invalidChars = Path.GetInvalidFileNameChars();
            foreach (char invalid in invalidChars)
            {
                filename = filename.Replace(invalid, '_');
            }

            int ext = filename.LastIndexOf('.');
            if (ext != -1) filename = filename.Substring(0, ext);

            string resourceLocalPath = Path.Combine(CachePath, string.Format("{0:X}_{1}", url.GetHashCode(), filename));
            return resourceLocalPath;
        }

        /// <summary>
        /// Loads through a Melvezo.HttpModule.LoadRequest that is given the cache path and may fall
        /// back to it. Only bytes that decode as an image become returnedTexture.
        /// </summary>
        protected IEnumerator LoadingImageThroughSuf(string url, string localPath)
        {
	        
            if (url.IsNullOrEmpty()) yield break;
            PathEx.AssurePath(localPath);
            returnedTexture = null;

            var req = new Melvezo.HttpModule.LoadRequest {WebPath = url, LocalCachePath = localPath, FallbackToCache = true};
            yield return Melvezo.WaitFor.Reply(req);
            if (req.Success && req.Data != null)
            {
                var tex = new Texture2D(0, 0, TextureFormat.RGBA32, false);
                // markNonReadable true drops the CPU-side copy of the pixels after upload, so the
                // texture cannot be read back with GetPixels.
                if (tex.LoadImage(req.Data, true))
                {
                    returnedTexture = tex;
                }
            }
        }

        /// <summary>
        /// Revalidates an existing cache file with a HEAD request and falls back to a full
        /// download. isChore selects the Melvezo.WaitFor wrappers when running inside a Chore, and
        /// a plain yield when running as a Unity coroutine.
        /// </summary>
        protected IEnumerator LoadingImageThroughUnityOnly(string url, string localPath, bool isChore)
        {
            if (url.IsNullOrEmpty()) yield break;
            PathEx.AssurePath(localPath);
            returnedTexture = null;

            #region Loading from the cache first using head and last-modified/Etag checking
            //explanation: http://opentutorials.org/module/384/4197
            //Read a file first(when we have a local cache)
            //Send a head request and check the last-modified or eTag
            //If last-modified or eTag is the same, use the cache
            //If not, perform GET request and download the latest one and save to local
            //WWW will load from the cache if request is failed

            if (File.Exists(localPath))
            {
                // The HEAD request is sent only when a cache file exists; without one the code
                // goes straight to the download.
                using (UnityWebRequest headRequest = UnityWebRequest.Head(url))
                {
                    if (isChore)
                    {
                        yield return Melvezo.WaitFor.Async(headRequest.SendWebRequest());
                    }
                    else
                    {
                        yield return headRequest.SendWebRequest();
                    }

                    // An HTTP error on the HEAD request skips the cache and falls through to the
                    // download.
                    if (headRequest.isDone && !headRequest.isHttpError)
                    {
                        // Last-Modified is checked first. ETag is used only when that header is
                        // missing or empty.
                        string value = headRequest.GetResponseHeader("last-modified");
                        if (value.IsNullOrEmpty())
                        {
                            value = headRequest.GetResponseHeader("ETag");
                            if (!value.IsNullOrEmpty())
                            {
                                byte[] fileDownloaded = null;
                                try
                                {
                                    fileDownloaded = File.ReadAllBytes(localPath);
                                }
                                catch (IOException)
                                {
                                }

                                if (fileDownloaded != null && fileDownloaded.Length > 0)
                                {
                                    using (MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider())
                                    {
                                        // A cache hit needs the ETag, with its quotes stripped, to
                                        // equal the lowercase hex MD5 of the cached bytes. Any
                                        // other ETag format never matches, so the file is
                                        // downloaded again.
                                        string md5Value = BitConverter.ToString(md5.ComputeHash(fileDownloaded)).Replace("-", string.Empty).ToLower();
                                        value = value.Trim('"');

                                        if (md5Value == value)
                                        {
                                            var texture = new Texture2D(0, 0, TextureFormat.RGBA32, false);
                                            if (texture.LoadImage(fileDownloaded, true))
                                            {
                                                this.returnedTexture = texture;
                                                yield break;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        else
                        {
                            // If the date fails to parse, the cache is not used and the file is
                            // downloaded.
                            DateTime remoteTime;
                            if (DateTime.TryParse(value, out remoteTime))
                            {
                                DateTime localTime = File.GetLastWriteTimeUtc(localPath);
                                // Uses the cache when the file's UTC write time plus one second is
                                // at or after the server time. For example, a file written at
                                // 10:00:00.5 with Last-Modified 10:00:01 gives 10:00:01.5, which
                                // is not earlier, so the cache is used.
                                if ((localTime + TimeSpan.FromSeconds(1)) >= remoteTime.ToUniversalTime())
                                {
                                    byte[] fileDownloaded = null;
                                    try
                                    {
                                        fileDownloaded = File.ReadAllBytes(localPath);
                                    }
                                    catch (IOException)
                                    {
                                    }

                                    // An unreadable or empty cache file falls through to a fresh
                                    // download.
                                    if (fileDownloaded != null && fileDownloaded.Length > 0)
                                    {
                                        var texture = new Texture2D(0, 0, TextureFormat.RGBA32, false);
                                        if (texture.LoadImage(fileDownloaded, true))
                                        {
                                            this.returnedTexture = texture;
                                            yield break;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            #endregion

            // The downloaded bytes are saved only after they decode as an image. A failed write is
            // ignored and the texture is still returned; a failed decode destroys the texture and
            // leaves the result null.
            using (var www = new WWW(url))
            {
                if (isChore)
                {
                    yield return Melvezo.WaitFor.WWW(www);
                }
                else
                {
                    yield return www;
                }

                if (string.IsNullOrEmpty(www.error))
                {
                    byte[] downloadedBytes = www.bytes;
                    var texture = new Texture2D(0, 0, TextureFormat.RGBA32, false);
                    if (texture.LoadImage(downloadedBytes, true))
                    {
                        try
                        {
                            File.WriteAllBytes(localPath, downloadedBytes);
                        }
                        catch (IOException)
                        {
                        }
                        returnedTexture = texture;
                    }
                    else
                    {
                        texture.DestroySelf();
                    }
                }
            }
        }
        protected virtual IEnumerator LoadingImage(bool isChore)
        {
            ClearOldCaches();

            Image image = GetComponent<Image>();
            // An Image with no sprite gets the fallback at zero alpha, so it can fade in later
            // without flashing.
            if (image.sprite == null)
            {
                image.sprite = defaultFallback;
                image.color = new Color(0f, 0f, 0f, 0f);
                image.enabled = true;
            }

            string url = ImageUrl;
            // With no URL the handles are cleared, so IsLoading turns false, and the Image keeps
            // whatever it shows.
            if (String.IsNullOrEmpty(url))
            {
                loadingCoroutine = null;
                loadingChore = null;
                yield break;
            }

            string localPath = GetCacheFilepath(url);
            
            if (localPath.IsNullOrEmpty() == false)
                PathEx.AssurePath(localPath);
            
            // The Unity-only loader is the one used here; it fills returnedTexture.
            yield return LoadingImageThroughUnityOnly(url, localPath, isChore);
	        
            // The component may be destroyed during the download, and then nothing below is
            // touched.
            if (this.IsDestroyed()) yield break;
	        

            if (returnedTexture != null)
            {
                Texture2D givenTexture = returnedTexture;
                givenTexture.filterMode = FilterMode.Bilinear;
                givenTexture.mipMapBias = -2f;
                // HideAndDontSave keeps the texture out of scene saving and automatic unloading,
                // so it is freed only when a later load replaces it.
                givenTexture.hideFlags = HideFlags.HideAndDontSave;

                try
                {
                    // Refreshes the access time that ClearOldCaches checks; failures, such as a
                    // missing file, are ignored.
                    File.SetLastAccessTimeUtc(localPath, DateTime.UtcNow);
                }
                catch (Exception)
                {
                }

                Sprite oldSprite = null;

                image = GetComponent<Image>();
                // Only sprites named with the "<web>" prefix were made by this component and may
                // be destroyed; the fallback and other assigned sprites are left alone.
                if (image.sprite != null && image.sprite.name.StartsWith("<web>"))
                {
                    oldSprite = image.sprite;
                }
                
                Sprite s = Sprite.Create(givenTexture, Rect.MinMaxRect(0f, 0f, givenTexture.width, givenTexture.height), Vector2.one * 0.5f);
                s.name = "<web>" + url;
                s.hideFlags = HideFlags.HideAndDontSave;

                image.sprite = s;
                if (Application.isPlaying && usingFadeInAfterLoading)
                {
                    image.DOColor(Color.white, 0.25f);
                }
                else
                {
                    image.color = Color.white;
                }

                if (oldSprite != null)
                {
                    Texture2D oldTexture = oldSprite.texture;
                    oldSprite.DestroySelf();
                    // The old texture is kept if the new sprite happens to reuse it.
                    if (oldTexture != null && oldTexture != givenTexture)
                    {
                        oldTexture.DestroySelf();
                    }
                }
            }
            else if (defaultFallback != null)
            {
                if (Application.isPlaying && usingFadeInAfterLoading)
                {
                    image.DOColor(Color.white, 0.25f);
                }
                else
                {
                    image.color = Color.white;
                }
            }
            else
            {
                // With no texture and no fallback, the Image is hidden.
                image.enabled = false;
            }

            loadingCoroutine = null;
            loadingChore = null;
        }

        /// <summary>
        /// When reload is false and a load is already running in the chosen mode, the call does
        /// nothing. When reload is true, the running load is stopped or canceled before a new one
        /// starts. The Chore must be created and then executed for it to run.
        /// </summary>
        public void StartLoadingImage(bool reload = false)
        {
            if (GameSystem.IsInitialized == false || !Application.isPlaying)
            {
                if (loadingCoroutine != null)
                {
                    if (!reload) return;
                    StopCoroutine(loadingCoroutine);
                    loadingCoroutine = null;
                }
                loadingCoroutine = StartCoroutine(LoadingImage(false));
            }
            else
            {
                if (loadingChore != null)
                {
                    if (!reload) return;
                    loadingChore.Cancel();
                    loadingChore = null;
                }
                loadingChore = Chore.Create(LoadingImage(true));
                loadingChore.Execute();
            }
        }
    }
}
