/*
 * Returns the world positions of its child transforms in round-robin order, one per
 * GetNextPosition call.
 */
using UnityEngine;
using Sirenix.OdinInspector;
using Melvezo;

namespace ClientMV.Presentation
{
    [DisallowMultipleComponent]
    class PivotBundleController : MonoBehaviour
    {
        public int CurrentIndex { get; private set; }
        public int ChildCount { get; private set; }

        [UnityHandler]
        void Awake()
        {
            CurrentIndex = 0;
            ChildCount = transform.childCount;
        }

        public Vector3 GetNextPosition()
        {
            int nextIndex = GetNextIndex();
            return transform.GetChild(nextIndex).transform.position;
        }

        /// <summary>
        /// With three children, successive calls give 0, 1, 2, 0; ChildCount is read once in Awake
        /// and must be nonzero for the modulo.
        /// </summary>
        private int GetNextIndex() => CurrentIndex++ % ChildCount;
    }
}
