/*
 * Loads a comic image into the attached Image from a web address built from a server base and a
 * language, and caches it locally per language. Every enabled instance is kept in a static
 * weak-reference list. The first enabled instance registers a language-change handler and the last
 * disabled one removes it; on a language change, Refresh resets the server URL and reloads every
 * live instance. In play, loading runs as a Chore through HttpModule; in the editor outside play,
 * the file is read at once from a local folder. Sprites made here are named with a "<web>" prefix
 * so the next load can destroy them.
 */
namespace ClientMV.UI
{
    using static ClientMV.Data.DB;
    using ClientMV.Localization;
    using Melvezo;
    using DG.Tweening;
    using IxmeZa;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.IO;
    using UnityEngine;
    using UnityEngine.UI;

    [DisallowMultipleComponent]
    [RequireComponent(typeof(Image))]
    [ExecuteInEditMode]
    public class ComicsWebImageHelper : MonoBehaviour
    {
        [SerializeField]
        string imageUrl;

        /// <summary>
        /// Null before the first load and after OnDisable.
        /// </summary>
        Chore loadingChore;

        #region Instances
        /// <summary>
        /// Counts enabled instances so the static handler is registered once and removed with the
        /// last one.
        /// </summary>
        static int handlerRefCount = 0;
        static List<IxmeZa.WeakReference<ComicsWebImageHelper>> instances = new List<IxmeZa.WeakReference<ComicsWebImageHelper>>();

        /// <summary>
        /// Also reports true when no chore exists, so an instance that has not started reads as
        /// loading.
        /// </summary>
        public bool IsLoading { get => loadingChore == null || (loadingChore != null && !loadingChore.IsDone && !loadingChore.IsCanceled); }
        #endregion

        static string serverUrl;

        #region Properites
        private string ServerUrl
        {
            get
            {
                // Built lazily from the default base and the target language, unless SetServer has
                // already filled it; Refresh and ClearAll reset it to null.
                if (serverUrl.IsNullOrEmpty())
                {
                    serverUrl = UnityPath.WebCombine("http://comics-patch.example/CM/Comics/1/", ClientMV.Data.DB.LocalizationDataRepository.TargetLanguage.ToString());
                }

                return serverUrl;
            }
        }
        private string ImageUrl
        {
            get
            {
                if (imageUrl.IsNullOrEmpty())
                {
                    return string.Empty;
                }
                return imageUrl;
            }

        }
        #endregion

        public static void SetServer(string serverAddress, Language language)
        {
            // This value is kept until Refresh or ClearAll sets it back to null.
            serverUrl = UnityPath.WebCombine(serverAddress, language.ToString());
        }

        public static bool DoneLoading()
        {
            // Returns false as soon as any live instance's chore is not done; dead references are
            // skipped, and an empty list gives true.
            foreach (var instance in instances)
            {
                if (!instance.IsAlive)
                    continue;

                if (!instance.Target.loadingChore.IsDone)
                {
                    return false;
                }

            }
            return true;
        }

        public static void ClearAll()
        {
            serverUrl = null;
            instances.Clear();
        }

        public static void Refresh()
        {
            serverUrl = null;
            foreach (var instance in instances)
            {
                if (!instance.IsAlive || instance.Target.GetComponent<Image>() == null)
                {
                    continue;
                }

                // reload: true cancels a running chore and starts a new one.
                instance.Target.StartLoadingImage(reload: true);
            }
        }

        #region UnityMethods
        private void OnEnable()
        {
            instances.Add(new IxmeZa.WeakReference<ComicsWebImageHelper>(this));

            StartLoadingImage();

            // If GameSystem is not initialized yet, the handler is not registered, but the count
            // still goes up.
            if (handlerRefCount == 0 && GameSystem.IsInitialized)
            {
                var dispatcher = GameSystem.Dispatcher;
                dispatcher.RegisterHandler<ChangeLanguageMessage>(OnLanguageChanged);
            }
            ++handlerRefCount;
        }

        private void OnDisable()
        {
            --handlerRefCount;
            if (handlerRefCount == 0 && GameSystem.IsInitialized)
            {
                var dispatcher = GameSystem.Dispatcher;
                dispatcher.UnregisterHandler<ChangeLanguageMessage>(OnLanguageChanged);
            }

            // Removes this instance together with any dead references.
            instances.RemoveAll((item) => !item.IsAlive || item.Target == this);

            // Cancelling stops the coroutine from writing to this Image after it has been
            // disabled.
            if (loadingChore != null)
            {
                loadingChore.Cancel();
                loadingChore = null;
            }
        }
        #endregion //UnityMethods

