/*
 * Holds a serialized mock mail reward call that is set in the Unity inspector.
 */
using UnityEngine;

namespace ClientMV.UI.Modal.Test
{
    public class MockOpenModalPopupMessageDispatcher : MonoBehaviour
    {
        [SerializeField]
        private MockOpenMailRewardCall mockOpenMailRewardCall;
    }
}
