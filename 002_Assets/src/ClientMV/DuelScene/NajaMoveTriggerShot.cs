/*
 * Plays a move effect on the source. The prefab's timeline drives the character's Image with its
 * material cleared, and the original material is restored when the timeline completes. The
 * character's texture is copied onto the effect. A one-time handler resumes the timeline once the
 * matching OnMoveCompleteMessage arrives.
 */
using ClientMV.Data;
using ClientMV.Presentation;
using EvtaRel.Duel;
using EvtaRel.Duel.Execution;
using UnityEngine;
using UnityEngine.UI;

namespace ClientMV.DuelScene
{
    /// <summary>
    /// ナージャ用 移動トリガーショット
    /// </summary>
    public class NajaMoveTriggerShot : TriggerShotBase
    {
        public NajaMoveTriggerShot(TriggerPresentationData trigger, Slot from)
            : base(trigger)
        {
            TriggerMessage.PlayBlink(messages, duration, trigger, from, null, TargetBlinkType.Hit);
            TriggerMessage.PlayPrefab(messages, Timing["EffectStartTime"], from, Prefab["Start"], (obj) =>
            {
                var character = from.Character;
                var charaImage = character.Figure.Image;

                // The material is saved and cleared so the timeline animates the plain Image. If
                // the completion callback never fires, the image stays without its material.
                var mat = charaImage.material;
                charaImage.material = null;

                var helper = obj.GetComponent<PlayableDirectorHelper>();
                helper.SetGenericBinding(BindingName.Image, charaImage.gameObject);//キャラのImageコンポーネントをセット
                helper.AddOnComplete(() =>
                {
                    charaImage.material = mat;
                });

                //キャラ用テクスチャ設定
                MainTextureTargetContainer.Apply(obj, character, "billboard");

                // Unlike a captured id, the card id is read from the character each time a message
                // is tested.
                DynamicHandler.SetOneTimeHandler((OnMoveCompleteMessage msg) => { return msg.CardID == character.Card.CardId; }, (msg) =>
                {
                    helper.Resume();
                });
            });

            //可変尺
            duration += trigger.Duration;
        }
    }
}
