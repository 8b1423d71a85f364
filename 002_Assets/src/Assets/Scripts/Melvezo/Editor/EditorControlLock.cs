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
				return instance ?? (
						instance = Resources.FindObjectsOfTypeAll<EditorControlLock>().SingleOrDefault()
					);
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
