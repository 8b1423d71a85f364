/*
 * Caches a title image downloaded from the web and shows it on an Image. DownloadTitleImage
 * fetches the file into persistent storage and records its path in PlayerPrefs only when the
 * request succeeds. Load, called from Awake, reads that path back and turns the file into a
 * sprite.
 */
using System.Collections;
using System.IO;
using Melvezo;
using Melvezo.HttpModule;
using IxmeZa;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

namespace ClientMV.UI
{
	[DisallowMultipleComponent]
	[RequireComponent(typeof(Image))]
	public class TitleWebImageHelper : MonoBehaviour
	{
		private void Awake()
		{
			Load(GetComponent<Image>());
		}

		public static void Load(Image titleImage)
		{
			if(PlayerPrefs.HasKey("TitleImageFilepath"))
			{
				// 캐시된 웹 이미지를 가져옵니다.
				string localPath = PlayerPrefs.GetString("TitleImageFilepath");
				// LoadImage resizes this empty texture to the file's size, and its true argument
				// makes the texture non-readable after upload.
				Texture2D loadedTexture = new Texture2D(0, 0, TextureFormat.RGB24, false);

				if(File.Exists(localPath) && ImageConversion.LoadImage(loadedTexture, File.ReadAllBytes(localPath), true))
				{
					loadedTexture.filterMode = FilterMode.Bilinear;
					loadedTexture.mipMapBias = -2.0f;
					// HideAndDontSave keeps the texture out of saved scenes, and
					// Resources.UnloadUnusedAssets won't free it, so it lives until destroyed by
					// hand.
					loadedTexture.hideFlags = HideFlags.HideAndDontSave;

					var sprite = Sprite.Create(loadedTexture, Rect.MinMaxRect(0.0f, 0.0f, loadedTexture.width, loadedTexture.height), Vector2.one * .5f);
					sprite.name = "<web>";
					sprite.hideFlags = HideFlags.HideAndDontSave;
					titleImage.sprite = sprite;
					titleImage.color = Color.white;
					titleImage.enabled = true;
				}
				else
				{
					// A missing or undecodable file leaves the Image unchanged and frees the
					// unused texture.
					loadedTexture.DestroySelf();
				}
			}
		}

		public static IEnumerator DownloadTitleImage(string url)
		{
			if(url.IsNullOrEmpty())
			{
				PlayerPrefs.DeleteKey("TitleImageFilepath");
				PlayerPrefs.Save();

				yield break;
			}

			var localPath = $"{Application.persistentDataPath}/TitleImageCache/titleImage";

			PathEx.AssurePath(localPath);

			var req = new LoadRequest()
			{
				WebPath = url,
				LocalCachePath = localPath,
				FallbackToCache = true
			};

			yield return WaitFor.Reply(req);

			if(req.Success && req.Data != null)
			{
				PlayerPrefs.SetString("TitleImageFilepath", localPath);
				PlayerPrefs.Save();
			}
			else
			{
				PlayerPrefs.DeleteKey("TitleImageFilepath");
				PlayerPrefs.Save();
			}
		}
	}
}
