using UnityEngine;
using Melvezo;
using EvtaRel;

namespace ClientMV.DuelScene
{
	/// <summary>
	/// Plain data carrier; nothing here checks TargetIndex, CardID or nulls.
	/// </summary>
	public class MoveToUsedZoneMessage : MessageBase
	{
		public PlayerNo PlayerNo;
		public GameObject CardObject;
		public int TargetIndex;
		public int CardID;
	}
}
