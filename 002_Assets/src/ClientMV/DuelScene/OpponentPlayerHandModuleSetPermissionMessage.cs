/*
 * Mirrors the local-player message for the opponent's hand module, with one or more permission
 * types paired with one on/off flag.
 */
using ClientMV.Presentation;

namespace ClientMV.DuelScene
{
	public class OpponentPlayerHandModuleSetPermissionMessage : PresentationMessageBase
	{
		public OpponentPlayerHandModuleSetPermissionMessage(HandModulePermissionType permissionType, bool permission)
		{
			PopupTypes = new[] {permissionType};
			Permission = permission;
		}

		public OpponentPlayerHandModuleSetPermissionMessage(HandModulePermissionType[] permissionTypes, bool permission)
		{
			// The array is stored by reference, not copied, so a caller editing it afterwards
			// changes this message's PopupTypes.
			PopupTypes = permissionTypes;
			Permission = permission;
		}

		public HandModulePermissionType[] PopupTypes { get; private set; }
		public bool Permission { get; private set; }
	}
}
