/*
 * Handles custom tutorial steps. StartSlotMachine shows a localized ribbon and then adds 1 to
 * duration; any other presentation type matches no case and adds nothing.
 */
using EvtaRel.Duel;
using ClientMV.Data;
using EvtaRel.Data;
using ClientMV.Presentation;
using static ClientMV.Data.DB;

namespace ClientMV.DuelScene
{
	/// <summary>
	/// 特定チュートリアルでだけ出るステップのカスタム用Shot。
  /// </summary>
	public class SetCustomPresentationShot : PresentationShotBase {
		public SetCustomPresentationShot(PresentationType presentationType, Duel duel) {
			switch (presentationType) {
				case PresentationType.StartSlotMachine:
					var msg = LocalizationDataRepository.TranslateText("Text/Ribbon/StartSlotMachine");
					messages.Add(duration, new ShowRibbonMessage(msg, UI.RibbonMessage.Type.BattleLog_2));
					duration += 1;
					break;
			}
		}
	}
}
