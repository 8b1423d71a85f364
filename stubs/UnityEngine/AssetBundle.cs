// Stands in for the Unity engine: UnityEngine.AssetBundle. The asset server is not rebuilt: a bundle is a folder on this
// machine, its assets the files in it, named without their extension. A text/json/bytes file loads as a TextAsset, an
// image as a Texture2D (asked for as a Sprite, a Sprite of the whole texture); a GameObject or any other asset type is a
// blank placeholder of that type named after the file (the game's art is not part of this build). An asset whose file
// is missing loads as null.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public class AssetBundle : Object
	{
		private readonly string folder;

		private AssetBundle(string folder)
		{
			this.folder = folder;
			name = Path.GetFileName(folder);
		}

		// The bundle in the folder at path, or null when there is none.
		public static AssetBundle LoadFromFile(string path)
		{
			return Directory.Exists(path) ? new AssetBundle(path) : null;
		}

		public static AssetBundleCreateRequest LoadFromFileAsync(string path) => new AssetBundleCreateRequest(LoadFromFile(path));

		// Bytes hold no folder: no bundle, as Unity gives for data that is not a bundle.
		public static AssetBundle LoadFromMemory(byte[] binary) => null;

		public string[] GetAllScenePaths() => new string[0];

		public T LoadAsset<T>(string name) where T : Object => LoadAsset(name, typeof(T)) as T;

		public T[] LoadAllAssets<T>() where T : Object => (T[])LoadAllAssetsAsync<T>().allAssets;

		/// <summary>
		/// Bare file names without extension, unlike Unity, which gives each asset's full lowercase
		/// path.
		/// </summary>
		public string[] GetAllAssetNames()
		{
			var names = new List<string>();
			foreach (var file in Directory.GetFiles(folder))
			{
				names.Add(Path.GetFileNameWithoutExtension(file));
			}
			return names.ToArray();
		}

		public Object LoadAsset(string name, Type type)
		{
			foreach (var file in Directory.GetFiles(folder))
			{
				if (string.Equals(Path.GetFileNameWithoutExtension(file), name, StringComparison.OrdinalIgnoreCase))
				{
					return Load(file, type);
				}
			}
			return null;
		}

		public AssetBundleRequest LoadAssetAsync(string name, Type type)
		{
			return new AssetBundleRequest(LoadAsset(name, type), null);
		}

		public AssetBundleRequest LoadAssetAsync<T>(string name) where T : Object => LoadAssetAsync(name, typeof(T));

		public AssetBundleRequest LoadAllAssetsAsync<T>() where T : Object
		{
			var assets = new List<T>();
			foreach (var file in Directory.GetFiles(folder))
			{
				if (Load(file, typeof(T)) is T asset)
				{
					assets.Add(asset);
				}
			}
			T[] all = assets.ToArray();
			return new AssetBundleRequest(all.Length > 0 ? all[0] : null, all);
		}

		/// <summary>
		/// unloadAllLoadedObjects is ignored here: loaded assets stay, unlike Unity, which destroys
		/// them when it is true.
		/// </summary>
		public void Unload(bool unloadAllLoadedObjects) => IsDestroyed = true;

		private static Object Load(string file, Type type)
		{
			string extension = Path.GetExtension(file).ToLowerInvariant();
			Object asset;
			if (type == typeof(TextAsset) || (type == typeof(Object) && (extension == ".txt" || extension == ".json" || extension == ".bytes")))
			{
				asset = new TextAsset(File.ReadAllBytes(file));
			}
			else if (type == typeof(Texture2D) || type == typeof(Texture) || type == typeof(Sprite))
			{
				var texture = new Texture2D(2, 2);
				texture.LoadImage(File.ReadAllBytes(file));
				asset = type == typeof(Sprite) ? Sprite.Create(texture, new Rect(0f, 0f, texture.width, texture.height), new Vector2(0.5f, 0.5f)) : (Object)texture;
			}
			else if (type == typeof(GameObject))
			{
				asset = new GameObject(Path.GetFileNameWithoutExtension(file));
			}
			else if (type.IsAbstract || type.GetConstructor(Type.EmptyTypes) == null)
			{
				return null;
			}
			else
			{
				asset = (Object)Activator.CreateInstance(type);
			}
			asset.name = Path.GetFileNameWithoutExtension(file);
			return asset;
		}
	}
}
