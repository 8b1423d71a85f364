/*
 * Message data for a shield trigger that carries a condition id, a card id and string parameters.
 */
using System.Collections.Generic;
using ClientMV.Presentation;
using UnityEngine;

namespace ClientMV.DuelScene
{
	public class MysterioCreateShieldTriggerMessage : TriggerPresentationMessageBase
	{
		public int ConditionId;
		public int CardId;
		public Dictionary<string, string> Parameters;
	}
}
