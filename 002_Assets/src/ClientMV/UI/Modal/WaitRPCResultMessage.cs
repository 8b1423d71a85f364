/*
 * Defines a message type derived from SuccessMessageBase that adds no members of its own.
 */
using Melvezo;

namespace ClientMV.UI.Modal
{
    public class WaitRPCResultMessage : SuccessMessageBase
    {
        public WaitRPCResultMessage()
        {

        }
    }
}
