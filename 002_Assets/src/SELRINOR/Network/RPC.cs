/*
 * Wraps the base RPC client and keeps its connection so network IO can be pumped through
 * PerformIO.
 */
using ClientMV.Connect;
using ClientMV.Protocol;

namespace SELRINOR.Network
{
    internal class RPC : SilvervineRPC
    {
        protected readonly SilvervineConnection Connection;
        public RPC(SilvervineConnection connection)
            : base(connection)
        {
            Connection = connection;
        }
        public void PerformIO()
        {
            Connection.PerformIO();
        }
    }
}
