/*
 * Shared base for move-type shots. It supplies a helper that logs the moved card's name and the
 * resource gained.
 */
using ClientMV.Presentation;
using EvtaRel;
using EvtaRel.Duel;
using Melvezo;

namespace ClientMV.DuelScene
{
    /// <summary>
    /// 移動系スキルの共通クラス(ジャンプすることはないです
    /// </summary>
    public abstract class MoveCharacterShotBase : PresentationShotBase
    {
        protected MoveCharacterShotBase()
            : base()
        {

        }

        /// <summary>
        /// メッセージを生成する
        /// </summary>
        public void CreateBattleLogMessage(Duel duel, int cardID, int getResourceCount)
        {
            CardDesc card = duel.FindCardDesc(cardID);

            string battleLog = BattleLogFactory.Move(card.Name, getResourceCount);
            // Added at the current duration without advancing it, so the log shares its start time
            // with whatever is added next.
            messages.Add(duration, new ShowBattleLog(battleLog));
        }
    }
}
