/*
 * Declares an empty presentation message type that adds nothing to what its base class provides.
 */
using ClientMV.Presentation;
using ClientMV.Protocol;
using EvtaRel;
using UnityEngine;
using UnityEngine.UI;

namespace ClientMV.Presentation
{
    public class RefreshSlotCardsMessage : PresentationMessageBase
    {

    }
}
