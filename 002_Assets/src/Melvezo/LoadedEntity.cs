/*
 * Runs configurable setup steps in Awake: an optional log, deactivating its direct children,
 * activating listed targets, then either reparenting itself or moving its children under an object
 * found by path, and finally dispatching a Loaded message through GameSystem. If Suicide is set,
 * the object destroys itself in Start. Because children are disabled before they are handed over,
 * they arrive inactive, and activation targets among them are turned back on.
 */
using UnityEngine;

namespace Melvezo
{
	[AddComponentMenu("SUF/LoadedEntity")]
	public partial class LoadedEntity : MonoBehaviour
	{
		#region Messages
		/// <summary>
		/// Carries the GameObject whose Awake raised it.
		/// </summary>
		public class Loaded : MessageBase { public GameObject GameObject; }
		#endregion



		#region Unity Events
		private void	Awake()
		{
			Process_DebugLog();
			Process_DisableChildren();
			Process_Activate();
			Process_Attach();
			Process_HandOverChildren();
			Process_LoadedEvent();
		}

		private void	Start()
		{
			if (Suicide)
			{
				Destroy(gameObject);
			}
		}
		#endregion


		#region Utilities
		private void	Process_DebugLog()
		{
			if (DebugLog == false)
				return;

			Debug.Log("LoadedEntity.Awake(): " + transform.GetFullName());
		}

		private void	Process_LoadedEvent()
		{
			if (LoadedEvent == false)
				return;

			// The event name falls back to the GameObject name when EventName is empty.
			GameSystem.Dispatch(
					new Loaded() {GameObject = gameObject},

					EventName.IsNullOrEmpty() ?
						name :
						EventName
				);
		}

		private void	Process_DisableChildren()
		{
			if (DisableChildren == false)
				return;

			var tr = transform;

			for (int i = 0; i < tr.childCount; ++i)
			{
				tr.GetChild(i).gameObject.SetActive(false);
			}
		}

		private void	Process_Activate()
		{
			if (Activate == false)
				return;

			for (int i = 0; i < ActivateTargets.Count; ++i)
			{
				ActivateTargets[i].SetActive(true);
			}
		}

		private void	Process_Attach()
		{
			if (Attach == false)
				return;

			GameObject parent = FindTarget();

			if (parent != null)
			{
				// With worldPositionStays false, the local position, rotation and scale are kept
				// and applied relative to the new parent.
				transform.SetParent(parent.transform, false);
			}
			else
			{
				Debug.LogError("LoadedEntity.Process_Attach(): Can't find the target: " + TargetParentPath);
			}
		}

		private void	Process_HandOverChildren()
		{
			if (HandOverChildren == false)
				return;

			// Attach and HandOverChildren exclude each other; with both set, only Attach takes
			// effect.
			if (Attach)
			{
				Debug.LogError("LoadedEntity.Process_HandOverChildren(): Attach & HandOver shouldn't be true simultaneously");
				return;
			}

			GameObject parent = FindTarget();

			if (parent != null)
			{
				var parentTr = parent.transform;
				var myTr		= transform;

				// Reverse Iteration
				for (int i = myTr.childCount - 1; i >= 0; --i)
				{
					// Reparenting removes the child from myTr, so walking from the last index
					// keeps the remaining indices valid; the moved children end up appended in
					// reverse sibling order.
					myTr.GetChild(i).SetParent(parentTr, false);
				}
			}
			else
			{
				Debug.LogError("LoadedEntity.Process_HandOverChildren(): Can't find the target: " + TargetParentPath);
			}
		}

		private GameObject	FindTarget()
		{
			// GameObject.Find returns only active objects; an empty path yields null, which both
			// callers log as an error.
			return TargetParentPath.IsNullOrEmpty() == false ? GameObject.Find(TargetParentPath) : null;
		}
		#endregion
	}
}
