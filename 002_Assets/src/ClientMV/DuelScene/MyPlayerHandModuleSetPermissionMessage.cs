/*
 * Carries a request to switch hand-module permissions on or off for the local player, with one
 * shared flag applied to every listed permission type.
 */
using ClientMV.Presentation;

namespace ClientMV.DuelScene
{
	public class MyPlayerHandModuleSetPermissionMessage : PresentationMessageBase
	{
		public MyPlayerHandModuleSetPermissionMessage(HandModulePermissionType permissionType, bool permission)
		{
			// Wraps the single type in a one-element array so both constructors fill PopupTypes
			// the same way.
			PopupTypes = new[] {permissionType};
			Permission = permission;
		}
		
		public MyPlayerHandModuleSetPermissionMessage(HandModulePermissionType[] permissionTypes, bool permission)
		{
			PopupTypes = permissionTypes;
			Permission = permission;
		}
		
		public HandModulePermissionType[] PopupTypes { get; private set; }
		public bool Permission { get; private set; }
	}
}
