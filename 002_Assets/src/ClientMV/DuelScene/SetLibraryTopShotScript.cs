/*
 * Defines a shot whose constructor adds no messages and leaves duration unchanged.
 */
using ClientMV.Presentation;

namespace ClientMV.DuelScene
{
    public class SetLibraryTopShotScript: PresentationShotBase {
        public SetLibraryTopShotScript() {
        }
	}
}
