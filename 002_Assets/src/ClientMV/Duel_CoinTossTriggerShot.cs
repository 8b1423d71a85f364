/*
 * Shows the coin toss for the player who goes first, then advances the shot by the fixed
 * CoinTossDuration so that later shots wait for it to finish.
 */
using ClientMV.Presentation;
using EvtaRel;
using ClientMV.Data;

namespace ClientMV
{
    namespace DuelScene
    {
        /// <summary>
        /// コイントスを表示する
        /// </summary>
        public class CoinTossShot : PresentationShotBase
        {
            public CoinTossShot(PlayerNo firstPlayerNo)
            {
                messages.Add(duration, new ShowCoinTossMessage()
                {
                    FirstPlayerNo = firstPlayerNo
                });

                duration += PresentationTimingConstants.CoinTossDuration;
            }
        }
    }
}
