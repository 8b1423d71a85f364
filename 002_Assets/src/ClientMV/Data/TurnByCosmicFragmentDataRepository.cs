/*
 * Loads cosmic fragment creation data, keyed by string, from encoded JSON into the public Table at
 * construction. Calling Initialize again reloads the file and replaces Table.
 */
using EvtaRel.Data;
using IxmeZa;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace ClientMV.Data
{
    public class TurnByCosmicFragmentDataRepository {

        #region 데이터 딕셔너리

        public Dictionary<string, TurnByCosmicFragmentData> Table;

        #endregion

        #region 소멸자, 생성자
        public TurnByCosmicFragmentDataRepository() {
            Initialize();
        }
        #endregion

        #region 초기화
        public void Initialize()
        {
            const string dataPath = "Data/CosmicFragmentCreateRatio";

            Table = BundleResources.LoadEncodedJson<Dictionary<string, TurnByCosmicFragmentData>>(dataPath);
        }
        #endregion
    }
}
