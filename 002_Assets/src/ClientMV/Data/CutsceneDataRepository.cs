/*
 * Keeps a single CutsceneData loaded from the bundled JSON at "Data/CutsceneData". It writes that
 * data back as indented JSON to the asset path on disk. Load skips the work when data already
 * exists unless it is forced. A null load result is replaced by a new CutsceneData, so
 * PresentationData never dereferences null after construction.
 */
using IxmeZa;
using Newtonsoft.Json;
using Melvezo;

namespace ClientMV.Data
{
    public class CutsceneDataRepository
    {
        private CutsceneData data;
        private readonly string cutsceneDataResourcePath = "Data/CutsceneData";
        private readonly string cutsceneDataHddPath = "Assets/BundleResources/App/Data/CutsceneData.json";

        public CutsceneDataRepository()
        {
            Load(false);
        }

        /// <summary>
        /// Returns false on both paths, so the result does not say whether a reload happened.
        /// </summary>
        public bool Load(bool force = false)
        {
            if (data != null && force == false)
                return false;

            data = BundleResources.LoadJson<CutsceneData>(cutsceneDataResourcePath);
            data = data == null ? new CutsceneData() : data;

            return false;
        }
        public void Save()
        {
            var setting = new JsonSerializerSettings();

            // Null properties are left out of the file instead of being written as null.
            setting.NullValueHandling = NullValueHandling.Ignore;
            setting.Formatting = Formatting.Indented;

            var formatJson = JsonConvert.SerializeObject(data, setting);
            ResourcesEx.SaveTextFile(cutsceneDataHddPath, formatJson);
        }

        public CutscenePresentationData PresentationData { get { return data.Presentation; } }
    }
}
