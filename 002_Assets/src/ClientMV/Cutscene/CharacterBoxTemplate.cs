/*
 * Exposes two inspector-set values, a vanish point and a large-type flag, as read-only properties
 * for other cutscene code.
 */
using UnityEngine;

namespace ClientMV.Cutscene {
    /// <summary> 角色聯絡單頭樣式 </summary>
    public partial class CharacterBoxTemplate : MonoBehaviour {
        [SerializeField] private RectTransform vanishPoint;
        [SerializeField] private bool isLargeType;
        public bool IsLargeType => isLargeType;
        public RectTransform VanishPoint => vanishPoint;
    }
}
