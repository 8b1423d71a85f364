/*
 * Posts one message that drops a cube in a slot with the given state and shard count, adding no
 * time; sardCount is passed on as ShardCount.
 */
using ClientMV.Presentation;
using EvtaRel;
using static EvtaRel.Duel.Execution.DropCosmicCube;
using Melvezo;

namespace ClientMV.DuelScene {
public class DropCosmicCubeShot : PresentationShotBase
{
    public DropCosmicCubeShot(SlotEnum slotEnum, CubeState state, int sardCount, bool createImmediately = false)
    {
        this.messages.Add(this.duration, new DropCosmicCubeMessage()
        {
            SlotEnum = slotEnum,
            State    = state,
            ShardCount = sardCount,
            CreateImmediately = createImmediately
        });
    }
}
}
