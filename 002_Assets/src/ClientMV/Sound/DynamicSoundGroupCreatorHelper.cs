/*
 * Editor button helper that finds every DynamicSoundGroup under this object and, for groups with
 * at most one variation, sets each variation's weight to the `voices` value. It then logs how many
 * variations it changed.
 */
using System;
using System.Collections.Generic;
using DarkTonic.MasterAudio;
using Sirenix.OdinInspector;
using UnityEngine;

namespace ClientMV.Sound
{
    [RequireComponent(typeof(DynamicSoundGroupCreator))]
    public partial class DynamicSoundGroupCreatorHelper : MonoBehaviour
    {
        /// <summary>
        /// Looked up with GetComponent on every access; RequireComponent keeps one on the same
        /// GameObject.
        /// </summary>
        public DynamicSoundGroupCreator DynamicCreator => GetComponent<DynamicSoundGroupCreator>();

        [Button]
        public void ChangeVoices()
        {
            var toggleCount = 0;

            // GetComponentsInChildren also includes a group on this GameObject itself.
            var toggleList = transform.GetComponentsInChildren<DynamicSoundGroup>();
            List<DynamicSoundGroup> tGroups = new List<DynamicSoundGroup>();
            tGroups.AddRange(toggleList);

            foreach (var group in tGroups)
            {
                // Groups with two or more variations are skipped, and a group with zero variations
                // adds nothing to the count.
                if (group.groupVariations.Count <= 1)
                {
                    foreach(var variation in group.groupVariations)
                    {
                        variation.weight = this.voices;
                        ++toggleCount;
                    }
                }
            }

            Debug.Log(string.Format("{0} 개의 사운드의 보이스 수를 {1}개로 조정했습니다.", toggleCount, this.voices));
        }

        public class SoundToggleGroup
        {
            public SoundToggleGroup()
            {
                
            }
        }
    }
}
