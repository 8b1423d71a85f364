/*
 * Spins the transform about Vector3.back at a steady rate, one full turn every duration seconds,
 * using the transform cached in Start.
 */
using Melvezo;
using UnityEngine;

namespace ClientMV.Presentation
{
    public partial class LoadingMark : MonoBehaviour
    {
        [UnityHandler]
        void Start() => tm = transform;

        [UnityHandler]
        void Update()
        {
            angle += 360f / duration * Time.deltaTime;
            angle %= 360f;

            tm.localRotation = Quaternion.AngleAxis(angle, Vector3.back);
        }
    }
}
