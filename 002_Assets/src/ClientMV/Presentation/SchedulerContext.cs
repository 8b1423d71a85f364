/*
 * Runs presentation shots on a shared clock: each queued shot is built into timed messages placed
 * on a timeline, offset by where the previous shot ended, and Update advances the clock and
 * dispatches whatever has come due. Interrupts nest through a counter; while any is active, shots
 * are parked and return to the main queue once every interrupt has ended. Time-jump and time-scale
 * messages move or stretch the clock.
 */
using System.Collections.Generic;
using UnityEngine;

namespace ClientMV.Presentation
{
    using Melvezo;

    internal class SchedulerContext : IScheduler
    {
        class EndShotMessage : PresentationMessageBase { }

        private int interruptMode = 0;

        private readonly Queue<IPresentationShot> interruptedShots = new Queue<IPresentationShot>();
        private readonly Queue<IPresentationShot> shotQueue = new Queue<IPresentationShot>();
        /// <summary>
        /// Messages keyed by the elapsedSeconds value at which they fire, including one end marker
        /// per shot.
        /// </summary>
        private readonly TimelineList<PresentationMessageBase> messageQueue = new TimelineList<PresentationMessageBase>();

        private float currentTimeScale = 1f;
        private float elapsedSeconds = 0f;
        private float nextProcessShotSeconds = 0f;
        /// <summary>
        /// Clock value saved at the first BeginInterrupt and restored by EndInterrupt while
        /// messages are still pending.
        /// </summary>
        private float BeginInterruptElapsedSeconds = 0f;

        private readonly EndShotMessage endShotMsg = new EndShotMessage();

        private bool processing = false;
        private bool noMoreAdd = false;


        /// <summary>
        /// noMoreAdd is left as is, so a scheduler closed by NoMoreAdd stays closed after Clear.
        /// </summary>
        public void Clear()
        {
            interruptedShots.Clear();
            shotQueue.Clear();
            messageQueue.Clear();

            BeginInterruptElapsedSeconds = 0f;
            elapsedSeconds = 0f;
            nextProcessShotSeconds = 0f;

            interruptMode = 0;

            currentTimeScale = 1f;
        }
        public bool IsInterrupted()
        {
            return interruptMode > 0;
        }
        public void BeginInterrupt()
        {
            bool firstInterrupt = interruptMode == 0;
            interruptMode++;

            // Only the outermost interrupt moves queued shots aside and records the clock; nested
            // calls only raise the depth.
            if (firstInterrupt)
            {
                while (shotQueue.Count > 0)
                {
                    interruptedShots.Enqueue(shotQueue.Dequeue());
                }
                BeginInterruptElapsedSeconds = elapsedSeconds;
            }
        }
        public void EndInterrupt()
        {
            interruptMode--;

            if (interruptMode < 0)
            {
                Debug.LogError("BeginInterrupt/EndInterrupt 페어의 개수가 맞지 않습니다. 버그가 있습니다.");
            }

            // Runs on every EndInterrupt, nested or not. With messages pending, the clock returns
            // to its value at the first interrupt and the next shot starts after the last
            // scheduled message; with none pending, both restart at 0.
            elapsedSeconds = messageQueue.Count > 0 ? BeginInterruptElapsedSeconds : 0f;
            nextProcessShotSeconds = messageQueue.Count > 0 ? messageQueue.Last.Value.Key : 0f;

            if (!IsInterrupted())
            {
                while (interruptedShots.Count > 0)
                {
                    shotQueue.Enqueue(interruptedShots.Dequeue());
                }
            }
        }
        public void Update(float gameDeltaSeconds)
        {
            // 각종 이펙트들이 뭐가 잘못 세팅해놨는지 timeScale이 0으로 멈춰버리는 경우가 있음!
            // 그러다가 팝업 열리면 팝업 트윈들도 다 멈춰버리고 그럼...
            if (Melvezo.FloatExtMethod.Approximately(Time.timeScale, 0f))
            {
                Time.timeScale = 1f;
            }

            // 처리에 0.1초보다 오래 걸리면 timeScale을 0으로 꼼수 조정
            float startTime = Time.realtimeSinceStartup;
            float presentationDeltaSeconds = gameDeltaSeconds * currentTimeScale;
            {
                elapsedSeconds += presentationDeltaSeconds;
                Process();

                // Once every queue is empty and the clock has passed the end of the last shot, the
                // clock restarts at 0 so the next shot starts fresh.
                if (shotQueue.Count == 0 && messageQueue.Count == 0 && elapsedSeconds > nextProcessShotSeconds)
                {
                    elapsedSeconds = 0f;
                    nextProcessShotSeconds = 0f;
                }
            }
            float deltaTime = Time.realtimeSinceStartup - startTime;

            // A Process taking more than 0.1 s of real time sets Time.timeScale to 0; the check at
            // the top of the next Update puts it back to 1.
            if (deltaTime > 0.1f)
            {
                Time.timeScale = 0f;
            }
        }
        public void AddShot(IPresentationShot shot)
        {
            if (noMoreAdd)
            {
                Debug.LogError("Scheduler can't call addShot anymore.");
                return;
            }

            // Shots added during an interrupt wait with the parked ones and stay unbuilt until
            // every interrupt ends.
            if (IsInterrupted())
            {
                interruptedShots.Enqueue(shot);
                return;
            }

            shotQueue.Enqueue(shot);
            Process();
        }
        public void NoMoreAdd()
        {
            noMoreAdd = true;
        }
        public bool IsEmpty()
        {
            return interruptedShots.Count == 0 && shotQueue.Count == 0 && messageQueue.Count == 0;
        }

