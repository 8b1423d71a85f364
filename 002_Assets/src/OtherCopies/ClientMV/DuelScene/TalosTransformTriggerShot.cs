/*
 * Presents a character transforming into another card, then applies the change. Source and targets
 * blink, start and scan effects play on all of them, and a transform effect shows the old and new
 * card images. After the trigger's duration, a TransformCharacterTriggerShot is merged in to swap
 * the card data and show its stats.
 */
using IxmeZa;
using System.Collections.Generic;
using UnityEngine;
using ClientMV.Data;
using Melvezo;
using ClientMV.Presentation;
using ClientMV.AssetBundle;
using EvtaRel;
using EvtaRel.Duel.Execution;
using EvtaRel.Duel;

namespace ClientMV.DuelScene
{
    public class TalosTransformTriggerShot : TriggerShotBase
    {
        public TalosTransformTriggerShot(TriggerPresentationData trigger, Slot from, List<Slot> targets, TransformCharacter transform, Duel duel) : base(trigger)
        {
            TriggerMessage.PlayBlink(messages, duration, trigger, from, targets, TargetBlinkType.Effect);
            TriggerMessage.PlayPrefab(messages, Timing["EffectStartTime"], from, Prefab["Start"]);
            TriggerMessage.PlayPrefab(messages, Timing["EffectStartTime"], targets, Prefab["Start"]);
            TriggerMessage.PlayPrefab(messages, Timing["ScanStartTime"], from, Prefab["Scan"],
                (target) => MainTextureTargetContainer.Apply(target, from.Character, "billboard"));
            TriggerMessage.PlayPrefab(messages, Timing["ScanStartTime"], targets, Prefab["Scan"],
                (slot, target) => MainTextureTargetContainer.Apply(target, slot.Character, "billboard"));

            // originName is the card being transformed, from TargetCharacterId. targetName is the
            // card it becomes, from TransformCardId.
            string originName = duel.FindCardDesc(transform.TargetCharacterId).Name;
            string targetName = duel.FindCardDesc(transform.TransformCardId).Name;

            TriggerMessage.PlayPrefab(messages, Timing["TransformStartTime"], from, Prefab["Transform"],
                (target) =>
                {
                    // The callback fills the spawned object's two image sets: the original by card
                    // name, and the new one from the loaded sprite.
                    var figure = from.Character.Figure;
                    var originSet = target.FindChildByName("OriginImageSet")
                        .GetComponent<MainTextureTargetContainer>();
                    var transformedSet = target.FindChildByName("TargetImageSet")
                        .GetComponent<MainTextureTargetContainer>();
                    var targetImage = AssetBundleManager.LoadCardAsset<Sprite>(targetName, "billboard");

                    originSet.Apply(originName, "billboard");
                    transformedSet.Apply(targetImage);

                    var PD = target.GetComponent<PlayableDirectorHelper>();

                    // When ImageOn fires, the source figure's glow and image switch to the new
                    // sprite and its synergy is turned off.
                    PD.ActionPool["ImageOn"] = (clipDuration) =>
                    {
                        figure.Glow.sprite = targetImage;
                        figure.Image.sprite = targetImage;

                        from.Character.TurnOffSynergy();
                    };
                    
                    PD.ActionPool["ImageOff"] = clipDuration =>
                    {
                    };
                });
                
            duration += trigger.Duration;

            CardDesc cardDesc = duel.FindCardDesc(transform.TransformCardId);
            var transformMessage = new TransformCharacterTriggerShot(from, cardDesc,
                transform.Attack, transform.ModifeidAttack, transform.Hp, transform.ModifeidHp);
            // duration takes Merge's result, so the transform shot sits after trigger.Duration and
            // this shot's length includes it.
            duration = Merge(transformMessage, duration);
        }
    }
}
