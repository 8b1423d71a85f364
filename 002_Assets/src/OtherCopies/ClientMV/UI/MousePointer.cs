/*
 * Shows one pointer object at a time, chosen by prefab name and created lazily into a pool of
 * children keyed by that name. Disabling hides the current pointer and remembers it, so enabling
 * shows it again. UpdatePosition projects a screen point onto the world plane y = 0.
 */
using Melvezo;
using IxmeZa;
using System.Linq;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.UI;

namespace ClientMV.UI
{
    public partial class MousePointer : MonoBehaviour
    {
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
            if (currentPointer != null)
            {
                currentPointer.SetActive(false);
                lastPointer = currentPointer;
                currentPointer = null;
            }
        }

        private GameObject Initialize(string prefabName)
        {
            // Searches the prefabs by name. On a match the new instance is pooled and left hidden,
            // so SetPointer decides when to show it.
            foreach (var prefab in PointerPrefabList)
            {
                if (prefab.name == prefabName)
                {
                    var instance = Instantiate(prefab);
                    instance.transform.SetParent(gameObject.transform);
                    instance.GetOrAddComponent<SortingGroup>().sortingOrder = 19;
                    pointerPool[prefabName] = instance;
                    instance.SetActive(false);
                    return instance;
                }
            }

            // When no prefab has that name, this logs an error and returns null without pooling
            // anything.
            Debug.LogError($"{prefabName} prefab을 찾을 수 없습니다.");

            return null;
        }

        public void SetPointer(string prefabName)
        {
            if (currentPointer != null && prefabName == currentPointer.name)
            {
                return;
            }

            if (currentPointer != null)
            {
                currentPointer.SetActive(false);
            }

            // Reuses the pooled instance when one exists, so a prefab is only instantiated on its
            // first successful request.
            currentPointer = pointerPool.ContainsKey(prefabName) ? pointerPool[prefabName] : Initialize(prefabName);

            currentPointer.SetActive(true);
        }

        public void Disable()
        {
            currentPointer.SetActive(false);

            lastPointer = currentPointer;
            currentPointer = null;
        }

        public void UpdatePosition(Vector2 origin, Vector2 delta)
        {
            if (currentPointer == null)
            {
                return;
            }

            var pos = origin + delta;

            var from = CameraEx.main.ScreenToWorldPoint(new Vector3(pos.x, pos.y, CameraEx.main.nearClipPlane));
            var direction = (from - CameraEx.main.transform.position).normalized;
            // Intersects the camera ray through the near-plane point with y = 0. For example,
            // from.y 10 and direction.y -0.5 give a distance of 20, which lands at y 0.
            var to = from + direction * (Vector3.Dot(Vector3.zero - from, Vector3.up) / Vector3.Dot(direction, Vector3.up));

            currentPointer.transform.position = to;
        }
    }
}
