/*
 * Spins its object continuously around the back axis, one full turn every duration seconds, using
 * the transform cached in Start; with duration 6 that is 60 degrees per second.
 */
using UnityEngine;

namespace ClientMV.Presentation
{
	public class LoadingMark : MonoBehaviour
	{
		[SerializeField] private float duration = 6;
		private Transform tm;
		private float angle;

		// Unity event functions
		[Melvezo.UnityHandler]
		private void Start()
		{
			tm = transform;
		}

		[Melvezo.UnityHandler]
		private void Update()
		{
			angle += 360 / duration * Time.deltaTime;
			angle %= 360;
			tm.localRotation = Quaternion.AngleAxis(angle, Vector3.back);
		}
	}
}
