// Stands in for spine-unity (Spine.Unity.SkeletonDataAsset): the asset that holds a skeleton's data.
using UnityEngine;

namespace Spine.Unity
{
    public class SkeletonDataAsset : ScriptableObject
    {
        SkeletonData skeletonData;

        public SkeletonData GetSkeletonData(bool quiet)
        {
            return skeletonData ?? (skeletonData = new SkeletonData());
        }
    }
}
