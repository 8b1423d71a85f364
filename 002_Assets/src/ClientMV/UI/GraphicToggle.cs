/*
 * Lets UI events switch the Graphic on the same object on or off, either directly or inverted, and
 * it also runs in the editor.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace ClientMV.UI
{
	[ExecuteInEditMode]
	public class GraphicToggle : UIBehaviour
	{
		private Graphic graphic;

		protected override void Awake()
		{
			base.Awake();

			graphic = GetComponent<Graphic>();
		}

		public void SetEnable(bool enabled)
		{
			// Awake caches the Graphic once, so objects without one ignore both calls.
			if (graphic == null)
			{
				return;
			}

			graphic.enabled = enabled;
		}

	    public void SetEnableReverse(bool enabled)
	    {
	        if (graphic == null)
	        {
	            return;
	        }

	        graphic.enabled = !enabled;
	    }
    }
}
