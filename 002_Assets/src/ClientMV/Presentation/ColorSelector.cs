/*
 * Recolors Images, particle systems and nested selectors by a named status. Initialize, an
 * inspector button, walks this object and its children to build the target list. It stops
 * descending at any child that has its own ColorSelector, so that subtree is driven through the
 * child's statuses. AddStatus creates a Status from the current target list. Apply runs the first
 * status whose name matches. Property holds one target's color setting and applies it according to
 * its target type.
 */
using Sirenix.OdinInspector;
using System;
using System.Collections.Generic;
using Melvezo;
using UnityEngine;
using UnityEngine.UI;

namespace ClientMV.Presentation
{
    [DisallowMultipleComponent]
    public class ColorSelector : MonoBehaviour
    {
        [Title("TargetSet"), SerializeField, ReadOnly, ListDrawerSettings(DraggableItems = false)]
        private List<Target> targetList;

        [Title("Status"), SerializeField, PropertyOrder(1), ListDrawerSettings(DraggableItems = false, HideAddButton = true)]
        private List<Status> statusList;

        /// <summary>
        /// A null object, an empty name or a missing selector is ignored silently. An unknown
        /// status name is logged as an error.
        /// </summary>
        public static void Set(GameObject gameObject, string statusName)
        {
            if(gameObject == null || statusName.IsNullOrEmpty())
            {
                return;
            }

            var selector = gameObject.GetComponent<ColorSelector>();
            if(selector != null)
            {
                bool isApplied = selector.Apply(statusName);
                if(!isApplied)
                {
                    Debug.LogError(gameObject.name + "의 ColorSelector에 " + statusName + " 상태가 없습니다.");
                }
            }
        }

        [Button(ButtonSizes.Medium), HorizontalGroup("MidButton")]
        private void Initialize()
        {            
            // This replaces any previous list. The object's own Image and ParticleSystem come
            // first, followed by children in hierarchy order.
            targetList = new List<Target>();

            if(transform.GetComponent<Image>())
            {
                targetList.Add(new Target(gameObject, TargetType.Image));
            }

            if(transform.GetComponent<ParticleSystem>())
            {
                targetList.Add(new Target(gameObject, TargetType.ParticleSystem));
            }

            CollectChildsProperties(transform);
        }

        private void CollectChildsProperties(Transform obj)
        {
            var children = obj.childCount;
            for(int i = 0; i < children; ++i)
            {
                var child = obj.GetChild(i);

                // A child with its own selector is added once as a ColorSelector target, and its
                // subtree is not walked.
                if(child.GetComponent<ColorSelector>())
                {
                    targetList.Add(new Target(child.gameObject, TargetType.ColorSelector));
                }
                else
                {
                    // One child can add both an Image target and a ParticleSystem target.
                    if(child.GetComponent<Image>())
                    {
                        targetList.Add(new Target(child.gameObject, TargetType.Image));
                    }

                    if(child.GetComponent <ParticleSystem>())
                    {
                        targetList.Add(new Target(child.gameObject, TargetType.ParticleSystem));
                    }

                    CollectChildsProperties(child);
                }      
            }
        }

        [Button(ButtonSizes.Medium), HorizontalGroup("MidButton")]
        private void AddStatus()
        {
            // The new status is built from the list left by the last Initialize.
            var newStatus = new Status(targetList);
            statusList.Add(newStatus);
        }

        public List<string> GetStatusList()
        {
            var list = new List<string>();
            foreach(var status in statusList)
            {
                list.Add(status.ColorSetName);
            }
            return list;
        }

        /// <summary>
        /// This returns true at the first matching name, so later statuses that share the name are
        /// never applied.
        /// </summary>
        public bool Apply(string statusName)
        {
            foreach(var status in statusList)
            {
                if(status.ColorSetName == statusName)
                {
                    status.Apply();
                    return true;
                }
            }
            return false;
        }

    }



    [Serializable]
    internal class Property
    {
        [SerializeField, HideLabel, HorizontalGroup(0.7f)]
        private GameObject target;

        [SerializeField, HideLabel, HorizontalGroup(0.3f)]
        private TargetType propertyType;

        [SerializeField, VerticalGroup("Color"), HideIf("isSubSelector")]
        private Color color;

        [SerializeField, VerticalGroup("Color"), ShowIf("isSubSelector")]
        private string statusName;


        /// <summary>
        /// Only the constructors set these flags. isSubSelector makes statusName replace color, and
        /// useMinColor enables colorMin.
        /// </summary>
        [SerializeField, HideInInspector]
        private bool useMinColor = false, isSubSelector = false;

        #region UseMinColor 전용
        [SerializeField, ShowIf("useMinColor"), VerticalGroup("Color"), HideIf("isSubSelector")]
        private Color colorMin = Color.clear;
        #endregion

        /// <summary>
        /// In the nested-selector form, Apply forwards statusName to the target's ColorSelector.
        /// </summary>
        public Property(GameObject obj, TargetType type, string statusName)
        {
            target = obj;
            propertyType = type;
            this.statusName = statusName;

            useMinColor = false;
            isSubSelector = true;
        }
        public Property(GameObject obj, TargetType type, Color color)
        {
            target = obj;
            propertyType = type;
            this.color = color;
            useMinColor = false;
            isSubSelector = false;
        }
        /// <summary>
        /// In the range form, a particle start color is picked at random between colorMax and
        /// colorMin. An Image target uses only colorMax.
        /// </summary>
        public Property(GameObject obj, TargetType type, Color colorMax, Color colorMin)
        {
            target = obj;
            propertyType = type;
            this.color = colorMax;
            this.colorMin = colorMin;
            useMinColor = true;
            isSubSelector = false;
        }

        public void Apply()
        {
            // A destroyed or unassigned target is skipped.
            if (target == null)
                return;
            switch (propertyType)
            {
                case TargetType.ParticleSystem:
                {
                    var particle = target.GetComponent<ParticleSystem>() as ParticleSystem;
                    var particleMain = particle.main;
                    // Without a min color, the particle gets one constant start color.
                    particleMain.startColor = (useMinColor) ? new ParticleSystem.MinMaxGradient(color, colorMin) : new ParticleSystem.MinMaxGradient(color);
                    particle.Simulate(0);   // 바로 활성화되도록
                    particle.Play();
                    break;
                }
                case TargetType.Image:
                {
                    var _image = target.GetComponent<Image>() as Image;
                    _image.color = color;
                    break;
                }
                case TargetType.ColorSelector:
                {
                    var selector = target.GetComponent<ColorSelector>();
                    // The result is ignored, so an unknown name in the nested selector is not
                    // logged here.
                    selector.Apply(statusName);
                    break;
                }
                default:
                    break;
            }
        }
    }
}
