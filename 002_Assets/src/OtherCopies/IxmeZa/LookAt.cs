/*
 * Each frame turns this object to face away from targetCamera, composing that look rotation with
 * the local rotation captured on enable, which is restored on disable.
 */
using UnityEngine;

namespace IxmeZa
{
    public partial class LookAt : MonoBehaviour
    {
        private void OnEnable()
        {
            myTm = this.transform;
            initRotation = myTm.localRotation;
        }

        private void OnDisable()
        {
            myTm.localRotation = initRotation;
        }

        private void Update()
        {
            if (targetCamera == null)
                return;

            myTm.localRotation = initRotation * Quaternion.LookRotation(myTm.position - targetCamera.position, Vector3.up);
        }
    }
}
