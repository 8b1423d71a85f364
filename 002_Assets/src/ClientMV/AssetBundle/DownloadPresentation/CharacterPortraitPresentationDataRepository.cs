/*
 * Holds the single CharacterPortraitPresentationData that portrait lookups read from. The data is
 * loaded from an encoded JSON resource, and a patch resource takes priority over the copy shipped
 * with the app. The constructor installs padded empty data so lookups work before LoadData runs.
 * LoadData then replaces that data and pads it again, and IsLoaded records whether either resource
 * produced data.
 */
using Melvezo;
using IxmeZa;
using UnityEngine;

namespace ClientMV.AssetBundle.DownloadPresentation
{
    public class CharacterPortraitPresentationDataRepository
    {
        public bool IsLoaded { get; private set; }
        public const string BYTE_DATA_FILEPATH = "Assets/Resources/Data/CharacterPortraitPresentationData.bytes";
        public const string BYTE_PATCH_DATA_FILEPATH = "Assets/BundleResources/App/Data/CharacterPortraitPresentationData_Patch.bytes";

        /// <summary>
        /// Resource paths without extension, passed to BundleResources.LoadEncodedText.
        /// </summary>
        public const string BYTE_DATA_RESOURCEPATH = "Data/CharacterPortraitPresentationData";
        public const string BYTE_PATCH_DATA_RESOURCEPATH = "Data/CharacterPortraitPresentationData_Patch";
        
        private CharacterPortraitPresentationData portraitPresentationData;

        /// <summary>
        /// Padded at once so that GetPositionDataAt can index positions 0 to 4 even if LoadData is
        /// never called.
        /// </summary>
        public CharacterPortraitPresentationDataRepository()
        {
            portraitPresentationData = new CharacterPortraitPresentationData();
            portraitPresentationData.EnsureNumberOfPositions();
        }

        /// <summary>
        /// Tries the patch resource first and then the app resource. If both fail, the repository
        /// keeps empty defaults and IsLoaded is false.
        /// </summary>
        public void LoadData()
        {
            // First, try to load the patch data
            var data = LoadEncryptedJson(BYTE_PATCH_DATA_RESOURCEPATH, false);

            // Patch data is not loaded, try loading the app data
            if (data == null)
            {
                Debug.Log("Try loading CharacterPortraitPresentationData in app");
                data = LoadEncryptedJson(BYTE_DATA_RESOURCEPATH);

                if (data == null)
                {
                    Debug.LogError("Loading CharacterPortraitPresentationData Failed");
                }
            }
            
            // On failure the old data is replaced with empty data rather than kept, so every
            // lookup then returns defaults.
            portraitPresentationData = data ?? new CharacterPortraitPresentationData();
            IsLoaded = (data != null);
            if (IsLoaded)
            {
                Debug.Log("CharacterPortraitPresentationDataRepository Loaded");
            }
            
            // Loaded JSON may list fewer than five positions, so padding is repeated after each
            // load.
            portraitPresentationData.EnsureNumberOfPositions();
        }
        
        /// <summary>
        /// Any exception from loading or parsing is swallowed and null is returned. The patch
        /// attempt passes false so that its failure logs nothing, while the app attempt logs.
        /// </summary>
        private CharacterPortraitPresentationData LoadEncryptedJson(string resourcePath, bool showLog = true)
        {
            CharacterPortraitPresentationData data;
            try
            {
                var jsonString = BundleResources.LoadEncodedText(resourcePath);
                data = Newtonsoft.Json.JsonConvert.DeserializeObject<CharacterPortraitPresentationData>(jsonString);
            }
            catch
            {
                if (showLog)
                {
                    Debug.LogError(resourcePath + " couldn't be descrypted and loaded");
                }
                return null;
            }

            return data;
        }

        public PortraitPositionData GetPositionDataAt(int positionNumber)
        {
            return portraitPresentationData.GetPositionDataAt(positionNumber);
        }

        /// <summary>
        /// Counts the whole list, which can be more than five if the JSON holds more.
        /// GetPositionDataAt still only reads the first five entries.
        /// </summary>
        public int NumPositions()
        {
            return portraitPresentationData.PositionDataList.Count;
        }


        public PortraitPositionData GetBackgroundData()
        {
            return portraitPresentationData.BackgroundData;
        }

    }
}
