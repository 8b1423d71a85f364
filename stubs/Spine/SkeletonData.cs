// Stands in for the Spine runtime (Spine.SkeletonData): the animations of one skeleton, found by name.
using System.Collections.Generic;

namespace Spine
{
    public class SkeletonData
    {
        public List<Animation> Animations { get; } = new List<Animation>();

        public Animation FindAnimation(string animationName)
        {
            foreach (var animation in Animations)
                if (animation.Name == animationName) return animation;
            return null;
        }
    }
}
