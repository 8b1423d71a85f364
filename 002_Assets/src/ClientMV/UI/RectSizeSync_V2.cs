/*
 * Resizes a list of other RectTransforms to follow this object's own size, per axis, with a margin
 * and optional min and max limits. Enabling or any change to this rect's dimensions starts a
 * coroutine that waits one frame and then applies every entry. The component also runs in edit
 * mode. After resizing, each target's Graphic is marked fully dirty so it rebuilds.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Melvezo;
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace ClientMV.UI
{
    [ExecuteInEditMode]
    public class RectSizeSync_V2 : UIBehaviour
    {
        /// <summary>
        /// Per-target settings. A Min or Max of 0 or less means no limit on that side.
        /// </summary>
        [Serializable]
        public class TargetData
        {
            [HideLabel]
            public RectTransform Target;
            [HorizontalGroup("Horizontal"), LabelText("가로"), ToggleLeft, LabelWidth(48)]
            public bool HorizontalFit;
            [HorizontalGroup("Horizontal"), LabelText("Margin"), LabelWidth(50)]
            public int HorizontalMargin;
            [HorizontalGroup("Horizontal"), LabelText("Min"), LabelWidth(30)]
            public int HorizontalMin;
            [HorizontalGroup("Horizontal"), LabelText("Max"), LabelWidth(30)]
            public int HorizontalMax;
            [HorizontalGroup("Vertical"), LabelText("세로"), ToggleLeft, LabelWidth(48)]
            public bool VerticalFit;
            [HorizontalGroup("Vertical"), LabelText("Margin"), LabelWidth(50)]
            public int VerticalMargin;
            [HorizontalGroup("Vertical"), LabelText("Min"), LabelWidth(30)]
            public int VerticalMin;
            [HorizontalGroup("Vertical"), LabelText("Max"), LabelWidth(30)]
            public int VerticalMax;
        }

        /// <summary>
        /// Entries with no Target are skipped on every update.
        /// </summary>
        [SerializeField] private List<TargetData> targetDataList = new List<TargetData>();

        protected override void OnEnable()
        {
            base.OnEnable();
            
            SetDirty();
        }

        /// <summary>
        /// A change in this rect's size re-syncs every target.
        /// </summary>
        protected override void OnRectTransformDimensionsChange()
        {
            base.OnRectTransformDimensionsChange();
            
            SetDirty();
        }

        /// <summary>
        /// The new entry is not applied until the next enable or dimension change.
        /// </summary>
        public void AddTargetData(TargetData targetData)
        {
            targetDataList.Add(targetData);
        }
        
        private void SetDirty()
        {
            // Coroutines cannot be started on an inactive behaviour, so nothing is queued while
            // inactive.
            if (!IsActive())
                return;
            
            // Each call starts its own coroutine, so several changes in one frame give several
            // UpdateSize runs on the next frame.
            StartCoroutine(DelayedUpdateSize());
        }
        
        private IEnumerator DelayedUpdateSize()
        {
            // Defers the resize by one frame so it runs after the dimension change instead of
            // inside its callback.
            yield return null;
            UpdateSize();
        }

        private void UpdateSize()
        {
            foreach (var targetData in targetDataList)
            {
                if (targetData.Target == null)
                    continue;

                var size = targetData.Target.rect.size;
                if (targetData.HorizontalFit)
                {
                    // Min is applied before Max, so Max wins when Min is larger. Example: this
                    // width 300, margin -20 and Max 250 give 280 and then 250.
                    size.x = ((RectTransform)transform).rect.size.x + targetData.HorizontalMargin;
                    if (targetData.HorizontalMin > 0)
                        size.x = Mathf.Max(targetData.HorizontalMin, size.x);
                    if (targetData.HorizontalMax > 0)
                        size.x = Mathf.Min(targetData.HorizontalMax, size.x);
                }
                if (targetData.VerticalFit)
                {
                    size.y = ((RectTransform)transform).rect.size.y + targetData.VerticalMargin;
                    if (targetData.VerticalMin > 0)
                        size.y = Math.Max(targetData.VerticalMin, size.y);
                    if (targetData.VerticalMax > 0)
                        size.y = Math.Min(targetData.VerticalMax, size.y);
                }
                
                // Unfitted axes keep the target's current size.
                targetData.Target.SetSizeWithCurrentAnchors(size);

                var targetGraphic = targetData.Target.GetComponent<Graphic>();
                if (targetGraphic != null)
                {
                    targetGraphic.SetAllDirty();
                }
            }
        }
    }
}
