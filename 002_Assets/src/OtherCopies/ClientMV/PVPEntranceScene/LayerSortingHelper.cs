/*
 * Raises the sorting order of every child Canvas and particle renderer by AdditiveSortingOrder,
 * once in Awake.
 */
using UnityEngine;

namespace ClientMV.PVPEntranceScene
{
    public partial class LayerSortingHelper : MonoBehaviour
    {
        private void Awake()
        {
            this.Apply();
        }

        /// <summary>
        /// The offset is added, not assigned, so each call shifts again. With an offset of 10, an
        /// order of 5 becomes 15, and a second call makes it 25. Canvases are gathered only from
        /// active objects, while particles include inactive ones.
        /// </summary>
        public void Apply()
        {
            Canvas[] canvases = GetComponentsInChildren<Canvas>();
            ParticleSystem[] particles = GetComponentsInChildren<ParticleSystem>(true);
            foreach (Canvas item in canvases)
            {
                item.sortingOrder += AdditiveSortingOrder;
            }
            foreach (ParticleSystem item in particles)
            {
                item.GetComponent<Renderer>().sortingOrder += AdditiveSortingOrder;
            }
        }
    }
}
