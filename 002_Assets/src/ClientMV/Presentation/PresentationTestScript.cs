/*
 * Declares an empty MonoBehaviour with no behaviour of its own.
 */
using ClientMV.Presentation;
using Melvezo;
using UnityEngine;
using UnityEngine.UI;

namespace ClientMV.Presentation
{
    class PresentationTestScript : MonoBehaviour
    {
        
    }
}
