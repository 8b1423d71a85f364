/*
 * Finds or creates a named prefab instance under the scene object called Root.
 */
using UnityEngine;
using Melvezo;

namespace ClientMV.Presentation
{
    public static class PresentationUtility
    {
        /// <summary>
        /// An existing child with that name is returned without instantiating anything. Without
        /// Root, each call creates a new top-level instance, and a null prefab returns null.
        /// </summary>
        public static GameObject GetOrCreateGameObjectOnRoot(GameObject prefab, string name)
        {
            if (prefab == null)
            {
                return null;
            }

            var root = GameObjectEx.Find("Root");

            if (root == null)
            {
                var go = Object.Instantiate(prefab);
                go.name = name;
                return go;
            }

            var child = root.FindChildByName(name);
            if (child != null)
            {
                return child;
            }

            var go2 = Object.Instantiate(prefab, root.transform);
            go2.name = name;
            return go2;
        }
    }
}
