/*
 * Internal script track grouping MouseClickPlayable and MouseDragPlayable clips.
 */
namespace ClientMV.Timeline
{
    using UnityEngine;
    using UnityEngine.Playables;
    using UnityEngine.Timeline;

    [TrackClipType(typeof(MouseClickPlayable))]
    [TrackClipType(typeof(MouseDragPlayable))]
    [TrackMediaType(TimelineAsset.MediaType.Script)]
    internal class MouseControlTrack : TrackAsset
    {
    }
}
