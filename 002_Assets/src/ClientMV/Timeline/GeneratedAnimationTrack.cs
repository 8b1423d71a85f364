/*
 * Script track bound to a GameObject that accepts the three shake clip types; the bound object
 * reaches each shake behaviour as its playerData.
 */
namespace ClientMV.Timeline
{
    using UnityEngine;
    using UnityEngine.Timeline;

    [TrackClipType(typeof(ShakeAnimationPlayable))]
    [TrackClipType(typeof(ShakeRotationPlayable))]
    [TrackClipType(typeof(ShakePosRotPlayable))]
    [TrackColor(1f, 0.35f, 0.37f)]
    [TrackBindingType(typeof(GameObject))]
    [TrackMediaType(TimelineAsset.MediaType.Script)]
    public class GeneratedAnimationTrack : TrackAsset
    {
    }
}
