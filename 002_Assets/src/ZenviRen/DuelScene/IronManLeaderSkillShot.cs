/*
 * Declares an empty message type that reuses the trigger presentation base.
 */
using ZenviRen.Data;
using ZenviRen.Presentation;

namespace ZenviRen.DuelScene {
	public class IronManLeaderSkillMessage : TriggerPresentationMessageBase { }
}
