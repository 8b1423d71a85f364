/*
 * Persists rendered card images for one named cache under the persistent data path. The cache
 * consists of a JSON index of slots plus one JPG per card and version, stored in a folder named
 * "@" plus the version. UpdateImage copies a render texture into a new Texture2D when a slot's
 * hashes, size or resolution differ, and queues the copy as dirty. Save writes the dirty textures
 * first, then the index. Load returns null for a missing or empty index, or for a version
 * mismatch, in which case it deletes that cache's folders. GetImage serves weakly held textures
 * and reloads them from disk once they have been collected.
 */
using System;
using System.Runtime.InteropServices;
using System.Collections.Generic;

using EvtaRel;
using Melvezo;
using UnityEngine;
using Newtonsoft.Json;

public class CardViewImageCache
{
    public class Slot
    {
        [JsonProperty] public string Name;
        [JsonProperty] public string Version;
        /// <summary>
        /// Set to the slot count at creation and never changed afterwards.
        /// </summary>
        [JsonProperty] public int Index;
        [JsonProperty] public int DataHash;
        [JsonProperty] public int DataTranslateHash;
        [JsonProperty] public int ViewHash;

        [JsonProperty] public PointI SizeHash;

        [JsonProperty]
        [JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
        public ClientMV.AssetBundle.CardDataImageResolution RenderResolution;

        /// <summary>
        /// Held weakly and not serialized, so it is null after Load until GetImage reloads it.
        /// </summary>
        [JsonIgnore] public IxmeZa.WeakReference<Texture2D> Texture;
    }

    /// <summary>
    /// Load discards any stored cache whose Version differs from this.
    /// </summary>
    private const int CURRENT_VERSION = 4;

    private const string DIR_PATH_FORMAT = "CardViewImageCache/{0}";
    private const string DATA_PATH_FORMAT = "CardViewImageCache/{0}/data.json";
    private const string FILE_PATH_FORMAT = "CardViewImageCache/{0}/{1}/{2}.jpg";

    [JsonProperty]
    public int Version { get; private set; }
    [JsonProperty]
    public string Name { get; private set; }
    [JsonProperty]
    public PointI ImageSize { get; private set; }

    [JsonProperty]
    private int maxCardLevel { get; set; }

    [JsonProperty]
    private Dictionary<string, Slot> slots = new Dictionary<string, Slot>();

    /// <summary>
    /// Keyed "name@version"; a non-empty map is what makes the cache dirty.
    /// </summary>
    [JsonIgnore]
    private Dictionary<string, Texture2D> dirtyTextures = new Dictionary<string, Texture2D>();

    /// <summary>
    /// Existing slots are kept, and maxCardLevel is raised to at least 1.
    /// </summary>
    public void Init(string name, PointI imageSize, PointI margin)
    {
        this.Version = CURRENT_VERSION;
        this.Name = name;
        this.ImageSize = imageSize;
        if (maxCardLevel < 1)
        {
            maxCardLevel = 1;
        }
    }

    public static CardViewImageCache Load(string name)
    {
        string dataPath = PathEx.Combine(Application.persistentDataPath, string.Format(DATA_PATH_FORMAT, name));
        if (System.IO.File.Exists(dataPath) == false)
        {
            return null;
        }

        string dataText = FileEx.ReadAllText(dataPath);
        if (dataText.IsNullOrEmpty())
        {
            return null;
        }

        var v = JsonConvert.DeserializeObject<CardViewImageCache>(dataText);
        if (v.Version != CURRENT_VERSION)
        {
            string[] versions = System.IO.Directory.GetDirectories(PathEx.Combine(Application.persistentDataPath, string.Format(DIR_PATH_FORMAT, name)));
            foreach (var versionFolder in versions)
            {
                PathEx.DeleteDirectory(versionFolder);
            }
            PathEx.DeleteDirectory(PathEx.Combine(Application.persistentDataPath, string.Format(DIR_PATH_FORMAT, name)));
            return null;
        }

        if (v.maxCardLevel < 1)
        {
            v.maxCardLevel = 1;
        }
        return v;
    }

