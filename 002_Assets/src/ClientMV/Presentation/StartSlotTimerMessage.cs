/*
 * Player message that carries an end time, a visibility flag and a callback.
 */
using System;

namespace ClientMV.Presentation
{
    public class StartSlotTimerMessage : PlayerMessageBase
    {
        public DateTime EndTime;
        public bool ShowTimer;
        public Action StopAction;
    }
}
