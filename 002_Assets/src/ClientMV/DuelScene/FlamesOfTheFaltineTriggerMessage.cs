/*
 * Declares a message type that adds no fields to TriggerPresentationMessageBase.
 */
using ClientMV.Data;
using ClientMV.Presentation;
using EvtaRel.Data;
using EvtaRel.Duel.Execution;
using UnityEngine;

namespace ClientMV.DuelScene
{
	public class FlamesOfTheFaltineTriggerMessage : TriggerPresentationMessageBase
	{
	}
}
