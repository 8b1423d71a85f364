/*
 * Resolves a Dispatcher and a target node for this object: when ToLocal is set, from an
 * IDispatcherHolder found from this transform, otherwise from GameSystem.Dispatcher. GetDispatcher
 * computes and caches both values together, and GetTargetNode and PrintLocalNode read the node
 * through it. Setting ToLocal clears the cache.
 */
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Melvezo
{
    /// <summary>
    /// Dispatcher 또는 Node를 찾기 편하도록 포워딩하는 컴포넌트이다.
    /// </summary>
    [DisallowMultipleComponent]
    [AddComponentMenu("SUF/UI/NodeForwardComponent")]
    public partial class NodeForwardComponent : MonoBehaviour
    {
        /// <summary>
        /// 로컬 Dispatcher/Node를 쓸지 여부를 리턴합니다. 만약 바뀌면 캐시가 초기화됩니다.
        /// </summary>
        public bool ToLocal
        {
            get
            {
                return this.toLocal;
            }
            set
            {
                this.toLocal = value;
                // Clearing the flag makes the next GetDispatcher call look up again, so switching
                // between local and global takes effect.
                this.isCached = false;
            }
        }

        /// <summary>
        /// Dispatcher를 리턴합니다.
        /// </summary>
        public Dispatcher GetDispatcher(bool useCached = true)
        {
            if (this.isCached == false || useCached == false)
            {
                // With ToLocal false no search is made, and the global dispatcher is used.
                var localData = ToLocal ? this.transform.FindInterfaceComponentUpward<IDispatcherHolder>() : null;
                this.dispatcher = localData != null ? localData.Dispatcher : GameSystem.Dispatcher;
                // A null node means the fallback GameSystem.Dispatcher is in use.
                this.targetNode = localData != null ? (localData as Component).transform : null;
                this.isCached = true;
            }

            return this.dispatcher;
        }

        /// <summary>
        /// Node를 리턴합니다.
        /// </summary>
        public Transform GetTargetNode(bool useCached = true)
        {
            // targetNode is only set as a side effect of GetDispatcher, so this call must come
            // first.
            this.GetDispatcher(useCached);
            return this.targetNode;
        }

        /// <summary>
        /// 발견한 로컬 Node를 출력합니다.
        /// </summary>
        public void PrintLocalNode()
        {
            // Passing false forces a fresh lookup, so the output reflects the current hierarchy
            // rather than a cached result.
            this.GetTargetNode(false);

            if (this.targetNode == null)
            {
                Debug.Log("No local node found.");
                return;
            }

            Debug.Log("Local Node: " + this.targetNode.GetFullName());
        }
    }

}
