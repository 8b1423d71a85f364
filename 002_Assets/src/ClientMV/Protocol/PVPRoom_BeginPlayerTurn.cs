/*
 * Declares the PVPRoom_BeginPlayerTurn pair: Arg carries an int turn with no range check, and Ret
 * is empty.
 */
using EvtaRel;
using DrasaBex;

namespace ClientMV.Protocol
{
    public class PVPRoom_BeginPlayerTurn
    {
        public class Arg : IJsonMessage
        {
            public int turn;
            public Arg(int turn)
            {
                this.turn = turn;
            }
        }

        public class Ret : IJsonMessage
        {
            public Ret()
            {
            }
        }
    }
}
