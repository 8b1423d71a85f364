// Stands in for Master Audio (DarkTonic.MasterAudio.DynamicSoundGroupCreator, DynamicSoundGroup): groups laid out as
// children of a creator object, made known to MasterAudio when the creator wakes and dropped when it is destroyed.
using System.Collections.Generic;
using UnityEngine;

namespace DarkTonic.MasterAudio
{
    public class DynamicSoundGroupCreator : MonoBehaviour
    {
        readonly List<string> created = new List<string>();

        void Awake()
        {
            foreach (var group in GetComponentsInChildren<DynamicSoundGroup>(true))
            {
                if (group.groupVariations.Count == 0) group.groupVariations.AddRange(group.GetComponentsInChildren<SoundGroupVariation>(true));
                MasterAudio.AddGroup(group.name, group.groupVariations);
                created.Add(group.name);
            }
        }

        void OnDestroy()
        {
            foreach (var name in created) MasterAudio.RemoveGroup(name);
            created.Clear();
        }
    }

    public class DynamicSoundGroup : MonoBehaviour
    {
        public List<SoundGroupVariation> groupVariations = new List<SoundGroupVariation>();
    }
}
