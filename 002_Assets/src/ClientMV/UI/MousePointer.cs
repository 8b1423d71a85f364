/*
 * Shows one pointer object at a time. Each pointer is created from PointerPrefabList by prefab
 * name the first time it is asked for and kept in pointerPool. UpdatePosition places it where a
 * ray from the main camera through a screen position meets the world plane y = 0. Disabling the
 * component hides the current pointer and remembers it in lastPointer, and enabling it again shows
 * the same one.
 */
using Melvezo;
using System.Collections.Generic;
using System.ComponentModel.Design;
using UnityEngine;
using UnityEngine.Rendering;

namespace ClientMV.UI
{
    public class MousePointer : MonoBehaviour
    {
        private GameObject currentPointer;
        private GameObject lastPointer = null;

        [SerializeField] public List<GameObject> PointerPrefabList = new List<GameObject>();
        Dictionary<string, GameObject> pointerPool = new Dictionary<string, GameObject>();

        private void OnEnable()
        {
            if (lastPointer != null)
            {
                currentPointer = lastPointer;
                currentPointer.SetActive(true);
            }
        }

        private void OnDisable()
        {
            if (null != currentPointer)
            {
                currentPointer.SetActive(false);
                lastPointer = currentPointer;
                currentPointer = null;
            }
        }

        /// <summary>
        /// Instantiates the first prefab whose name matches and makes it a child of this object
        /// with sorting order 19. The copy is cached inactive. When no prefab matches, an error is
        /// logged and null is returned.
        /// </summary>
        private GameObject Initialize(string prefabName)
        {
            foreach (GameObject pointerPrefab in PointerPrefabList)
            {
                if (pointerPrefab.name == prefabName)
                {
                    GameObject pointerObject = GameObject.Instantiate(pointerPrefab);
                    pointerObject.transform.SetParent(this.gameObject.transform);
                    pointerObject.GetOrAddComponent<SortingGroup>().sortingOrder = 19;
                    pointerPool[prefabName] = pointerObject;
                    pointerObject.SetActive(false);
                    return pointerObject;
                }
            }
            Debug.LogError(prefabName + " prefab을 찾을 수 없습니다.");
            return null;
        }

        public void SetPointer(string prefabName)
        {
            // Asking for the pointer that is already showing changes nothing.
            if (null != currentPointer && pointerPool.ContainsKey(prefabName) && pointerPool[prefabName] == currentPointer)
            {
                return;
            }
            if (null != currentPointer)
            {
                currentPointer.SetActive(false);
            }
            // Each prefab name is instantiated only once and then reused from the pool.
            currentPointer = pointerPool.ContainsKey(prefabName) ? pointerPool[prefabName] : Initialize(prefabName);
            currentPointer.SetActive(true);
        }

        /// <summary>
        /// Hides the current pointer and keeps it in lastPointer for the next OnEnable.
        /// </summary>
        public void Disable()
        {
            currentPointer.SetActive(false);
            lastPointer = currentPointer;
            currentPointer = null;
        }

        public void UpdatePosition(Vector2 origin, Vector2 delta)
        {
            if (null == currentPointer)
            {
                return;
            }

            Vector2 screenPosition = origin + delta;
            // Point on the near clip plane under the screen position origin plus delta.
            Vector3 cameraCornerPoint = Camera.main.ScreenToWorldPoint(new Vector3(screenPosition.x, screenPosition.y, Camera.main.nearClipPlane));

            Vector3 rayDirection = (cameraCornerPoint - Camera.main.transform.position).normalized;
            // Distance along the ray to the plane y = 0, found as -p.y divided by the ray's y. For
            // example, a point at y = 10 with ray y = -0.5 gives 20, and 10 + (-0.5 × 20) = 0.
            float distance = Vector3.Dot(Vector3.zero - cameraCornerPoint, Vector3.up) / Vector3.Dot(rayDirection, Vector3.up);

            Vector3 groundPoint = cameraCornerPoint + (rayDirection * distance);
            currentPointer.transform.position = groundPoint;
        }
    }
}
