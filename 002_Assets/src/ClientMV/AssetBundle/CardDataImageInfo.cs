/*
 * Tracks whether card images use the low or the high resolution scale, and exposes that choice
 * through a static facade. CardDataImageInfo owns a single CardDataImageInfoInstance. Initialize
 * creates it and registers it with GameSystem so that its [Handler] methods receive messages, and
 * Destroy unregisters it and drops it. The instance starts from built-in scales and overrides them
 * from a JSON asset when a StartPlayMessage arrives. It works out the resolution from the module's
 * HQ-ready flag and the UseHQTexture graphics setting. While no instance exists, the static
 * members fall back to Low resolution and a scale of 1.
 */
using System.Collections.Generic;
using EvtaRel;
using Melvezo;
using Newtonsoft.Json;
using UnityEngine;

namespace ClientMV.AssetBundle
{
    /// <summary>
    /// Carries no data, so receivers have to read CurrentImageResolution themselves.
    /// </summary>
    public class CardDataImageResolutionChangedMessage : MessageBase
    {
    }
    
    public static class CardDataImageResolutionExt
    {
        /// <summary>
        /// Goes through the static facade, so it returns 1 for any resolution while no instance is
        /// initialized.
        /// </summary>
        public static float ResolutionScale(this CardDataImageResolution imageRes)
        {
            return CardDataImageInfo.GetScale(imageRes);
        }
    }

    public static class CardDataImageInfo
    {
        static CardDataImageInfoInstance imageInfo = null;

        public static void Initialize(AssetBundleModule module)
        {
            // A second Initialize call is ignored, which keeps the first module and avoids
            // registering the instance twice.
            if (null == imageInfo)
            {
                imageInfo = new CardDataImageInfoInstance(module);
                GameSystem.RegisterObject(imageInfo);
            }
        }

        public static void Destroy()
        {
            if (null != imageInfo)
            {
                GameSystem.UnregisterObject(imageInfo);
                imageInfo = null;
            }
        }
        
        public static void LoadData()
        {
            if (null != imageInfo)
            {
                imageInfo.LoadData();
            }
        }

        public static void Refresh()
        {
            if (null != imageInfo)
            {
                imageInfo.Refresh();
            }
        }

        public static CardDataImageResolution CurrentImageResolution
        {
            get { return null != imageInfo ? imageInfo.CurrentImageResolution : CardDataImageResolution.Low; }
        }

        public static float GetCurrentCardImageScale()
        {
            // This fallback of 1 differs from the 0.5 that an initialized instance gives by
            // default at Low resolution.
            return null != imageInfo ? imageInfo.GetCurrentCardImageScale() : 1;
        }

        public static float GetScale(CardDataImageResolution resolution)
        {
            return null != imageInfo ? imageInfo.GetScale(resolution) : 1;
        }
    }

    public class CardDataImageInfoInstance
    {
        /// <summary>
        /// Resource path passed to BundleResources.LoadJson; the asset's entries override the
        /// default scales.
        /// </summary>
        static string dataAssetPath = "Data/CardDataImageScaleData";
        /// <summary>
        /// Built with the parameterless constructor, so it has the default scales and no module,
        /// and CurrentImageResolution is left at its default value.
        /// </summary>
        public static CardDataImageInfoInstance DummyInfo = new CardDataImageInfoInstance();
        
        /// <summary>
        /// Last HQ decision; the graphics-config handler compares against it so the change message
        /// is sent only when the decision flips.
        /// </summary>
        bool isHQEnabled = false;
        AssetBundleModule assetBundleModule;

        public CardDataImageResolution CurrentImageResolution { get; private set; }

        public CardDataImageInfoInstance()
        {
            SetDefaultScales();
        }

        public CardDataImageInfoInstance(AssetBundleModule module)
        { 
		 	assetBundleModule = module;
            SetDefaultScales();
            // Refresh reads assetBundleModule, so the assignment above has to come first.
            Refresh();
        }

        public Dictionary<CardDataImageResolution, float> CardImageScales { get; private set; }

        /// <summary>
        /// Gives both Low (0.5) and High (1) an entry, so lookups succeed before any JSON is
        /// loaded.
        /// </summary>
        void SetDefaultScales()
        {
            CardImageScales = new Dictionary<CardDataImageResolution, float>();
            CardImageScales[ CardDataImageResolution.Low ] = 0.5f;
            CardImageScales[ CardDataImageResolution.High ] = 1f;
        }
        
        public void LoadData()
        {
            var dataDictionary = IxmeZa.BundleResources.LoadJson<Dictionary<CardDataImageResolution, float>>(dataAssetPath);
            // On a failed load the existing scales stay as they are and only a log line is
            // written.
            if( null != dataDictionary )
            {
                foreach (var pair in dataDictionary)
                {
                    // Entries are merged into the dictionary: keys missing from the JSON keep
                    // their defaults, and a key absent from both makes the indexers in GetScale
                    // and GetCurrentCardImageScale throw.
                    CardImageScales[pair.Key] = pair.Value;
                }
            }
            else
            {
                Debug.Log(dataAssetPath + " failed to load");
            }
        }

        public float GetScale(CardDataImageResolution resolution)
        {
            return CardImageScales[resolution];
        }

        public float GetCurrentCardImageScale()
        {
            return CardImageScales[CurrentImageResolution];
        }

        public void Refresh()
        {
            // HQ needs the module to report HQ assets ready and the UseHQTexture setting to be on.
            // For example, with the setting on but HQ assets not ready, the result is Low.
            isHQEnabled = assetBundleModule.IsHQReady && GraphicsConfig.GetConfigValue(GraphicsConfigModule.ConfigType.UseHQTexture).GetValueBool();
            CurrentImageResolution = isHQEnabled ? CardDataImageResolution.High : CardDataImageResolution.Low;
        }

        [Handler]
        void OnMessage(GraphicsConfigModule.GraphicsConfigChangedBroadcast msg)
        {
            if (msg.ConfigType == GraphicsConfigModule.ConfigType.UseHQTexture)
            {
                // Uses the value carried by the broadcast instead of reading GraphicsConfig again,
                // and still requires IsHQReady.
                var isHQ = assetBundleModule.IsHQReady && msg.ConfigValue.GetValueBool();
                if (isHQ != isHQEnabled)
                {
                    // The message is dispatched before isHQEnabled and CurrentImageResolution are
                    // updated.
                    new CardDataImageResolutionChangedMessage().Dispatch();
                    isHQEnabled = isHQ;
                    CurrentImageResolution = isHQEnabled ? CardDataImageResolution.High : CardDataImageResolution.Low;
                    Debug.Log("Current Card Data Image Resolution : " + CurrentImageResolution);
                }
            }
        }

        /// <summary>
        /// Loads the scales from the JSON asset once play starts.
        /// </summary>
        [Handler]
        void OnMessage(AssetBundleModule.StartPlayMessage msg)
        {
            LoadData();
        }
    }
}
