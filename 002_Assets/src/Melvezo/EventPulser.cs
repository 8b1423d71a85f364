/*
 * Sets a wait handle on a fixed period: the timer built in the constructor ticks repeatedly after
 * Start, and each tick sets TargetEvent to release its waiters; Cleanup stops and closes the
 * timer.
 */
using System.Threading;
using System.Timers;

namespace Melvezo
{
    public class EventPulser
    {
        private System.Timers.Timer timer;

        public EventPulser(EventWaitHandle targetEvent, float period)
        {
            TargetEvent = targetEvent;

            timer = new System.Timers.Timer();
            timer.Interval = period;
            timer.AutoReset = true;
            timer.Elapsed += new ElapsedEventHandler(Timer_Elapsed);
        }

        public EventWaitHandle TargetEvent { get; private set; }

        public void Start()
        {
            timer.Start();
        }

        public void Stop()
        {
            timer.Stop();
        }

        public void Cleanup()
        {
            timer.Stop();
            timer.Close();
        }

        private void Timer_Elapsed(object sender, ElapsedEventArgs elapsedEventArgs)
        {
            // Runs on a thread-pool thread, since the timer has no synchronizing object set.
            TargetEvent.Set();
        }
    }
}
