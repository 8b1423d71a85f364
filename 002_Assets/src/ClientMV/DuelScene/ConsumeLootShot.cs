/*
 * Plays a loot item being consumed from a slot. The consume and fire-to-leader messages start
 * together. After the on-screen projectile duration from presentation data, the leader's loot
 * effect plays.
 */
using ClientMV.Presentation;
using EvtaRel;
using Melvezo;

namespace ClientMV.DuelScene {
public class ConsumeLootShot : PresentationShotBase
{
    public ConsumeLootShot(PlayerNo playerNo, SlotEnum slotEnum, string lootId, int itemCount)
    {
        this.messages.Add(this.duration, new ConsumeLootMessage()
        {
            SlotEnum = slotEnum,
            LootId   = lootId,
            ItemCount= itemCount,
        });

        this.messages.Add(this.duration, new FireLootToLeaderMessage()
        {
            PlayerNo = playerNo,
            SlotEnum = slotEnum,
            LootId   = lootId,
            ItemCount= itemCount,
        });

        this.duration += Data.DB.PresentationDataRepository.Data.ProjectileData.GetData(Data.ProjectileType.OnScreen, false).Duration;

        this.messages.Add(this.duration, new PlayLeaderLootEffectMessage()
        {
            Player = playerNo,
            LootId = lootId,
        });

        // Holds the shot open 0.8 s after the leader effect starts, before later shots begin.
        this.duration += 0.8f;
    }
}
}
