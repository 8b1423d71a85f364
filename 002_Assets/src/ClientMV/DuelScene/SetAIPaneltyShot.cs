/*
 * Adds no messages; it only extends the shot's duration by 1.
 */
using ClientMV.Presentation;

namespace ClientMV.DuelScene
{
	public class SetAIPaneltyShot : PresentationShotBase {
		public SetAIPaneltyShot() : base() {
			duration += 1f;
		}
    }
}
