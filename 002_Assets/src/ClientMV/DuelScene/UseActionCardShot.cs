/*
 * Builds the visual sequence for using an action card, branching on whether the local player used
 * it. For the local player, the card is shown centered when an observer module is present. Then a
 * destroy or a reusable effect plays, and the card is discarded from the hand view; the effects
 * are skipped when the duel flag disables them. For the opponent, the card is discarded and, if
 * requested, shown centered, with a crack phase only for non-reusable cards.
 */
using EvtaRel;
using EvtaRel.Duel;
using ClientMV.Data;
using ClientMV.Presentation;
using System.Linq;

namespace ClientMV.DuelScene
{
    using static ClientMV.Data.DB;
    /// <summary>
    /// 액티브 카드 사용시 비주얼처리
    /// </summary>
    public class UseActionCardShot : PresentationShotBase
    {
        /// <summary>
        /// isShowCenter is read only in the opponent branch, while isReusable picks the local
        /// effect and decides whether crack time is counted.
        /// </summary>
        public UseActionCardShot(Duel duel, PlayerNo playerNo, CardDesc card, bool isReusable, bool isShowCenter)
        {
            //액티브 스킬 등을 사용하여 Duel Board에서 연출을 하나요?
            //성공적으로 발동된 카드에 한해서만 보여주세요.
            //예)쿠키가 제한된 카드 발동불가 상황이면, 연출은 불가하게해주세요.

            if (duel.MyPlayerNo == playerNo)
            {
                //내카드 발동, 소멸 이펙트
                if (!duel.HasFlag(DuelFlag.DisableCardDestroyEffect))
                {
                    //옵저버모드에선 카드 정중앙에 나타나기.
                    if (Melvezo.GameSystem.FindModule<ObserverDuelModule>() != null)
                    {
                        // The durations added after this message push the destroy effect and the
                        // discard until the centered display has faded out.
                        messages.Add(duration,
                            new ShowCenterCardFromHandMessage
                            {
                                Player = playerNo,
                                CardToShow = card
                            }
                        );
                        duration += PresentationDataRepository.Data.PlayerHand.CenterPositionDuration;
                        duration += PresentationDataRepository.Data.Common.ShowCenterCardWaitDuration;
                        duration += PresentationDataRepository.Data.Common.ShowCenterCardFadeOutDuration;
                    }

                    // Non-reusable cards wait for the crack animation before the discard; reusable
                    // ones add no time, so their effect and the discard start together.
                    if (!isReusable)
                    {
						messages.Add(duration,
                            new PlayDisappearCard
                            {
                                CardId = card.CardId
                            }
                        );

                        // 카드가 깨질때까지 기다렸다가 다음 연출
                        duration += PresentationDataRepository.Data.Common.MyCardCardCrackDuration;
                    }
                    else
                    {
						messages.Add(duration,
                            new PlayReusableCard
                            {
                                CardId = card.CardId
                            }
                        );
                    }
                }

                //내 핸드에서 해당 카드를 삭제합니다.

                messages.Add(duration,
                    new DiscardMyCardMessage
                    {
                        CardIdToDiscard = card.CardId
                    }
                );

                //Cheat
                //Hand의 카드정보를 미리갱신해놓자
                EvtaRel.Duel.Hand hand = duel.GetPlayer(playerNo).GetHand();
                var cardIdlist = hand.CardIdList.ToList();
                cardIdlist.Remove(card.CardId);
            }
            else
            {
                //상대카드
                messages.Add(duration,
                        new DiscardOpponentCardMessage
                        {
                            CardsToDiscard = new System.Collections.Generic.List<EvtaRel.CardDesc> { card }
                        }
                    );

                // The opponent's discard is already queued at this offset, so it starts together
                // with the centered display when isShowCenter is set.
                if (isShowCenter)
                {
                    messages.Add(duration,
                        new ShowCenterCardFromHandMessage
                        {
                            Player = playerNo,
                            CardToShow = card,
                            IsReUsable = isReusable,
                        }
                    );
                    duration += PresentationDataRepository.Data.PlayerHand.CenterPositionDuration;
                    duration += PresentationDataRepository.Data.Common.ShowCenterCardWaitDuration;
                    // Only non-reusable cards count the crack time; for example, center 0.4 + wait
                    // 1.0 + crack 0.5 + fade 0.3 gives 2.2, against 1.7 for a reusable card.
                    if (!isReusable)
                    {
                        duration += PresentationDataRepository.Data.Common.ShowCenterCardCrackDuration;
                    }
                    duration += PresentationDataRepository.Data.Common.ShowCenterCardFadeOutDuration;
                }
            }
        }
    }
}
