using UnityEngine;

namespace ClientMV.Cutscene {
    /// <summary> 角色聯絡單頭樣式 </summary>
    public partial class CharacterBoxTemplate : MonoBehaviour {
        public RectTransform VanishPoint => vanishPoint;
    }
}
