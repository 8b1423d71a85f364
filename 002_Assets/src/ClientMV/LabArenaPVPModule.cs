/*
 * Reports a finished Lab Arena duel to the server using the record from Duel.CreateFinishRecord,
 * and calls success on reply or failed plus an error log on failure.
 */
using Melvezo;
using SELRINOR.Network;
using ClientMV.Protocol;

namespace ClientMV
{
	class LabArenaPVPModule : PvpModule
    {
        public override void Finish(PVPResult clientResult, System.Action success, System.Action failed)
        {
            var rpc = GameSystem.FindModule<RPCModule>();
            rpc.LabArena.FinishDuelAsync(Duel.CreateFinishRecord(),
            (LabArena_FinishDuel.Ret result) =>
            {
                success();
            },
            (LogicError result) =>
            {
                failed();
                Trace.Error("FinishDuelAsync is Failed:" + result.msg);
            }
            );
        }

    }
}
