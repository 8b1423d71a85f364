/*
 * Timeline track that accepts SoundPlayableClip clips as script media and is shown with its own
 * track color.
 */
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.Timeline;

namespace ClientMV.Sound
{
    [TrackColor(0.7f, 0.92f, 0.97f)]
    [TrackClipType(typeof(SoundPlayableClip))]
    [TrackMediaType(TimelineAsset.MediaType.Script)]
    public class SoundPlayableTrack : TrackAsset
    {
    }

}
