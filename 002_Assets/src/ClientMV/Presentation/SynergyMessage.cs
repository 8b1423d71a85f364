/*
 * Two presentation messages without fields; their type alone distinguishes update from hide.
 */
using Melvezo;
using IxmeZa;
using UnityEngine;

namespace ClientMV.Presentation
{
    public class UpdateSynergyIconMessage : PresentationMessageBase
    {
    }
    
    public class HideSynergyIconMessage : PresentationMessageBase
    {
    }
}
