// Stands in for spine-unity (Spine.Unity.SkeletonGraphic): a Spine skeleton drawn as a UI graphic.
using UnityEngine;
using UnityEngine.UI;

namespace Spine.Unity
{
    public class SkeletonGraphic : MaskableGraphic
    {
        [SerializeField] SkeletonDataAsset skeletonDataAsset;

        public SkeletonDataAsset SkeletonDataAsset => skeletonDataAsset;

        public AnimationState AnimationState { get; } = new AnimationState();
    }
}
