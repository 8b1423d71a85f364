using ClientMV.Data;
using ClientMV.Presentation;
using EvtaRel.Data;
using EvtaRel.Duel.Execution;
using Duel.Shared;
using Duel.Shared.Constant;
using Duel.Shared.Data;
using UnityEngine;

namespace ClientMV.DuelScene
{
	public class FlamesOfTheFaltineTriggerMessage : TriggerPresentationMessageBase
	{
	}
}
