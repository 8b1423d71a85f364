/*
 * Shows a library card in the center, flagged as removed. It then extends duration by the
 * center-position time plus a fixed 1.
 */
using EvtaRel;
using ClientMV.Presentation;
using EvtaRel.Data;
using static ClientMV.Data.DB;

namespace ClientMV.DuelScene
{
    /// <summary>
    /// ライブラリーからカードを抜く
    /// </summary>
	class RemoveLibraryCardShot : PresentationShotBase {
		public RemoveLibraryCardShot(
			PlayerNo playerNo,
			CardDesc cardDesc)
		{
            messages.Add(duration, new ShowCenterCardFromLibraryMessage {
                Player = playerNo,
                CardToShow = cardDesc,
                IsRemove = true
            });
            duration += PresentationDataRepository.Data.PlayerHand.CenterPositionDuration;     //大きく見せる
            duration += 1;
		}
	}
}