    public void Save()
    {
        // Nothing is written unless some texture is dirty. Every successful UpdateImage adds one,
        // so slot changes are never saved without their image.
        if (IsDirty == false) return;
        try
        {
            string folderPath = PathEx.Combine(Application.persistentDataPath, string.Format(DIR_PATH_FORMAT, this.Name));
            PathEx.AssureDirectory(folderPath);

            for (int level = 1; level <= this.maxCardLevel; level++)
            {
                string path = PathEx.Combine(Application.persistentDataPath, string.Format("CardViewImageCache/{0}/@{1}", this.Name, level.ToString()));
                PathEx.AssureDirectory(path);
            }

            // Textures are written before the index, so the index is not saved ahead of the files
            // it lists.
            SaveTextures();

            string dataPath = PathEx.Combine(Application.persistentDataPath, string.Format(DATA_PATH_FORMAT, this.Name));
            string texts = JsonConvert.SerializeObject(this);
            System.IO.File.WriteAllText(dataPath, texts);
            Debug.Log("Cache saved... " + dataPath);
        }
        catch (System.IO.IOException e)
        {
            // The low 16 bits of the HRESULT are checked; 39 and 112 are treated as out of disk
            // space and the save is skipped. Any other IO error is rethrown.
            int hr = Marshal.GetHRForException(e) & ((1 << 16) - 1);
            if (hr == 39 || hr == 112)
            {
                Debug.Log("Not enough disk space, Don't save cache.");
            }
            else
            {
                throw;
            }
        }
    }

    public bool UpdateImage(string name, string version, int dataHash, int dataTranslateHash, int viewHash, ClientMV.AssetBundle.CardDataImageResolution renderResolution, PointI sizeHash, RenderTexture texture)
    {
        string internalName = GetInternalName(name, version);
        Slot slot;
        if (slots.TryGetValue(internalName, out slot))
        {
            // An identical slot needs no work and returns false.
            if (slot.Version == version
                && slot.DataHash == dataHash
                && slot.DataTranslateHash == dataTranslateHash
                && slot.ViewHash == viewHash
                && slot.SizeHash == sizeHash
                && slot.RenderResolution == renderResolution)
            {
                return false;
            }

            DrawTexture(slot, texture);

            slot.Version = version;
            slot.DataHash = dataHash;
            slot.DataTranslateHash = dataTranslateHash;
            slot.ViewHash = viewHash;
            slot.SizeHash = sizeHash;
            slot.RenderResolution = renderResolution;
            return true;
        }

        // Example: with two slots present, the new slot gets Index 2.
        slot = new Slot
        {
            Name = name,
            Version = version,
            Index = slots.Count,
            DataHash = dataHash,
            DataTranslateHash = dataTranslateHash,
            ViewHash = viewHash,
            SizeHash = sizeHash,
            RenderResolution = renderResolution
        };
        slots.Add(internalName, slot);
        // The version must parse as an integer, or int.Parse throws.
        int numVersion = int.Parse(version);
        if (numVersion > maxCardLevel)
        {
            this.maxCardLevel = numVersion;
        }

        DrawTexture(slot, texture);
        return true;
    }

    public bool GetImage(string name, string version, out Texture2D texture)
    {
        string internalName = GetInternalName(name, version);
        Slot slot;
        if (slots.TryGetValue(internalName, out slot))
        {
            // True only means a slot exists; the texture is null when its file is missing.
            if (slot.Texture == null || slot.Texture.IsAlive == false)
            {
                texture = LoadTexture(slot);
            }
            else
            {
                texture = slot.Texture.Target;
            }
            return true;
        }
        texture = null;
        return false;
    }

