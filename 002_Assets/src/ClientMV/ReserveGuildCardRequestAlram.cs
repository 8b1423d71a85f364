/*
 * Message type carrying a single timestamp, CardRequestableTime.
 */
using EvtaRel;
using Melvezo;

namespace ClientMV
{
    public class ReserveGuidCardRequestAlram : MessageBase
    {
        public DrasaBex.Timestamp CardRequestableTime;
    }
}