        [Handler]
        static void OnLanguageChanged(ChangeLanguageMessage msg)
        {
            Refresh();
        }

        IEnumerator LoadingImage()
        {
            Texture2D tex = new Texture2D(0, 0, TextureFormat.RGBA32, false);
            bool loadSuccess = false;

            {
                var imageComponent = GetComponent<Image>();
                Color clearColor = new Color(0, 0, 0, 0);
                // The image stays transparent while loading and fades to white after a successful
                // load.
                imageComponent.color = clearColor;

                string url = UnityPath.WebCombine(ServerUrl, ImageUrl);

                // The language is taken as the path segment after the last '/' of ServerUrl.
                string lang = ServerUrl.Substring(ServerUrl.LastIndexOf("/") + 1);
                // The cache path is persistentDataPath/ComicsCache/<lang>/<ImageUrl>.
                string localPath = Application.persistentDataPath + "/ComicsCache/" + lang + "/" + ImageUrl;

                PathEx.AssurePath(localPath);
                
                var req = new HttpModule.LoadRequest()
                {
                    WebPath = url,
                    LocalCachePath = localPath,
                    FallbackToCache = true,
                };
                yield return WaitFor.Reply(req);


                if (req.Success && req.Data != null)
                {
                    // Passing true to LoadImage marks the texture non-readable, which frees its
                    // CPU-side copy.
                    tex.LoadImage(req.Data, true);
                    tex.filterMode = FilterMode.Bilinear;
                    tex.mipMapBias = -2;
                    tex.hideFlags = HideFlags.HideAndDontSave;

                    loadSuccess = true;
                }
                else
                {
                    // On failure the texture is destroyed and the Image is hidden.
                    tex.DestroySelf();
                    imageComponent.enabled = false;
                }
            }

            // The object may have been destroyed during the request wait.
            if (this.IsDestroyed())
                yield break;

            if (loadSuccess)
            {
                var image = GetComponent<Image>();
                // Only sprites made here carry the "<web>" prefix, so authored sprites are never
                // destroyed.
                if (image.sprite != null && image.sprite.name.StartsWith("<web>"))
                {
                    image.sprite.texture.DestroySelf();
                    image.sprite.DestroySelf();
                }

                image.enabled = true;
                image.DOColor(Color.white, 0.1f);

                var sp = Sprite.Create(tex, Rect.MinMaxRect(0, 0, tex.width, tex.height), Vector2.one * 0.5f);
                sp.name = "<web>" + ImageUrl;
                sp.hideFlags = HideFlags.HideAndDontSave;

                image.sprite = sp;
                // Resizes the rect to the texture's pixel size.
                image.SetNativeSize();
            }
        }

        void LoadingImageInEditor()
        {
            Texture2D downloadedTex = new Texture2D(0, 0, TextureFormat.RGBA32, false);

            string lang = ServerUrl.Substring(ServerUrl.LastIndexOf("/") + 1);

            string localPath = UnityPath.Combine("Comics", UnityPath.Combine(lang, ImageUrl));
            // If the file is missing, the empty 0x0 texture is still turned into a sprite.
            if (File.Exists(localPath))
            {
                downloadedTex.LoadImage(File.ReadAllBytes(localPath), true);
                downloadedTex.filterMode = FilterMode.Bilinear;
                downloadedTex.mipMapBias = -2;
                downloadedTex.hideFlags = HideFlags.HideAndDontSave;
            }

            var image = GetComponent<Image>();
            if (image.sprite != null && image.sprite.name.StartsWith("<web>"))
            {
                image.sprite.texture.DestroySelf();
                image.sprite.DestroySelf();
            }

            image.DOColor(Color.white, 0.1f);


            var sp = Sprite.Create(downloadedTex, Rect.MinMaxRect(0, 0, downloadedTex.width, downloadedTex.height), Vector2.one * 0.5f);
            sp.name = "<web>" + ImageUrl;
            sp.hideFlags = HideFlags.HideAndDontSave;

            image.sprite = sp;
            image.SetNativeSize();
        }

        public void StartLoadingImage(bool reload = false)
        {
            // In the editor outside play, the image loads synchronously with no chore.
            if (Application.isEditor && Application.isPlaying == false)
            {
                LoadingImageInEditor();
                return;
            }

            // The chore is not cleared when it finishes, so without reload a second call does
            // nothing, even after loading is complete.
            if (loadingChore != null)
            {
                if (!reload)
                    return;

                loadingChore.Cancel();
            }
            loadingChore = Chore.Execute(LoadingImage());
        }
    }
}
