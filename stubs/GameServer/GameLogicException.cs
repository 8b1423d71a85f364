// Stands in for the game server: a request refused by the game's rules; answered as a LogicError with its message.
using System;

namespace GameServer
{
    public class GameLogicException : Exception
    {
        public GameLogicException(string msg) : base(msg)
        {
        }
    }
}
