/*
 * Shows a block effect on one slot that stays until a character condition ends. After a blink, an
 * Edge prefab and a Glow prefab are each bound to the character's texture at their own start
 * times. The glow's spawn callback uses DynamicHandler.SetCharacterCondition to register a
 * callback that resumes the glow's PlayableDirectorHelper.
 */
using ClientMV.Presentation;
using ClientMV.Data;
using EvtaRel.Duel;
using System.Linq;
using EvtaRel.Data;

namespace ClientMV.DuelScene
{
    public class SentryBlockActionCard : TriggerShotBase
    {
        public SentryBlockActionCard(TriggerPresentationData trigger, Slot from, int cardId, int conditionId) :base(trigger)
        {
            //ターゲット設定
            TriggerMessage.PlayBlink(messages, duration, trigger, from, null, TargetBlinkType.Hit);

            //フチ演出
            TriggerMessage.PlayPrefab(messages,
                                        Timing["EdgeStartTime"],
                                        from,
                                        Prefab["Edge"],
                                        (obj) =>
                                        {
                                            // The edge prefab only gets its texture binding; it
                                            // has no resume logic, unlike the glow.
                                            MainTextureTargetContainer.Apply(obj, 
                                                                                from.Character, 
                                                                                "billboard");
                                        });

            //継続演出
            TriggerMessage.PlayPrefab(messages,
                                        Timing["GlowStartTime"],
                                        from,
                                        Prefab["Glow"],
                                        (obj) =>
                                        {
                                            //位置調整
                                            MainTextureTargetContainer.Apply(obj, 
                                                                             from.Character, 
                                                                             "billboard");

                                            //条件再生終了後
                                            DynamicHandler.SetCharacterCondition(conditionId, cardId, () =>
                                            {
                                                // The helper is looked up inside the condition
                                                // callback, so it is fetched from the glow object
                                                // when the resume happens rather than when the glow
                                                // is spawned.
                                                var helper = obj.GetComponent<PlayableDirectorHelper>();

                                                //Resume
                                                helper.Resume();
                                            });
                                        });

            // The IDs above go to SetCharacterCondition condition first, then card, the reverse of
            // the constructor's order. The length is trigger.Duration.
            duration += trigger.Duration;
        }
    }
}