    public bool ExistImage(string name, string version, int dataHash, int dataTranslateHash, int viewHash, PointI sizeHash)
    {
        string internalName = GetInternalName(name, version);
        Slot slot;
        if (slots.TryGetValue(internalName, out slot))
        {
            // Resolution is not compared here. The file must also exist on disk, so an image
            // updated but not yet saved reports false.
            bool match =
                    slot.Version == version
                    && slot.DataHash == dataHash
                    && slot.DataTranslateHash == dataTranslateHash
                    && slot.ViewHash == viewHash
                    && slot.SizeHash == sizeHash;

            if (match)
            {
                string path = PathEx.Combine(Application.persistentDataPath, string.Format(FILE_PATH_FORMAT, this.Name, "@" + slot.Version, slot.Name));
                return System.IO.File.Exists(path);
            }
        }
        return false;
    }

    public bool IsHigherOrEqualResolutionTo(string name, string version, ClientMV.AssetBundle.CardDataImageResolution imageResolution)
    {
        string internalName = GetInternalName(name, version);
        Slot slot;
        // Relies on the enum order of the resolution values.
        return slots.TryGetValue(internalName, out slot) && slot.RenderResolution >= imageResolution;
    }

    [JsonIgnore]
    public bool IsDirty
    {
        get { return this.dirtyTextures.Count > 0; }
    }

    Texture2D LoadTexture(Slot slot)
    {
        var points = this.ImageSize;
        // LoadImage below resizes the texture to the file's dimensions and marks it non-readable.
        Texture2D texture = new Texture2D(points.X, this.ImageSize.Y, TextureFormat.RGB24, false, false);
        texture.hideFlags = HideFlags.HideAndDontSave;
        slot.Texture = new IxmeZa.WeakReference<Texture2D>(texture);

        string path = PathEx.Combine(Application.persistentDataPath, string.Format(FILE_PATH_FORMAT, this.Name, "@" + slot.Version, slot.Name));
        if (System.IO.File.Exists(path) == false)
        {
            Debug.LogErrorFormat("Fail load textures... name = {0}, card = {1}", this.Name, slot.Name);
            return null;
        }

        byte[] bytes = System.IO.File.ReadAllBytes(path);
        texture.LoadImage(bytes, true);
        return texture;
    }

    void DrawTexture(Slot slot, RenderTexture renderTexture)
    {
        var points = this.ImageSize;
        Texture2D texture = new Texture2D(points.X, this.ImageSize.Y, TextureFormat.RGB24, false, false);
        texture.hideFlags = HideFlags.HideAndDontSave;
        slot.Texture = new IxmeZa.WeakReference<Texture2D>(texture);

        // Copies ImageSize pixels from the origin of the active render texture into a new CPU-side
        // texture.
        RenderTexture.active = renderTexture;
        texture.ReadPixels(new Rect(0, 0, ImageSize.X, ImageSize.Y), 0, 0, false);
        texture.Apply(updateMipmaps: false);

        // SaveTextures splits this key on '@', so card names must not contain '@'.
        string name = slot.Name.ToString() + "@" + slot.Version.ToString();
        dirtyTextures.AddOrUpdate(name, texture);
    }

    void SaveTextures()
    {
        foreach (var kvp in dirtyTextures)
        {
            string[] name_words = kvp.Key.Split('@');

            string c_name = name_words[0];
            string c_version = "@" + name_words[1];

            string path = PathEx.Combine(Application.persistentDataPath, string.Format(FILE_PATH_FORMAT, this.Name, c_version, c_name));

            var texture = kvp.Value;
            try
            {
                // After encoding, the texture is made non-readable to drop its CPU copy. A Unity
                // exception skips that one file, but it is still removed from the dirty set by the
                // Clear below.
                byte[] bytes = texture.EncodeToJPG();
                System.IO.File.WriteAllBytes(path, bytes);
                texture.Apply(updateMipmaps: false, makeNoLongerReadable: true);
            }
            catch (UnityException)
            {
            }
        }

        dirtyTextures.Clear();
    }

    /// <summary>
    /// Produces the same "name@version" keys used for slots and dirty textures.
    /// </summary>
    public static string GetInternalName(string cardName, string version)
    {
        return cardName + "@" + version;
    }

    public static string GetInternalName(string cardName, int version)
    {
        return cardName + "@" + version;
    }
}
