/*
 * Message with no data; dispatching it is the whole signal.
 */
using ClientMV.Presentation;
using Melvezo;
using UnityEngine;

namespace ClientMV.DuelScene
{
    public class OnNewExecutionDone : MessageBase
    {


        public OnNewExecutionDone()
        {

        }
    }
}
