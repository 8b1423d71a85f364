/*
 * Loads per-stage duel scene parameters from an encoded JSON bundle resource, keyed by stage id,
 * and fills in missing names when an entry is read. The constructor calls Load, so lookups work as
 * soon as the repository exists. Get completes an entry before returning it: the player name comes
 * from the server data module, or a fixed fallback, and the opponent gets a default name.
 */
using ClientMV.DuelScene;
using Melvezo;
using IxmeZa;
using SELRINOR.Network;
using System.Collections.Generic;

namespace ClientMV.Data {
    public class DuelSceneParameterDataRepository {
        public DuelSceneParameterDataRepository() {
            Load();
        }

        public void Load() {
            dataDictionary = BundleResources.LoadEncodedJson<Dictionary<int, DuelSceneParameter>>(DATA_PATH);
        }

        /// <summary>
        /// Returns null for an unknown stage id instead of throwing.
        /// </summary>
        public DuelSceneParameter Get(int stageId) {
            if (dataDictionary.ContainsKey(stageId)) {
                InitDuelSceneParameter(stageId);
                return dataDictionary[stageId];
            }

            return null;
        }

        private void InitDuelSceneParameter(int stageId) {

            var duelSceneParameter = dataDictionary[stageId];
            if (duelSceneParameter.MyName.IsNullOrEmpty()) {
                var serverSataModule = GameSystem.FindModule<ServerDataModule>();
                if (serverSataModule != null) {
                    duelSceneParameter.MyName = serverSataModule.UserName;
                }
                else {
                    duelSceneParameter.MyName = "Player";
                }
            }

            if (duelSceneParameter.OpponentName.IsNullOrEmpty()) {
                duelSceneParameter.OpponentName = "AI Player";
            }

            // Writing the entry back keeps the filled names even if DuelSceneParameter is a
            // struct, where the local would only be a copy.
            dataDictionary[stageId] = duelSceneParameter;
        }

        private Dictionary<int, DuelSceneParameter> dataDictionary;
        private const string DATA_PATH = "Data/DuelSceneParameterData";
    }
}
