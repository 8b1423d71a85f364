/*
 * Message type with no payload; only its type carries meaning.
 */
using Melvezo;

namespace ClientMV
{
    public class InitContentsStateDone : MessageBase
    {
    }
}
