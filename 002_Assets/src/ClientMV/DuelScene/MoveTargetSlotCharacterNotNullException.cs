/*
 * Exception type whose only constructor hands a message string to Exception.
 */
using System;

namespace ClientMV.DuelScene
{
    public class MoveTargetSlotCharacterNotNullException : Exception
    {
        public MoveTargetSlotCharacterNotNullException(string msg) : base(msg)
        {
        }
    }

}
