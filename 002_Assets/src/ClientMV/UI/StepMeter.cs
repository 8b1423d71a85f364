/*
 * Meter that shows exactly one step's group of transforms for the applied value and turns the
 * groups of all other steps off. Steps are indexed by how many whole intervals the value lies
 * above ValueMin.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using Sirenix.OdinInspector;
using Melvezo;

namespace ClientMV.UI
{
    public class StepMeter : Meter
    {
        [System.Serializable]
        public class StepInfo
        {
            [SerializeField]
            Transform[] items;

            /// <summary>
            /// A null array is ignored, and missing or destroyed entries are skipped.
            /// </summary>
            public void UpdateActive(bool active)
            {
                if (items == null)
                    return;

                foreach (var item in items)
                {
                    if (!item)
                        continue;

                    item.SetActive(active);
                }
            }
        }

        [SerializeField]
        [ListDrawerSettings(OnBeginListElementGUI = "BeginDrawListElement", OnEndListElementGUI = "EndDrawListElement")]
        StepInfo[] steps;

        [SerializeField]
        float interval = 1;

        protected override void OnApply()
        {
            if (steps == null || !this.IsActive())
                return;

            // 몇번째 값인지
            int targetStep = Mathf.FloorToInt((this.ApplyValue - this.ValueMin) / interval);
            // 해당 스텝
            StepInfo targetInfo = null;

            // Example: ValueMin 0, interval 1 and ApplyValue 2.7 give targetStep 2, so steps[2] is
            // shown and the rest are hidden; a value outside the array's range hides every step.
            // The target is turned on after the loop, so transforms it shares with other steps end
            // up active.
            for (int i = 0; i < steps.Length; i++)
            {
                if (steps[i] == null)
                    continue;

                if (i == targetStep)
                {
                    targetInfo = steps[i];
                    continue;
                }

                steps[i].UpdateActive(false);
            }

            if (targetInfo != null)
            {
                targetInfo.UpdateActive(true);
            }
        }
    }
}
