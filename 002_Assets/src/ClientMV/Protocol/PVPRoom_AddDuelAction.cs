/*
 * Declares the PVPRoom_AddDuelAction pair: Arg carries two strings, actionName and action, and Ret
 * returns an optional int sn and an optional long opponentId.
 */
using EvtaRel;
using DrasaBex;

namespace ClientMV.Protocol
{
    public class PVPRoom_AddDuelAction
    {
        public class Arg : IJsonMessage
        {
            public string actionName;
            public string action;
            public Arg(string actionName, string action)
            {
                this.actionName = actionName;
                this.action = action;
                Assert.IsNotNull(actionName, "must not be null: actionName string");
                // Both strings are checked for null after they are assigned. Empty strings pass.
                Assert.IsNotNull(action, "must not be null: action string");
            }
        }

        public class Ret : IJsonMessage
        {
            public int? sn;
            public long? opponentId;
            /// <summary>
            /// Either value may be null; no check is made.
            /// </summary>
            public Ret(int? sn, long? opponentId)
            {
                this.sn = sn;
                this.opponentId = opponentId;
            }
        }
    }
}
