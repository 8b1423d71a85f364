/*
 * Switches the active state of one EditorControlLock found among all loaded objects, preferring an
 * instance in a valid scene. Each call does nothing when no instance exists.
 */
using System.Linq;
using UnityEngine;

namespace Melvezo
{
	[ExecuteInEditMode]
	[AddComponentMenu("SUF/Editor/EditorControlLock")]
	public partial class EditorControlLock : MonoBehaviour
	{	
		#region Setup
		private static EditorControlLock instance;

		private static EditorControlLock Instance
		{
			get
			{
				// FindObjectsOfTypeAll also returns assets such as prefabs, so ordering by scene
				// validity puts scene instances first; the lookup runs again whenever the cache
				// reads null, including after the object is destroyed.
				if (instance == null)
					instance = Resources.FindObjectsOfTypeAll<EditorControlLock>()
						.OrderBy(c => c.gameObject.scene.IsValid() ? 0 : 1)
						.FirstOrDefault();
				return instance;
			}
		}
		#endregion


		public static void Activate(bool active)
		{
			if (Instance == null)
				return;

			Instance.SetActive(active);
		}

		public static void ToggleActive()
		{
			if (Instance == null)
				return;

			Instance.SetActive(!Instance.gameObject.activeSelf);
		}
	}
}
