/*
 * Loads a comic image for the attached Image: in play mode through an HTTP request with a local
 * cache path, in edit mode by reading a file from disk. The loaded texture is wrapped in a sprite
 * whose name starts with "<web>". The server URL, the weak list of enabled instances and the
 * language-handler count are static and shared by every instance. OnEnable registers the instance
 * and starts a load, and OnDisable removes it and cancels the load. A language change or Refresh
 * clears the cached URL and reloads every live instance.
 */
using System.Collections;
using System.Collections.Generic;
using static ClientMV.Data.DB;
using ClientMV.Localization;
using Melvezo;
using DG.Tweening;
using IxmeZa;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

namespace ClientMV.UI
{
    [DisallowMultipleComponent]
    [RequireComponent(typeof(Image))]
    [ExecuteInEditMode]
    public partial class ComicsWebImageHelper : MonoBehaviour
    {
        /// <summary>
        /// True both before any chore exists and while the current chore is neither done nor
        /// canceled.
        /// </summary>
        public bool IsLoading => loadingChore == null || loadingChore is { IsDone: false, IsCanceled: false };

        // 서버 어드레스 + 언어
        private string ServerUrl
        {
            get
            {
                // Built lazily and cached in the static field; after ClearAll or Refresh it is
                // rebuilt from the fixed base and the language current at that moment.
                if (serverUrl.IsNullOrEmpty())
                {
                    serverUrl = UnityPath.WebCombine($"http://comics-cdn.example/CM/Comics/1/",
                        LocalizationDataRepository.TargetLanguage.ToString());
                }

                return serverUrl;
            }
        }

        /// <summary>
        /// Maps a null URL to an empty string so the path and name concatenations never see null.
        /// </summary>
        private string ImageUrl => imageUrl.IsNullOrEmpty() ? "" : imageUrl;

        /// <summary>
        /// Lets the first enabled instance register the shared language handler and the last
        /// disabled one unregister it.
        /// </summary>
        private static int handlerRefCount = 0;

        [ColoredList(MelvezoColor.GreenYellow)]
        private static List<UWeakReference<ComicsWebImageHelper>> instances = new List<UWeakReference<ComicsWebImageHelper>>();

        public static void SetServer(string serverAddress, Language language)
        {
            serverUrl = UnityPath.WebCombine(serverAddress, language.ToString());
        }

