using UnityEngine;


namespace Melvezo
{

    /// <summary>
    /// ObjectPool에서 사용하는 Prefab 태그 컴포넌트
    /// </summary>
    public partial class PrefabTag : MonoBehaviour
    {
        void OnDestroy()
        {
            // The full hierarchy path identifies which pooled instance was destroyed.
            if (DebugFlag)
            {
                Debug.Log("Pooled prefab destroyed: " + transform.GetFullName());
            }
        }
    }
}
