// Stands in for Best HTTP (BestHTTP.HTTPUpdateDelegator): the hidden object whose Update delivers answers each frame.
using UnityEngine;

namespace BestHTTP
{
    public class HTTPUpdateDelegator : MonoBehaviour
    {
        void Update()
        {
            HTTPManager.OnUpdate();
        }
    }
}
