/*
 * The base SetLeaderHpShot constructor runs first and adds the HP message with the penalty as its
 * damage. This shot then adds a localized penalty ribbon and a leader hit, all three at the same
 * duration.
 */
using ClientMV.Presentation;
using EvtaRel;
using static ClientMV.Data.DB;

namespace ClientMV.DuelScene
{
	/// <summary>
	/// ステージ毎によって変化するチャレンジの減少値。
	/// 通常の演出の処理を行ったあとに追加でペナルティ演出を挿入する。
	/// </summary>
	public class SetLeaderHpByChallengePenaltyShot: SetLeaderHpShot {
		public SetLeaderHpByChallengePenaltyShot(PlayerNo playerNo, int hp, int penalty) : base(playerNo, hp, penalty) {
            var text = LocalizationDataRepository.TranslateText("Text/DuelScene/ChallengePenalty");
            messages.Add(duration, new ShowRibbonMessage(text, UI.RibbonMessage.Type.BattleLog_2));
            messages.Add(duration, new HitLeaderMessage {
                Player = playerNo,
            });
        }
    }
}
