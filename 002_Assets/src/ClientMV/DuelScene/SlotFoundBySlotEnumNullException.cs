/*
 * Exception type built only with a message string passed to Exception.
 */
using System;

namespace ClientMV.DuelScene
{
    public class SlotFoundBySlotEnumNullException : Exception
    {
        public SlotFoundBySlotEnumNullException(string msg) : base(msg)
        {
        }
    }

}
