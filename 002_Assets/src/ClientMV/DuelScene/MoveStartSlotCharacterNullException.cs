/*
 * Exception type with only a parameterless constructor, so no custom message.
 */
using System;

namespace ClientMV.DuelScene
{
    public class MoveStartSlotCharacterNullException : Exception
    {
        public MoveStartSlotCharacterNullException() : base()
        {
        }
    }

}
