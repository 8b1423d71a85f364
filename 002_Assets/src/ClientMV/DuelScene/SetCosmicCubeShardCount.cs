/*
 * Adds one message that sets the shard count on a slot. The count goes into the message's
 * shardCount field unchanged.
 */
using EvtaRel;
using ClientMV.Presentation;

namespace ClientMV.DuelScene
{
    public class SetCosmicCubeConditionCountShot : PresentationShotBase
    {
        /// <summary>
        /// スロットの欠片の数を変更する
        /// </summary>
        public SetCosmicCubeConditionCountShot(SlotEnum slotEnum, int shardCount)
        {
            messages.Add(duration, new SetCosmicCubeShardCountMessage
            {
                SlotEnum = slotEnum,
                shardCount = shardCount,
            });
        }
    }
}
