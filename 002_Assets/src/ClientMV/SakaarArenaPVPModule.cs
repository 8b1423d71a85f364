/*
 * Sends the duel's own finish record to the Sakaar arena server, ignoring the client result, and
 * runs success or failed on the reply.
 */
using System;

namespace ClientMV
{
    class SakaarArenaPVPModule : PvpModule
    {
        public override void Finish(Protocol.PVPResult clientResult, Action success, Action failed)
        {
            var result = Duel.CreateFinishRecord();

            Melvezo.GameSystem.FindModule<SELRINOR.Network.RPCModule>().SakaarArena.FinishDuelAsync(result, (ret) => {
                success();
            }, (err) => {
                failed();
                Melvezo.Trace.Error("FinishDuelAsync is Failed:" + err.msg);
            });
        }
    }
}
