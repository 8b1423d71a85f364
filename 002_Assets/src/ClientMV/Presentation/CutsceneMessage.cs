/*
 * Presentation message carrying a single TimeScale value.
 */
using Melvezo;
using IxmeZa;
using UnityEngine;

namespace ClientMV.Presentation
{
    public class SetTimeScaleDangerEffect : PresentationMessageBase
    {
        public float TimeScale;
    }
}
