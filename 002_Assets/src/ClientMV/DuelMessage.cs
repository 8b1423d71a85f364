/*
 * Turns a raw duel message string into a typed message. The string is a JSON array whose first
 * element is a header. "new_execution" carries the second element as Sn, two other headers map to
 * field-less marker subclasses, and any other header yields a plain DuelMessage.
 */
using Melvezo;
using Newtonsoft.Json.Linq;

namespace ClientMV
{
    class DuelMessage: MessageBase
    {
        public DuelMessage()
        { }

        public static DuelMessage Parse(string msg)
        {
            var json = JArray.Parse(msg);
            var header = json[0].Value<string>();

            switch (header)
            {
                case "new_execution":
                    return new DuelNewExecutionMessage(json[1].Value<int>());
                case "opponent_ready":
                    return new PVPMatchOpponentReadyMessage();
                case "opponent_conceded":
                    return new PVPOpponentConcededMessage();
            }

            // Unrecognized headers still return a base instance rather than null, so callers can
            // type-check without a null test.
            return new DuelMessage();
        }
    }
    
    class DuelNewExecutionMessage : DuelMessage
    {
        public int Sn { get; internal set; }

        public DuelNewExecutionMessage(int sn)
        {
            this.Sn = sn;
        }
    }
    
    class PVPMatchOpponentReadyMessage : DuelMessage
    {
        public PVPMatchOpponentReadyMessage() { }
    }
    
    class PVPOpponentConcededMessage : DuelMessage
    {
        public PVPOpponentConcededMessage() { }
    }
}
