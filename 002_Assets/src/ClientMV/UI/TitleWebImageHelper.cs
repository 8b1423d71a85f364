/*
 * Caches a downloaded title image on disk and later shows it on a UI Image. DownloadTitleImage
 * records the cache file path in PlayerPrefs only when the request succeeds, and clears it
 * otherwise. Load, run from Awake, reads that path on a later start and builds a sprite from the
 * file. ToastMessagePopup is driven by its tween selector: Init sets the text, Show plays the show
 * tween, and the completion callbacks decide when to hide and destroy it.
 */
using System;
using System.Collections;
using System.IO;
using Melvezo;
using IxmeZa;
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.UI;

namespace ClientMV.UI
{
	[DisallowMultipleComponent, RequireComponent(typeof(Image))]
	public class TitleWebImageHelper : MonoBehaviour
	{
		private void Awake()
		{
			Load(GetComponent<Image>());
		}

		public static void Load(Image titleImage)
		{
			if (PlayerPrefs.HasKey("TitleImageFilepath"))
			{
				var path = PlayerPrefs.GetString("TitleImageFilepath");

				var texture = new Texture2D(0, 0, TextureFormat.RGB24, false);

				// A missing file or undecodable data leaves the Image untouched and destroys the
				// placeholder texture. On success, LoadImage resizes that texture to the file's
				// dimensions.
				if (File.Exists(path) && texture.LoadImage(File.ReadAllBytes(path), true))
				{
					texture.filterMode = FilterMode.Bilinear;
					texture.mipMapBias = -2;
					// HideAndDontSave keeps the runtime texture and sprite out of the hierarchy
					// and saved scenes, and out of unused-asset unloading.
					texture.hideFlags = HideFlags.HideAndDontSave;

					try
					{
						// Updating the access time is best effort: any failure is swallowed so it
						// never blocks showing the image.
						File.SetLastAccessTimeUtc(path, DateTime.UtcNow);
					}
					catch (Exception)
					{
						// ignored
					}
					
					var sprite = Sprite.Create(
						texture,
						Rect.MinMaxRect(0, 0, texture.width, texture.height),
						Vector2.one * 0.5f);
					sprite.name = "<web>";
					sprite.hideFlags = HideFlags.HideAndDontSave;

					titleImage.sprite = sprite;
					titleImage.color = Color.white;
					titleImage.enabled = true;
				}
				else
				{
					texture.DestroySelf();
				}
			}
		}

		public static IEnumerator DownloadTitleImage(string url)
		{
			if (url.IsNullOrEmpty())
			{
				PlayerPrefs.DeleteKey("TitleImageFilepath");
				PlayerPrefs.Save();

				yield break;
			}

			// Every download targets this one fixed cache path.
			var localPath = Application.persistentDataPath + "/TitleImageCache/titleImage";

			localPath.AssurePath();

			var req = new HttpModule.LoadRequest
			{
				WebPath = url,
				LocalCachePath = localPath,
				FallbackToCache = true
			};

			yield return WaitFor.Reply(req);

			if (req.Success && req.Data != null)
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

	public class ToastMessagePopup : MVUIPartBehaviour
	{
		#region Fields

		[SerializeField, LabelText("등장하고 대기시간(초)")]
		private float delay = 1f;
		[SceneObject("./Ribbon")]
		private StateSelector.TweenSelector_V3 tweenSelector;
		[SceneObject("./Text_1")]
		private Text text;

		private UnityEngine.Events.UnityEvent onComplete = new UnityEngine.Events.UnityEvent();

		private string message;
		private bool isManual;
		#endregion
		
		
		#region properties
		public UnityEngine.Events.UnityEvent OnComplete => onComplete;
		public string Message => message;
		public bool IsManual => isManual;
		#endregion

		#region Methods

		protected override void Awake()
		{
			base.Awake();

			tweenSelector.OnComplete.AddListener(name =>
			{
				switch (name)
				{
				case "Show":
					// In manual mode the popup stays shown until its owner calls Hide. Otherwise
					// it hides itself after delay seconds.
					if (!isManual)
						Chore.Create(WaitForDelay).Execute();
					break;
				case "Hide":
					// onComplete runs before the object is deactivated and destroyed, so listeners
					// can still read Message and IsManual.
					onComplete.Invoke();
					gameObject.SetActive(false);
					Destroy(gameObject);
					break;
				}
			});
		}

		private IEnumerator WaitForDelay()
		{
			yield return WaitFor.Seconds(delay);

			Hide();
		}

		public void Init(string value)
		{
			// This overload does not reset isManual, which keeps its previous value (false by
			// default).
			gameObject.SetActive(true);

			text.text = value;
			message = value;
		}

		public void Init(string value,bool isManual)
		{
			gameObject.SetActive(true);

			text.text = value;
			message = value;
			this.isManual = isManual;
		}
		public void Show()
		{
			tweenSelector.Set("Show");
		}

		public void Hide()
		{
			tweenSelector.Set("Hide");
		}

		public void UpdateMessage(string value)
		{
			if (!isManual)
				return;

			text.text = value;
		}

		#endregion
	}
}
