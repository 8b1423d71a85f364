/*
 * State of an attendance reward: received, current, or still locked.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ClientMV.UI
{
    public enum AttendanceRewardState
    {
        Received,
        Current,
        Locked,
    }
}
