/*
 * Static shorthand that forwards one-shot and repeating delayed calls to DPCModule's scheduling
 * methods.
 */
using System;

namespace Melvezo
{
    public class DPC
    {
        public static void Reserve(float delay, Action procedure)
        {
            DPCModule.Reserve(delay, procedure);
        }

        public static void PeriodicReserve(float period, Action procedure)
        {
            DPCModule.PeriodicReserve(period, procedure);
        }
    }
}
