/*
 * Loads one portrait sprite, either "character" or "bg", out of a named card asset bundle,
 * synchronously or through a Chore coroutine. Both paths switch
 * AssetBundleManager.CheckAppAssetValid off for the load and restore it afterwards. IsInitialized
 * means a load attempt has finished, and IsBroken means the sprite came back null; TryReloadSprite
 * then retries the load synchronously.
 */
using System.Collections;
using System.Collections.Generic;
using ClientMV.AssetBundle;
using Melvezo;
using UnityEngine;

namespace ClientMV.AssetBundle.DownloadPresentation
{
    public static class PortraitBundleTypeExt
    {
        public static string ToAssetName( this PortraitBundleType bundleType)
        {
            switch (bundleType)
            {
                case PortraitBundleType.Character:
                    return "character";
                case PortraitBundleType.BG:
                    return "bg";
                default:
                    // Enum values without a case map to an empty asset name.
                    return string.Empty;
            }
        }
    }

    public class PortraitBundle
    {
        public PortraitBundle(string cardAssetBundleName, PortraitBundleType portraitType, bool useAsync = false)
        {
            CardAssetBundleName = cardAssetBundleName;
            PortraitType = portraitType;

            if (useAsync) LoadSpriteAsync();
            else LoadSprite();
        }

        /// <summary>
        /// Wraps a sprite that is already loaded: no load happens, so IsInitialized stays false.
        /// </summary>
        public PortraitBundle(string cardAssetBundleName, PortraitBundleType portraitType, Sprite sprite)
        {
            CardAssetBundleName = cardAssetBundleName;
            PortraitType = portraitType;
            Sprite = sprite;
        }

        public string CardAssetBundleName { get; protected set; }
        public Sprite Sprite { get; protected set; }

        /// <summary>
        /// These two statics are shared by every instance, so overlapping async loads restore
        /// CheckAppAssetValid once, as a group.
        /// </summary>
        static int pendingAsyncLoadCount;
        static bool savedCheckAppAssetValid;

        public PortraitBundleType PortraitType { get; private set; }
        public bool IsInitialized { get; private set; }

        public bool IsBroken()
        {
            return Sprite == null;
        }

        public bool TryReloadSprite()
        {
            LoadSprite();
            return !IsBroken();
        }

        void LoadSprite()
        {
            // The previous value is saved, the flag is switched off for this one synchronous load,
            // and the saved value is restored right after.
            bool lastCheckAppAssetValid = AssetBundleManager.CheckAppAssetValid;
            AssetBundleManager.CheckAppAssetValid = false;
            Sprite = AssetBundleManager.LoadAsset<Sprite>(CardAssetBundleName, PortraitType.ToAssetName(), false);
            AssetBundleManager.CheckAppAssetValid = lastCheckAppAssetValid;
            IsInitialized = true;
        }

        void LoadSpriteAsync()
        {
            Chore.Execute(LoadSpriteAsyncChore);
        }

        IEnumerator LoadSpriteAsyncChore()
        {
            // Only the first pending load saves the original value. Example: a true flag with two
            // overlapping loads: the first saves true and the counter becomes 1, the second sees 1
            // and saves nothing; when both finish, the counter reaches 0 and true is restored.
            if (pendingAsyncLoadCount++ == 0) savedCheckAppAssetValid = AssetBundleManager.CheckAppAssetValid;
            AssetBundleManager.CheckAppAssetValid = false;
            WaitForReturn<Sprite> waitForSprite = WaitFor.Return(AssetBundleManager.LoadAssetAsync<Sprite>(CardAssetBundleName, PortraitType.ToAssetName(), false));
            yield return waitForSprite;
            if (--pendingAsyncLoadCount == 0) AssetBundleManager.CheckAppAssetValid = savedCheckAppAssetValid;
            Sprite = waitForSprite.Value;
            IsInitialized = true;
        }
    }
}
