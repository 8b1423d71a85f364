/*
 * Message carrying a single GameObject reference to its handlers.
 */
using Melvezo;
using UnityEngine;

namespace ClientMV.DuelScene
{
    public class BeginDragByDetail : MessageBase
    {
        public GameObject GameObject;
    }
}