        /// <summary> 현재 File Downloader 에 등록된 모든 로딩작업이 완료되었는지? </summary>
        public static bool DoneLoading()
        {
            foreach (var item in instances)
            {
                // Returns false on the first live instance whose chore is not done; dead
                // references are skipped.
                if (item.IsAlive && item.Target.loadingChore.IsDone == false)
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

            // Reload is true, so each live instance cancels any running chore and starts a new one
            // against the rebuilt URL.
            foreach (var item in instances)
            {
                if (item.IsAlive && item.Target.GetComponent<Image>() != null)
                {
                    item.Target.StartLoadingImage(true);
                }
            }
        }

        private void OnEnable()
        {
            instances.Add(new UWeakReference<ComicsWebImageHelper>(this));
            StartLoadingImage();

            // If GameSystem is not initialized at the first enable, the count still rises and
            // later enables register nothing.
            if (handlerRefCount == 0 && GameSystem.IsInitialized)
            {
                GameSystem.Dispatcher.RegisterHandler<ChangeLanguageMessage>(OnLanguageChanged);
            }
            ++handlerRefCount;
        }

        private void OnDisable()
        {
            --handlerRefCount;
            if (handlerRefCount == 0 && GameSystem.IsInitialized)
            {
                GameSystem.Dispatcher.UnregisterHandler<ChangeLanguageMessage>(OnLanguageChanged);
            }

            instances.RemoveAll((item) => !item.IsAlive || item.Target == this);

            // Nulling the chore lets the next OnEnable start a fresh load, since StartLoadingImage
            // returns early while a chore is set.
            if (loadingChore != null)
            {
                loadingChore.Cancel();
                loadingChore = null;
            }
        }

        [Handler]
        private static void OnLanguageChanged(ChangeLanguageMessage msg)
        {
            Refresh();
        }

        private IEnumerator LoadingImage()
        {
            // A 0x0 placeholder; LoadImage replaces its size and contents with the decoded data.
            var texture = new Texture2D(0, 0, TextureFormat.RGBA32, false);
            var isDownloaded = false;

            var img = GetComponent<Image>();
            // The image stays fully transparent until a successful load fades it to white over 0.1
            // seconds.
            img.color = new Color(0, 0, 0, 0);

            var imgUrl = UnityPath.WebCombine(ServerUrl, ImageUrl);
            // The text after the last '/' names the cache folder. For example, a server URL
            // "a/b/xyz" gives "xyz", so the file is cached under ComicsCache/xyz/ followed by the
            // image URL.
            var projectName = ServerUrl.Substring(ServerUrl.LastIndexOf("/") + 1);
            var localPath = Application.persistentDataPath + "/ComicsCache/" + projectName + "/" + ImageUrl;
            localPath.AssurePath();

            var loadRequest = new HttpModule.LoadRequest()
            {
                WebPath = imgUrl,
                LocalCachePath = localPath,
                FallbackToCache = true,
            };

            // Suspends the coroutine until the HTTP module replies to the request.
            yield return WaitFor.Reply(loadRequest);

            if (loadRequest.Success && loadRequest.Data != null)
            {
                texture.LoadImage(loadRequest.Data);

                texture.filterMode = FilterMode.Bilinear;
                texture.mipMapBias = -2; // 의도한 것보다 흐릿하게 나옴 보정
                texture.hideFlags = HideFlags.DontUnloadUnusedAsset | HideFlags.HideAndDontSave;

                isDownloaded = true;
            }
            else
            {
                UnityObjectEx.DestroySelf(texture);
                // On failure the placeholder texture is freed and the Image is hidden.
                img.enabled = false;
            }

            loadRequest = null;
            img = null;

            // 이 시점에 비활성화 되었을 수 있음.
            if (UnityObjectEx.IsDestroyed(this))
            {
                yield break;
            }

            if (isDownloaded == true)
            {
                // 웹로딩으로 sprite 할당이 발생했으면, 이전에 할당된 이미지 리소스를 해제한다.
                var targetImage = GetComponent<Image>();
                // Only sprites tagged "<web>" came from this component, so sprites from other
                // sources are left alone. The texture is read before the sprite is destroyed.
                if (targetImage.sprite != null && targetImage.sprite.name.StartsWith("<web>"))
                {
                    var oldTexture = targetImage.sprite.texture;
                    UnityObjectEx.DestroySelf(targetImage.sprite);
                    UnityObjectEx.DestroySelf(oldTexture);
                }

                targetImage.DOColor(Color.white, 0.1f);

                // 텍스쳐를 Sprite에 할당
                var sprite = Sprite.Create(
                    texture,
                    Rect.MinMaxRect(0f, 0f, texture.width, texture.height),
                    Vector2.one * 0.5f);

                sprite.name = $"<web>{ImageUrl}";
                sprite.hideFlags = HideFlags.DontUnloadUnusedAsset | HideFlags.HideAndDontSave;
                targetImage.sprite = sprite;

                // NativeSize로 한번 이미지를 맞춰준다.
                targetImage.SetNativeSize();
            }
        }

        private void LoadingImageInEditor()
        {
            var img = GetComponent<Image>();

            var texture = new Texture2D(0, 0, TextureFormat.RGBA32, false);
            // Uses the same folder name as the play-mode cache but reads synchronously from a
            // relative Comics folder; if the file is missing, the sprite is still built from the
            // 0x0 texture.
            var projectName = ServerUrl.Substring(ServerUrl.LastIndexOf("/") + 1);
            string localPath = UnityPath.Combine("Comics", UnityPath.Combine(projectName, ImageUrl));
            if (System.IO.File.Exists(localPath))
            {
                texture.LoadImage(System.IO.File.ReadAllBytes(localPath));

                texture.filterMode = FilterMode.Bilinear;
                texture.mipMapBias = -2f; // 의도한 것보다 흐릿하게 나옴 보정
                texture.hideFlags = HideFlags.DontUnloadUnusedAsset | HideFlags.HideAndDontSave;
            }

            // 웹로딩으로 sprite 할당이 발생했으면, 이전에 할당된 이미지 리소스를 해제한다.
            if (img.sprite != null && img.sprite.name.StartsWith("<web>"))
            {
                UnityObjectEx.DestroySelf(img.sprite.texture);
                UnityObjectEx.DestroySelf(img.sprite);
            }

            img.DOColor(Color.white, 0.1f);

            // 텍스쳐를 Sprite에 할당
            var sprite = Sprite.Create(
                texture,
                Rect.MinMaxRect(0f, 0f, texture.width, texture.height),
                Vector2.one * 0.5f);

            sprite.name = $"<web>{ImageUrl}";
            sprite.hideFlags = HideFlags.DontUnloadUnusedAsset | HideFlags.HideAndDontSave;
            img.sprite = sprite;

            // NativeSize로 한번 이미지를 맞춰준다.
            img.SetNativeSize();
        }

        /// <summary> reload 는 True 일 경우 재 다운. </summary>
        public void StartLoadingImage(bool reload = false)
        {
            // 에디터 모드에서도 Image가 표시되도록 하기 위해 에디터 diect load 
            if (Application.isEditor && !Application.isPlaying)
            {
                // In edit mode, the file is read at once and loadingChore is not touched.
                LoadingImageInEditor();
                return;
            }

            if (loadingChore != null)
            {
                // Without reload, an existing chore is kept even after it finishes, so repeated
                // calls do not download again.
                if (reload == false)
                {
                    return;
                }
                loadingChore.Cancel();
            }

            loadingChore = Chore.Execute(LoadingImage());
        }
    }
} // end of namespace ClientMV.UI
