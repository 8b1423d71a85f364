/*
 * A string-keyed settings store. Values are filled from a Resources asset, from a key=value text
 * file, or by direct calls. Every value is kept as a string and parsed on each typed read. Loaders
 * and merges choose per call whether an incoming value replaces an existing key or whether the
 * first value wins. Keys containing a dot can be pushed on to the watcher's dev variables.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Text;


namespace Melvezo
{
  public class Config
  {
    /// <summary>
    /// Both constants name the same asset: the first is a project-relative asset path, the second
    /// is the Resources.Load form, relative to a Resources folder and without an extension.
    /// </summary>
    public const string BUILD_CONFIG_PATH = "Assets/Resources/SUF/BuildConfig.asset";
    public const string BUILD_CONFIG_RESOURCE_PATH = "SUF/BuildConfig";
    public Dictionary<string, string> KeyValues = new Dictionary<string, string>();

    public void Add(string key, string value)
    {
      KeyValues.Add(key, value);
    }

    public bool Rename(string key, string newKey)
    {
      return KeyValues.Rename(key, newKey);
    }

    public bool Remove(string key)
    {
      return KeyValues.Remove(key);
    }

    public bool Contain(string key)
    {
        return KeyValues.ContainsKey(key);
    }

    public bool IsBool(string key)
    {
      string value = KeyValues.GetOrDefault(key);
      return value.IsBoolString();
    }

    public string Get(string key)
    {
      return KeyValues.GetOrDefault(key);
    }

    public bool Set(string key, string value)
    {
      return KeyValues.AddOrUpdate(key, value);
    }

    public bool GetBool(string key)
    {
        // A missing key throws. A present value is judged by IsBoolTrueString, which may accept
        // more spellings than the two-argument overload does.
        string s = KeyValues.GetOrDefault(key);
        if (s == null)
            throw new Exception("No Such Key: " + key);
        return s.IsBoolTrueString();
    }

    public int GetInt(string key)
    {
        string s = KeyValues.GetOrDefault(key);
        if (s == null)
            throw new Exception("No Such Key: " + key);
        // int.Parse throws on text that is not an integer or does not fit in an int.
        return int.Parse(s);
    }

    public float GetFloat(string key)
    {
        string s = KeyValues.GetOrDefault(key);
        if (s == null)
            throw new Exception("No Such Key: " + key);
        return float.Parse(s);
    }

    public bool GetBool(string key, bool defaultValue)
    {
        string s = KeyValues.GetOrDefault(key);
        if (s == null)
            return defaultValue;
        // Only the exact strings "True" and "true" give true. Any other present value gives false,
        // not defaultValue.
        return s == "True" || s == "true";
    }

    public int GetInt(string key, int defaultValue)
    {
        string s = KeyValues.GetOrDefault(key);
        if (s == null)
            return defaultValue;
        return int.Parse(s);
    }

    public float GetFloat(string key, float defaultValue)
    {
        string s = KeyValues.GetOrDefault(key);
        if (s == null)
            return defaultValue;
        return float.Parse(s);
    }

    /// <summary>
    /// Copies this config's pairs into the given config. With overwrite false, keys the target
    /// already has keep their values.
    /// </summary>
    public void MergeTo(Config config, bool overwrite = true)
    {
      foreach (var pair in this.KeyValues)
      {
        if (overwrite)
          config.KeyValues.AddOrUpdate(pair.Key, pair.Value);
        else
        {
          if (!config.KeyValues.ContainsKey(pair.Key))
            config.KeyValues.Add(pair.Key, pair.Value);
        }
      }
    }

    public void Load(ConfigAsset asset, bool overwrite = false)
    {
      for (int i = 0; i < asset.KeyValues.Count; ++i)
      {
        var item = asset.KeyValues[i];
        // An item flagged Overload replaces even when overwrite is false. For example, with
        // "a"="1" stored, an unflagged asset item a=2 leaves "1".
        if (overwrite || item.Overload)
          KeyValues.AddOrUpdate(item.Key, item.Value);
        else
          KeyValues.TryAdd(item.Key, item.Value);
      }
    }

    public void Clear()
    {
      KeyValues.Clear();
    }

    public void Dump()
    {
      StringBuilder sb = new StringBuilder();
      sb.AppendLine(this.GetType().Name + ".Dump():");
      foreach (var pair in KeyValues)
        sb.AppendLine(pair.Key + " / " + pair.Value);
      Debug.Log(sb.ToString());
    }

    public bool SetBool(string key, bool value)
    {
      // Stores Boolean.TrueString or Boolean.FalseString ("True"/"False"), which both GetBool
      // overloads read back.
      return KeyValues.AddOrUpdate(key, value ? Boolean.TrueString : Boolean.FalseString);
    }

    /// <summary>
    /// 변경된 값을 반환
    /// </summary>
    public bool ToggleBool(string key)
    {
      bool value = !this.GetBool(key);
      KeyValues.AddOrUpdate(key, value ? Boolean.TrueString : Boolean.FalseString);
      return value;
    }

    public bool ToggleBool(string key, bool defaultValue)
    {
      // For a missing key with defaultValue false, this stores "True" and returns true.
      bool value = !this.GetBool(key, defaultValue);
      KeyValues.AddOrUpdate(key, value ? Boolean.TrueString : Boolean.FalseString);
      return value;
    }

    public void ApplyToDevVariable()
    {
      foreach (var item in this.KeyValues)
      {
        string key = item.Key;
        // Only dotted keys are forwarded. "Debug.Speed" goes to the watcher, while "Speed" is
        // skipped.
        if (key.IndexOf('.') < 0)
          continue;
        GameSystem.Watcher.EditVariable(key, item.Value);
      }
    }

    public void LoadBuiltInConfig()
    {
    }

    public void LoadBuildConfig()
    {
      ConfigAsset asset = Resources.Load<ConfigAsset>(BUILD_CONFIG_RESOURCE_PATH);
      if (asset == null)
        return;
      // Loads with overwrite false, so existing keys win unless an asset item is flagged Overload.
      this.Load(asset);
    }

    public bool LoadFileConfig(string path, bool overwrite = true)
    {
      // The path is resolved against the project folder, the parent of Application.dataPath.
      path = UnityPath.PlatformCombine(Application.dataPath + "/..", path);
      string[] lines = FileEx.ReadAllLines(path);
      if (lines == null)
      {
        Debug.LogError("Config.LoadFileConfig(): No file found: " + path);
        return false;
      }
      for (int i = 0; i < lines.Length; ++i)
      {
        string line = lines[i];
        if (line.IsNullOrEmpty())
          continue;
        // Only a '#' in the very first character marks a comment, because the line is not trimmed
        // first.
        if (line[0] == '#')
          continue;

        int equalIndex = line.IndexOf('=');
        // Rejects lines with no '=' and lines that start with '='.
        if (equalIndex <= 0)
        {
          Debug.LogError("Config.LoadFileConfig(): Invalid Line: " + i + " / " + line);
          continue;
        }

        string key;
        string value;
        line.Slice(equalIndex, out key, out value);
        key = key.Trim();
        value = value.Trim();
        // A line such as "key=" has an empty value and is logged and skipped.
        if (key.IsNullOrEmpty() || value.IsNullOrEmpty())
        {
          Debug.LogError("Config.LoadFileConfig(): Invalid Line: " + i + " / " + line);
          continue;
        }

        // Unlike Load, file values replace existing keys by default.
        if (overwrite)
          KeyValues.AddOrUpdate(key, value);
        else
          KeyValues.TryAdd(key, value);
      }
      // Returns true once the file was read, even if some lines were rejected.
      return true;
    }

    public string this[string key]
    {
      get { return KeyValues.GetOrDefault(key); }
      set { KeyValues.AddOrUpdate(key, value); }
    }
  }
}
