/*
 * Runs procedures after a delay by wrapping each one in a Dpc_Internal message that GameSystem
 * dispatches later; the handler just invokes the wrapped procedure.
 */
using System;

namespace Melvezo
{
    public class DPCModule : Module, ISystemModule
    {
        #region Message Classes
        public class Dpc_Internal : MessageBase
        {
            public float Delay;
            public Action Procedure;
        }
        #endregion Message Classes
        #region Handler Functions
        [Handler]
        private void Handler_Dpc_Internal(Dpc_Internal msg)
        {
            msg.Procedure();
        }
        #endregion Handler Functions
        public override void Update()
        {
        }
        public static void Reserve(float delay, Action procedure)
        {
            var msg = new Dpc_Internal();
            msg.Delay = delay;
            msg.Procedure = procedure;

            GameSystem.DelayedDispatch(msg.Delay, msg);
        }
        public static void PeriodicReserve(float period, Action procedure)
        {
            // 첫번째 프로시저 설정
            var dpc = new Dpc_Internal();
            dpc.Delay = period;
            // The lambda captures its own message and dispatches it again after each run, so the
            // procedure repeats every period, counted from the end of each run. If procedure
            // throws, the re-dispatch is not reached and the repetition stops.
            dpc.Procedure = () =>
            {
                procedure();

                // 프로시저 -> 프로시저 설정
                GameSystem.DelayedDispatch(dpc.Delay, dpc);
            };

            // 첫번째 프로시저 설정
            GameSystem.DelayedDispatch(dpc.Delay, dpc);
        }
    }
}
