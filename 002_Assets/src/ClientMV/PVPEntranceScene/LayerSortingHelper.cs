/*
 * Shifts the sorting order of child canvases and particle renderers by AdditiveSortingOrder, once
 * in Awake.
 */
using UnityEngine;

namespace ClientMV.PVPEntranceScene {
    public class LayerSortingHelper : MonoBehaviour {
        public int AdditiveSortingOrder;

        void Awake() => Apply();

        public void Apply() {
            var canvases = GetComponentsInChildren<Canvas>();
            // Inactive particles are included but inactive canvases are not; each extra Apply call
            // adds the offset again.
            var particles = GetComponentsInChildren<ParticleSystem>(true);

            foreach (var canvas in canvases)
                canvas.sortingOrder += AdditiveSortingOrder;

            foreach (var particle in particles)
                particle.GetComponent<Renderer>().sortingOrder += AdditiveSortingOrder;
        }
    }
}
