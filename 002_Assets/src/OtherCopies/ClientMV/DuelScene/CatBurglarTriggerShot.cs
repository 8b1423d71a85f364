/*
 * Presents a theft from a player's resources. Start and slash effects play on that player's
 * resource icon, then a black-cat effect textured with one fixed card image plays on each target
 * slot.
 */
using UnityEngine;
using ClientMV.Data;
using ClientMV.Presentation;
using ClientMV.AssetBundle;
using EvtaRel;
using System.Collections.Generic;

namespace ClientMV.DuelScene
{
    public class CatBurglarTriggerShot : TriggerShotBase
    {
        public CatBurglarTriggerShot(TriggerPresentationData trigger, PlayerNo targetPlayerNo, List<Slot> targets, PlayerNo myPlayerNo) : base(trigger)
        {
            TriggerMessage.PlayPrefabUI(messages, Timing["EffectStartTime"], Prefab["Start"],
                EffectUIPosition.ResourcesIcon, targetPlayerNo);

            // If the target player differs from myPlayerNo (for example Player2 against Player1),
            // the opposite-side slash is used; otherwise the own-side slash is used.
            TriggerPrefab targetPrefab = targetPlayerNo != myPlayerNo ? Prefab["SlashOppSide"] : Prefab["SlashMySide"];

            TriggerMessage.PlayPrefabUI(messages, Timing["SlashStartTime"], targetPrefab,
                EffectUIPosition.ResourcesIcon, targetPlayerNo);

            var sprite = AssetBundleManager.LoadCardAsset<Sprite>("BlackCatFeliciaHardy", "billboard");

            TriggerMessage.PlayPrefab(messages, Timing["BlackCatStartTime"], targets, Prefab["BlackCat"],
                (target, obj) => MainTextureTargetContainer.Apply(obj, sprite));

            duration += trigger.Duration;
        }
    }
}
