/*
 * Canvas UI assistant that needs a CanvasRenderer, at most one per object.
 */
using UnityEngine;

namespace ClientMV.UI
{
    [RequireComponent(typeof(CanvasRenderer))]
    [DisallowMultipleComponent]
    [AddComponentMenu("MV/UI/UGUIAssistant")]
    public class UGUIAssistant : MVUIAssistant
    {
    }
}
