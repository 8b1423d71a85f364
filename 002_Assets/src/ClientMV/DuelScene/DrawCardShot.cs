/*
 * Builds card-draw animations for both hands. The my-hand shot defers its work to Build, where it
 * draws nothing once the duel has ended and skips cards already held. It gives each card a library
 * count that counts down to the final value. The opponent shots post one message for all cards,
 * with time in proportion to the count. The Script variants do the same work at once in their
 * constructors, without those checks.
 */
using System;
using System.Collections.Generic;

using EvtaRel;

using ClientMV.Presentation;
using ClientMV.Data;
using Melvezo;


namespace ClientMV.DuelScene {
  using static ClientMV.Data.DB;
  public class AddMyCardShot : PresentationShotBase
  {
    /// <summary>
    /// 덱 장수가 없을 때(처음 손패): 지금 듀얼의 내 덱 장수로 보여준다
    /// </summary>
    public AddMyCardShot (List<CardDesc> cards) : this(cards, GetMyLibraryCount())
    {
    }

    /// <summary>
    /// Read once when the shot is constructed; returns 0 when there is no duel module or no duel.
    /// </summary>
    static int GetMyLibraryCount()
    {
        var duelModule = Melvezo.GameSystem.FindModule<DuelModule>();
        if (duelModule == null || duelModule.Duel == null)
        {
            return 0;
        }
        var duel = duelModule.Duel;
        return duel.GetPlayer(duel.MyPlayerNo).GetLibrary().Count;
    }

    public AddMyCardShot (List<CardDesc> cards, int libraryCnt)
    {
        // Deferred to Build, so the duel-end and in-hand checks see the state at build time rather
        // than at construction.
        buildFunc = () =>
        {
            var duelModule = Melvezo.GameSystem.FindModule<DuelModule>();
            if (duelModule != null && duelModule.Duel != null && duelModule.Duel.IsDuelEnd)
            {
                return duration;
            }

            var handModule = Melvezo.GameSystem.FindModule<MyPlayerHandModule>();

            for (var i = 0; i < cards.Count; ++i)
            {
                var card = cards[i];

                // A card already in the hand is skipped and adds no time.
                if (handModule != null && handModule.GetCard(card.CardId) != null)
                {
                    continue;
                }

                EffectPreload.TryLoadCardEffects(card.Name);

                // Number of cards still to be drawn after this one. For example, three cards with
                // libraryCnt 20 show 22, 21, then 20, so the last draw ends at the given count.
                var ratio = cards.Count - i - 1;
                var modifiedLibraryCount = libraryCnt + ratio;

                messages.Add(duration, new DrawMyCardMessage ()
                        {
                            CardToDraw = card,
                            Level = card.Level,
                            LibraryCount = modifiedLibraryCount,
                        });

                // Cards before the last use the add duration, and the final entry uses the draw
                // duration. If the final entry is skipped, that duration is never added.
                duration += i + 1 != cards.Count ?
                                    PresentationDataRepository.Data.PlayerHand.AddMyHandCardDuration :
                                    PresentationDataRepository.Data.PlayerHand.DrawMyCardDuration;

            }

            return duration;
        };
    }

    public override float Build()
    {
      return buildFunc();
    }

    private Func<float> buildFunc;
  }



  public class AddEnemyCardShot : PresentationShotBase
  {
    public AddEnemyCardShot (List<CardDesc> cards, int libraryCnt, bool isReplaced = false)
    {
      this.messages.Add(this.duration, new DrawOpponentCardMessage()
      {
            Cards = cards,
            LibraryCount = libraryCnt,
            IsReplaced = isReplaced,
      });

      // Example: two cards add the delay plus two per-card durations.
      this.duration += PresentationTimingConstants.AddOpponentHandCardDelay + PresentationTimingConstants.AddOpponentHandCardDuration* cards.Count;
    }
  }
  /// <summary>
  /// Unlike AddMyCardShot, this builds at construction, checks neither duel end nor the hand, and
  /// uses the add duration for every card, including the last.
  /// </summary>
  public class AddMyCardShotScript : PresentationShotBase
  {
    public AddMyCardShotScript (List<CardDesc> cards, int libraryCnt)
    {
      for (var i = 0; i < cards.Count; ++i)
      {
        var card = cards[i];
        
        EffectPreload.TryLoadCardEffects(card.Name);
        
        var ratio = cards.Count - i - 1;
        var modifiedLibraryCount = libraryCnt + ratio;

        messages.Add(duration, new DrawMyCardMessage ()
        {
            CardToDraw = card,
            Level = card.Level,
            LibraryCount = modifiedLibraryCount,
        });

        duration += PresentationDataRepository.Data.PlayerHand.AddMyHandCardDuration;
      }
    }
  }

  /// <summary>
  /// Same timing as AddEnemyCardShot, without the IsReplaced flag.
  /// </summary>
  public class AddEnemyCardShotScript : PresentationShotBase
  {
    public AddEnemyCardShotScript (List<CardDesc> cards, int libraryCnt)
    {
      this.messages.Add(this.duration, new DrawOpponentCardMessage()
      {
          Cards = cards,
          LibraryCount = libraryCnt
      });

      this.duration += PresentationTimingConstants.AddOpponentHandCardDelay + PresentationTimingConstants.AddOpponentHandCardDuration* cards.Count;
    }
  }
}
