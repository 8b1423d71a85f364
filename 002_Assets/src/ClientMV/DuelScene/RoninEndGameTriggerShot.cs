/*
 * A combat trigger shot that uses character combat data. Before the attack it blinks the source
 * and, at BlackOverlayStartTime, plays an Overlay prefab bound to the character's texture, which a
 * delayed call resumes after BlackOverlayDuration. The constructor advances the duration by
 * AttackStartTime, while Build reports trigger.Duration instead.
 */
using System.Collections.Generic;
using System.Linq;
using ClientMV.Presentation;
using ClientMV.Data;
using DG.Tweening;
using IxmeZa;
using EvtaRel.Data;

namespace ClientMV.DuelScene
{
    public class RoninEndGameTriggerCombatShot : CombatTriggerShotBase
    {
        /// <summary>
        /// playRedBlink defaults to true and is only passed on to the base constructor.
        /// </summary>
        public RoninEndGameTriggerCombatShot(TriggerPresentationData trigger, Slot from, List<Slot> targets, bool playRedBlink = true) : base(trigger, from, targets, playRedBlink)
        {
            //ターゲット設定
            TriggerMessage.PlayBlink(messages, duration, trigger, from, null, TargetBlinkType.Hit);

            //エフェクト再生
            TriggerMessage.PlayPrefab(messages,
                                      Timing["BlackOverlayStartTime"],
                                      from,
                                      Prefab["Overlay"],
                                      (obj) =>
                                      {   
                                          //BillBord設定
                                          MainTextureTargetContainer.Apply(obj, from.Character, "billboard");

                                          // The delay is started inside the spawn callback, so it
                                          // counts from when the overlay is created rather than
                                          // from the start of the shot.
                                          var helper = obj.GetComponent<PlayableDirectorHelper>();

                                          //一定時間後，Resumeする
                                          DOVirtualEx.DelayedCallFix(Timing["BlackOverlayDuration"], ()=>
                                          {
                                              helper.Resume();
                                          });
                                      });

            duration += Timing["AttackStartTime"];
        }
        /// <summary>
        /// Selects the Character kind of combat presentation data for the base class.
        /// </summary>
        protected override CombatPresentationData GetCombatPresentationData() => GetData(CombatDataType.Character);

        public override float Build() 
        {
            base.Build();
            
            // The return value of base.Build is discarded, and the caller always gets
            // trigger.Duration, whatever the base computed.
            return Trigger.Duration;
        }
    }
}
