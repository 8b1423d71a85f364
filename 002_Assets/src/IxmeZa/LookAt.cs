/*
 * Each frame, turns the object so its forward axis points from the assigned camera toward it, on
 * top of the local rotation captured at enable and restored at disable.
 */
namespace IxmeZa
{
	using UnityEngine;

	// usage

	// 1. 참조 칸에 LookAt 할 카메라 등록

	public class LookAt : MonoBehaviour
	{
		[SerializeField]
		private Transform targetCamera;

		private Transform myTm;
		private Quaternion initRotation;

		private void OnEnable()
		{
			myTm = transform;

			initRotation = myTm.localRotation;
		}

		private void OnDisable()
		{
			myTm.localRotation = initRotation;
		}

		private void Update()
		{
			if (targetCamera == null) return;

			myTm.localRotation = initRotation * Quaternion.LookRotation(myTm.position - targetCamera.position, Vector3.up);
		}
	}
}
