/*
 * Logs a line, prefixed with the GameObject's name, from each Unity message it implements, so
 * attaching it shows the order in which the engine calls lifecycle, input, physics, rendering,
 * application, audio and animation callbacks. It keeps no state and changes nothing.
 */
using UnityEngine;

namespace Melvezo
{
	public class EventOrderTester : MonoBehaviour
	{
		#region Unity Events
		private void Awake()
		{
			Print("Awake()");
		}

		private void Start()
		{
			Print("Start()");
		}

		/// <summary>
		/// Unity calls Reset only in the Editor, when the component is added or reset from the
		/// inspector.
		/// </summary>
		private void Reset()
		{
			Print("Reset()");
		}

		private void OnEnable()
		{
			Print("OnEnable()");
		}

		private void OnDisable()
		{
			Print("OnDisable(): ");
		}

		private void OnDestroy()
		{
			Print("OnDestroy()");
		}

		/// <summary>
		/// Update, LateUpdate and FixedUpdate log every frame or physics step, so the console fills
		/// quickly while this is enabled.
		/// </summary>
		private void Update()
		{
			Print("Update()");
		}

		private void LateUpdate()
		{
			Print("LateUpdate()");
		}

		private void FixedUpdate()
		{
			Print("FixedUpdate()");
		}

		/// <summary>
		/// Mouse callbacks fire only when this GameObject has a Collider.
		/// </summary>
		private void OnMouseEnter()
		{
			Print("OnMouseEnter()");
		}

		private void OnMouseOver()
		{
			Print("OnMouseOver()");
		}

		private void OnMouseExit()
		{
			Print("OnMouseExit()");
		}

		private void OnMouseDown()
		{
			Print("OnMouseDown()");
		}

		private void OnMouseUp()
		{
			Print("OnMouseUp()");
		}

		private void OnMouseUpAsButton()
		{
			Print("OnMouseUpAsButton()");
		}

		private void OnMouseDrag()
		{
			Print("OnMouseDrag()");
		}

		/// <summary>
		/// Unity accepts these handlers without a Collision parameter; they still need colliders
		/// and a Rigidbody in the contact.
		/// </summary>
		private void OnCollisionEnter()
		{
			Print("OnCollisionEnter()");
		}

		private void OnCollisionExit()
		{
			Print("OnCollisionExit()");
		}

		private void OnCollisionStay()
		{
			Print("OnCollisionStay()");
		}

		private void OnBecameVisible()
		{
			Print("OnBecameVisible()");
		}

		private void OnBecameInvisible()
		{
			Print("OnBecameInvisible()");
		}

		/// <summary>
		/// OnPreCull, OnPreRender and OnPostRender reach only scripts on a Camera in the built-in
		/// render pipeline.
		/// </summary>
		private void OnPreCull()
		{
			Print("OnPreCull()");
		}

		private void OnPreRender()
		{
			Print("OnPreRender()");
		}

		private void OnPostRender()
		{
			Print("OnPostRender()");
		}

		private void OnRenderObject()
		{
			Print("OnRenderObject()");
		}

		private void OnWillRenderObject()
		{
			Print("OnWillRenderObject()");
		}

		/// <summary>
		/// Defining this turns the component into an image effect when it sits on a Camera.
		/// </summary>
		private void OnRenderImage(RenderTexture src, RenderTexture dest)
		{
			Print("OnRenderImage()");
		}

		private void OnDrawGizmosSelected()
		{
			Print("OnDrawGizmosSelected()");
		}

		private void OnDrawGizmos()
		{
			Print("OnDrawGizmos()");
		}

		private void OnApplicationPause(bool pauseStatus)
		{
			Print("OnApplicationPause()");
		}

		private void OnApplicationFocus(bool hasFocus)
		{
			Print("OnApplicationFocus()");
		}

		private void OnApplicationQuit()
		{
			Print("OnApplicationQuit()");
		}

		/// <summary>
		/// Unity calls this on the audio thread, not the main thread.
		/// </summary>
		private void OnAudioFilterRead(float[] data, int channels)
		{
			Print("OnAudioFilterRead()");
		}

		private void OnAnimatorMove()
		{
			Print("OnAnimatorMove()");
		}

		private void OnAnimatorIK(int layerIndex)
		{
			Print("OnAnimatorIK()");
		}
		#endregion



		#region Utilities
		/// <summary>
		/// The name prefix tells output from several testers apart.
		/// </summary>
		private void Print(string str)
		{
			Debug.Log(name + "." + str);
		}
		#endregion
	}
}
