/*
 * Contract for building a timeline Playable.
 */
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.Timeline;
using EvtaRel;
using EvtaRel.Duel;

namespace ClientMV.Timeline
{
    public interface ISchedulerTrackPlayable
    {
        /// <summary>
        /// Builds the Playable inside the given graph for that SchedulerTrack.
        /// </summary>
        Playable CreatePlayable(PlayableGraph graph, SchedulerTrack track);
    }
}
