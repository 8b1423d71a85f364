/*
 * Two loot drop shots that add no time. DropLootShot plays the leader's loot effect and drops the
 * loot into a slot at the same moment. RecoverLootShot posts only the same drop message, with no
 * leader effect and no player.
 */
using ClientMV.Presentation;
using EvtaRel;
using Melvezo;
using UnityEngine;


namespace ClientMV.DuelScene {
public class DropLootShot : PresentationShotBase
{
    public DropLootShot(PlayerNo playerNo, SlotEnum slotEnum, string lootId, int itemCount)
    {
        this.messages.Add(this.duration, new PlayLeaderLootEffectMessage()
        {
            Player = playerNo,
            LootId = lootId,
        });

        this.messages.Add(this.duration, new DropLootMessage()
        {
            SlotEnum = slotEnum,
            LootId   = lootId,
            ItemCount= itemCount,
        });
    }
}

public class RecoverLootShot : PresentationShotBase
{
    public RecoverLootShot(SlotEnum slotEnum, string lootId, int itemCount)
    {
        this.messages.Add(this.duration, new DropLootMessage()
        {
            SlotEnum = slotEnum,
            LootId = lootId,
            ItemCount = itemCount,
        });
    }
}
}
