/*
 * Plays a hand effect on the target player's resources icon, cuts it with a slash that depends on
 * the side, and spawns a textured black cat on each target slot. Every start time is read straight
 * from Timing and is not offset by duration.
 */
using System.Collections.Generic;
using ClientMV.AssetBundle;
using ClientMV.Data;
using ClientMV.Presentation;
using UnityEngine;
using EvtaRel;
using EvtaRel.Duel;

namespace ClientMV.DuelScene
{
    public class CatBurglarTriggerShot : TriggerShotBase
    {
        public CatBurglarTriggerShot(TriggerPresentationData trigger, PlayerNo targetPlayerNo, List<Slot> targets, PlayerNo myPlayerNo) : base(trigger)
        {
            //손 관련
            {
                //손 붙이기
                TriggerMessage.PlayPrefabUI(messages, Timing["EffectStartTime"], Prefab["Start"], EffectUIPosition.ResourcesIcon, targetPlayerNo);

                //손 자르기
                var slashPrefab = targetPlayerNo == myPlayerNo ? Prefab["SlashMySide"] : Prefab["SlashOppSide"];
                // The slash variant follows which side is hit: the local player's own icon gets
                // SlashMySide and the opponent's gets SlashOppSide.
                TriggerMessage.PlayPrefabUI(messages, Timing["SlashStartTime"], slashPrefab, EffectUIPosition.ResourcesIcon, targetPlayerNo);
            }

            //BlackCat
            {
                // The sprite is loaded once, when the shot is built, and every cat prefab spawned
                // per target slot reuses it.
                var sprite = AssetBundleManager.LoadCardAsset<Sprite>("BlackCatFeliciaHardy", "billboard");
                TriggerMessage.PlayPrefab(messages, Timing["BlackCatStartTime"], targets, Prefab["BlackCat"], (slot, obj) =>
                {
                    MainTextureTargetContainer.Apply(obj, sprite);
                });
            }

            duration += trigger.Duration;
        }
    }
}
