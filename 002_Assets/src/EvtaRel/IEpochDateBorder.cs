/*
 * Day-boundary setting: whether to use UTC and the time of day the day turns over.
 */
using UnityEngine;

namespace EvtaRel
{
    public interface IEpochDateBorder
    {
        bool UseUTC { get; }
        System.TimeSpan BorderTime { get; }
    }
}
