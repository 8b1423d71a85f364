/*
 * Spins the local rotation every frame by Speed degrees per second on each Euler axis, scaled by
 * frame time.
 */
using UnityEngine;

namespace Melvezo
{
	[AddComponentMenu("SUF/Rotator")]
	public class Rotator : MonoBehaviour
	{
		public Vector3 Speed;
		Transform tr;

		void Awake()
		{
			this.tr = this.GetComponent<Transform>();
		}

		void Update()
		{
			var rot = this.tr.localRotation.eulerAngles;
			rot += this.Speed * Time.deltaTime;

			this.tr.localRotation = Quaternion.Euler(rot);
		}
	}
}
