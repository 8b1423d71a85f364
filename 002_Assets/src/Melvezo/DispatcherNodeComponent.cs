/*
 * Gives each GameObject a Dispatcher that is initialized on first access, and static helpers that
 * find this component on a GameObject or Transform and register or unregister an object's methods
 * with that dispatcher. On destroy the component hands itself to GameSystem.LateDestroy, and the
 * dispatcher is cleaned up in OnLateDestroyed rather than in OnDestroy itself.
 */
using UnityEngine;

namespace Melvezo
{
	[DisallowMultipleComponent]
	[AddComponentMenu("SUF/UI/DispatcherNodeComponent")]
	public partial class DispatcherNodeComponent : MonoBehaviour, IDispatcherHolder, ILateDestroyed
	{
		#region Properties
		/// <summary>
		/// The first read calls Initialize once and sets isInitialized, so callers must use this
		/// property rather than the field to get a ready dispatcher.
		/// </summary>
		public Dispatcher Dispatcher
		{
			get
			{
				if (!isInitialized)
				{
					dispatcher.Initialize();
					isInitialized = true;
				}
				return dispatcher;
			}
		}
		#endregion



		#region Unity Message
		private void OnDestroy()
		{
			GameSystem.LateDestroy(this);
		}
		#endregion



		#region IDispatcherHolder Members
		public static bool Register(GameObject gameObj, object obj)
		{
			DispatcherNodeComponent nodeCompo = gameObj.GetComponent<DispatcherNodeComponent>();

			// A missing component is logged with the object's full hierarchy name and reported as
			// false, and nothing is registered.
			if (nodeCompo == null)
			{
				Debug.LogError("DispatcherNodeComponent.Register(): GameObject doesn't have DispatcherNodeComponent: " + gameObj.transform.GetFullName());
				return false;
			}

			Register(nodeCompo, obj);
			return true;
		}

		public static bool Register(Transform tr, object obj)
		{
			return Register(tr.gameObject, obj);
		}

		public static void Register(DispatcherNodeComponent compo, object obj)
		{
			compo.Dispatcher.RegisterMethods(obj, null, true);
		}

		public static bool Unregister(GameObject gameObj, object obj)
		{
			DispatcherNodeComponent nodeCompo = gameObj.GetComponent<DispatcherNodeComponent>();

			// Uses the same lookup and failure handling as Register: the object is not
			// unregistered, and the caller gets false.
			if (nodeCompo == null)
			{
				Debug.LogError("DispatcherNodeComponent.Register(): GameObject doesn't have DispatcherNodeComponent: " + gameObj.transform.GetFullName());
				return false;
			}

			Unregister(nodeCompo, obj);
			return true;
		}

		public static bool Unregister(Transform tr, object obj)
		{
			return Unregister(tr.gameObject, obj);
		}

		public static void Unregister(DispatcherNodeComponent compo, object obj)
		{
			compo.Dispatcher.UnregisterMethods(obj, null, true);
		}
		#endregion



		/// <summary>
		/// Reads the field directly, so a dispatcher that was never read through Dispatcher is
		/// cleaned up without first being initialized.
		/// </summary>
		void ILateDestroyed.OnLateDestroyed()
		{
			dispatcher.Cleanup();
		}
	}
}
