/*
 * Exception type; its single constructor passes the given message to the base.
 */
using System;

namespace ClientMV.DuelScene
{
    public class SlotEnumCardIdPairMismatchedException : Exception
    {
        public SlotEnumCardIdPairMismatchedException(string msg) : base(msg)
        {
        }
    }

}
