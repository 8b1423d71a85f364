/*
 * Wraps the funnel info string in one report message at the current duration.
 */
using ClientMV.Presentation;

namespace ClientMV.DuelScene
{
	public class ReportFunnelShot : PresentationShotBase {
		public ReportFunnelShot(string funnelInfo) {
			messages.Add(duration, new ReportFunnelMessage {
				FunnelInfo = funnelInfo
			});
		}
	}
}
