/*
 * Plays a transform effect in stages. First come blinks, Start prefabs and billboard-textured Scan
 * prefabs on the source and targets. Then a Transform timeline shows the old and new card art and
 * swaps the source figure's sprites when its ImageOn action fires. After the trigger's duration, a
 * TransformCharacterTriggerShot carrying the new card and its attack and HP values is merged, so
 * the stat change follows the visuals.
 */
using System.Collections.Generic;
using ClientMV.AssetBundle;
using ClientMV.Data;
using ClientMV.Presentation;
using EvtaRel;
using EvtaRel.Duel;
using EvtaRel.Duel.Execution;
using Melvezo;
using IxmeZa;
using UnityEngine;

namespace ClientMV.DuelScene
{
    public class TalosTransformTriggerShot : TriggerShotBase
    {
        public TalosTransformTriggerShot(TriggerPresentationData trigger, Slot from, List<Slot> targets, TransformCharacter transform, Duel duel) : base(trigger)
        {
            //TriggerBlink
            {
                TriggerMessage.PlayBlink(messages, duration, trigger, from, targets, TargetBlinkType.Effect);
                TriggerMessage.PlayPrefab(messages, Timing["EffectStartTime"], from, Prefab["Start"]);
                TriggerMessage.PlayPrefab(messages, Timing["EffectStartTime"], targets, Prefab["Start"]);
                TriggerMessage.PlayPrefab(messages, Timing["ScanStartTime"], from, Prefab["Scan"], obj => { MainTextureTargetContainer.Apply(obj, from.Character, "billboard"); });
                TriggerMessage.PlayPrefab(messages, Timing["ScanStartTime"], targets, Prefab["Scan"], (slot, obj) => { MainTextureTargetContainer.Apply(obj, slot.Character, "billboard"); });


                //Prefab에 있는 텍스쳐, 이미지 변경필요하므로 guid 건드리지 말고 여기서 작업
                var originName = duel.FindCardDesc(transform.TargetCharacterId).Name;
                // Both names are looked up when the shot is built, and the spawn callback only
                // reads them.
                var targetName = duel.FindCardDesc(transform.TransformCardId).Name;
                TriggerMessage.PlayPrefab(messages, Timing["TransformStartTime"], from, Prefab["Transform"], obj =>
                {
                    // The figure is read when the prefab spawns and captured for ImageOn. That
                    // action sets the glow and main sprites to the new card's art and turns off
                    // the source character's synergy.
                    var figure = from.Character.Figure;

                    var originSet = obj.FindChildByName($"OriginImageSet").GetComponent<MainTextureTargetContainer>();
                    var targetSet = obj.FindChildByName($"TargetImageSet").GetComponent<MainTextureTargetContainer>();
                    var targetImage = AssetBundleManager.LoadCardAsset<Sprite>(targetName, "billboard");

                    originSet.Apply(originName, "billboard");
                    targetSet.Apply(targetImage);

                    var directorHelper = obj.GetComponent<PlayableDirectorHelper>();
                    directorHelper.ActionPool["ImageOn"] = (clipDuration) =>
                    {
                        figure.Glow.sprite = targetImage;
                        figure.Image.sprite = targetImage;
                        from.Character.TurnOffSynergy();
                    };
                    // ImageOff is registered with an empty action, so nothing is undone when it
                    // fires.
                    directorHelper.ActionPool["ImageOff"] = (clipDuration) => { };
                });
            }

            //변신
            duration += trigger.Duration;

            CardDesc card = duel.FindCardDesc(transform.TransformCardId);
            var exec = new TransformCharacterTriggerShot(from, card, transform.Attack, transform.ModifeidAttack, transform.Hp, transform.ModifeidHp);
            // Merged at the end of the visual, after duration has taken the trigger's length; the
            // returned time becomes the shot's end.
            duration = Merge(exec, duration);
        }
    }
}