        private void ProcessAndRemoveElapsed<T>(TimelineList<T> list, System.Action<T> action)
        {
            var next = list.First;
            for (var current = list.First; current != null; current = next)
            {
                var pair = current.Value;
                if (pair.Key >= elapsedSeconds)
                    break;

                next = current.Next;
                list.Remove(current);

                action(current.Value.Value);
            }
        }

        private void Process()
        {
            // Guards against re-entry: a dispatched message that calls AddShot returns here at
            // once, and its shot waits for the next Update.
            if (processing)
                return;
            processing = true;
            {
                // A shot is built only once the clock has reached the end of the previous shot.
                while (nextProcessShotSeconds <= elapsedSeconds && shotQueue.Count > 0)
                {
                    var shot = shotQueue.Dequeue();

                    var duration = shot.Build();
                    if (shot.OverrideDuration != null)
                        duration = shot.OverrideDuration.Value;

                    foreach (var pair in shot.GetMessages())
                    {
                        // Example: with nextProcessShotSeconds at 2, AdditionalDelay 0.2, a
                        // duration of 1.5 and one message at 0.5, the message is set for 2.7 and
                        // the end marker for 3.7, while the next shot starts at 3.5 because the
                        // delay is not added to the running total.
                        messageQueue.Add(pair.Key + nextProcessShotSeconds + shot.AdditionalDelay, pair.Value);
                    }

                    messageQueue.Add(duration + nextProcessShotSeconds + shot.AdditionalDelay, endShotMsg);

                    nextProcessShotSeconds += duration;
                }

                // dispatch
                var next = messageQueue.First;
                // Due entries are removed first and dispatched afterwards; a message keyed exactly
                // at the current clock waits until the clock moves past it.
                for (var current = messageQueue.First; current != null; current = next)
                {
                    var pair = current.Value;
                    if (pair.Key >= elapsedSeconds)
                        break;

                    next = current.Next;
                    messagesToDispatch.Add(current.Value.Value);

                    messageQueue.Remove(current);
                }

                foreach (var msg in messagesToDispatch)
                {
                    msg.Dispatch(msg.Filter);
                }
                messagesToDispatch.Clear();
            }
            processing = false;
        }

        [Handler]
        private void OnTimeJump(PresentationTimeJumpMessage msg)
        {
            // A jump lets every message timed within the skipped span fire on the next Process.
            elapsedSeconds += msg.JumpSeconds;
        }

        [Handler]
        private void OnChangeTimeScale(PresentationChangeTimeScaleMessage msg)
        {
            // Scales later Update deltas; a scale of 0.5 advances the clock at half speed.
            currentTimeScale = msg.TimeScale;
        }

        private List<PresentationMessageBase> messagesToDispatch = new List<PresentationMessageBase>();
    }
}
