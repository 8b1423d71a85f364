/*
 * Message carrying one mutable IsActive flag for a duel menu button.
 */
using Melvezo;


namespace ClientMV.DebugMenu
{
    public class DuelMenuButtonActiveMessage : MessageBase
    {
        public bool IsActive;
    }
}
