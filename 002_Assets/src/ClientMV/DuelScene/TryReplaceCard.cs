/*
 * Message type carrying a single card ID, with no behavior of its own.
 */
using Melvezo;

namespace ClientMV.DuelScene
{
    public class TryReplaceCard : MessageBase
    {
        public int CardId;
    }
}
