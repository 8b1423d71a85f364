using ClientMV.Common;
using ClientMV.Presentation;
using ClientMV.Protocol;
using EvtaRel;
using EvtaRel.Data.StreamMessage;
using EvtaRel.Presentation;
using EvtaRel.Util;
using UnityEngine;
using UnityEngine.UI;

namespace ClientMV.Presentation
{
    public class RefreshSlotCardsMessage : PresentationMessageBase
    {

    }
}
