using UnityEngine;
using Melvezo;

namespace ClientMV.Presentation
{
    /// <summary>
    /// 이펙트 프리팹에 붙어, 풀에서 꺼낼 때(EffectPrefabPool.Spawn) 붙을 부모를 정합니다.
    /// ParentPath 가 비어 있으면 요청한 부모에, 있으면 그 경로의 오브젝트에 붙습니다.
    /// </summary>
    [DisallowMultipleComponent]
    public class FXHelper : MonoBehaviour
    {
        public string ParentPath;

        public Transform GetParent(Transform requestedParent)
        {
            if (string.IsNullOrEmpty(ParentPath))
                return requestedParent;

            var parent = GameObjectEx.Find<Transform>(ParentPath);
            return parent != null ? parent : requestedParent;
        }
    }
}
