/*
 * Declares a trigger message type with no members beyond its base.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using Melvezo;
using ClientMV;
using ClientMV.Data;

namespace ClientMV.DuelScene
{
    public class RescueEndGameDamageTargetsMessage : TriggerPresentationMessageBase
    { }
}
