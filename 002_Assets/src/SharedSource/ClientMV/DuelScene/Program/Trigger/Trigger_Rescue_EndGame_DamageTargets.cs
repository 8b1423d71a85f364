using UnityEngine;
using UnityEngine.EventSystems;
using Melvezo;
using ClientMV;
using ClientMV.Data;
using ClientMV.Message;

namespace ClientMV.DuelScene
{
    public class RescueEndGameDamageTargetsMessage : TriggerPresentationMessageBase
    { }
}
