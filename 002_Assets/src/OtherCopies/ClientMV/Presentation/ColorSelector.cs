/*
 * Stores named color states for a hierarchy of images, particle systems and nested selectors, and
 * applies one of them by name. Initialize, run from an inspector button, collects the targets;
 * AddStatus builds a new status from the current target list; Apply or the static Set finds a
 * status by name and applies it.
 */
using System.Collections.Generic;
using UnityEngine;
using Melvezo;
using Sirenix.OdinInspector;

namespace ClientMV.Presentation
{
    [DisallowMultipleComponent]
    public partial class ColorSelector : MonoBehaviour
    {
        public static void Set(GameObject gameObject, string statusName)
        {
            // A null object or an empty name is ignored, and a missing component is also silent;
            // only a selector that lacks the named status logs an error.
            if (gameObject == null || statusName.IsNullOrEmpty())
            {
                return;
            }

            var colorSel = gameObject.GetComponent<ColorSelector>();
            if (colorSel != null && false == colorSel.Apply(statusName))
            {
                Debug.LogError($"{gameObject.name}의 ColorSelector에 {statusName} 상태가 없습니다.");
            }
        }

        [Button(ButtonSizes.Medium), HorizontalGroup("MidButton")]
        void Initialize()
        {
            targetList = new List<Target>();

            // The object's own Image and ParticleSystem come first, and an object that has both
            // gets two entries.
            if (transform.GetComponent<UnityEngine.UI.Image>())
            {
                targetList.Add(new Target(transform.gameObject, TargetType.Image));
            }

            if (transform.GetComponent<ParticleSystem>())
            {
                targetList.Add(new Target(transform.gameObject, TargetType.ParticleSystem));
            }

            CollectChildsProperties(transform);
        }

        void CollectChildsProperties(Transform obj)
        {
            var childs = obj.childCount;
            for (var i = 0; i < childs; i++)
            {
                var child = obj.GetChild(i);

                // A child with its own ColorSelector becomes one target and its subtree is not
                // searched, which leaves that subtree to the nested selector.
                if (child.GetComponent<ColorSelector>())
                {
                    targetList.Add(new Target(child.gameObject, TargetType.ColorSelector));
                }
                else
                {
                    if (child.GetComponent<UnityEngine.UI.Image>())
                    {
                        targetList.Add(new Target(child.gameObject, TargetType.Image));
                    }

                    if (child.GetComponent<ParticleSystem>())
                    {
                        targetList.Add(new Target(child.gameObject, TargetType.ParticleSystem));
                    }

                    // The recursion goes depth first, so targets appear in hierarchy order.
                    CollectChildsProperties(child);
                }
            }
        }

        [Button(ButtonSizes.Medium), HorizontalGroup("MidButton")]
        void AddStatus()
        {
            // The status is built from targetList as it stands, so Initialize must have collected
            // the targets first.
            var status = new Status(targetList);
            statusList.Add(status);
        }

        public List<string> GetStatusList()
        {
            var list = new List<string>();

            foreach (var status in statusList)
            {
                list.Add(status.ColorSetName);
            }

            return list;
        }

        public bool Apply(string statusName)
        {
            foreach (var status in statusList)
            {
                // The first status with a matching name wins, so any later status with the same
                // name is never applied.
                if (status.ColorSetName == statusName)
                {
                    status.Apply();
                    return true;
                }
            }

            return false;
        }
    }
}
