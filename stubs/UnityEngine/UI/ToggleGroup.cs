// Stands in for the Unity engine: UnityEngine.UI.ToggleGroup, keeps at most one of its toggles on.
using System.Collections.Generic;
using System.Linq;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class ToggleGroup : UIBehaviour
	{
		private readonly List<Toggle> toggles = new List<Toggle>();

		public bool allowSwitchOff { get; set; }

		public void RegisterToggle(Toggle toggle)
		{
			if (!toggles.Contains(toggle))
			{
				toggles.Add(toggle);
			}
		}

		public void UnregisterToggle(Toggle toggle) => toggles.Remove(toggle);

		// Turns the other toggles of the group off.
		public void NotifyToggleOn(Toggle toggle, bool sendCallback = true)
		{
			// A toggle that is not in the group is accepted here; Unity's ToggleGroup throws an
			// ArgumentException for it.
			foreach (Toggle other in toggles.ToArray())
			{
				if (other != toggle)
				{
					if (sendCallback)
					{
						other.isOn = false;
					}
					else
					{
						other.SetIsOnWithoutNotify(false);
					}
				}
			}
		}

		public void SetAllTogglesOff(bool sendCallback = true)
		{
			bool oldAllowSwitchOff = allowSwitchOff;
			allowSwitchOff = true;
			foreach (Toggle toggle in toggles.ToArray())
			{
				if (sendCallback)
				{
					toggle.isOn = false;
				}
				else
				{
					toggle.SetIsOnWithoutNotify(false);
				}
			}
			allowSwitchOff = oldAllowSwitchOff;
		}

		public bool AnyTogglesOn() => toggles.Any(t => t.isOn);

		public IEnumerable<Toggle> ActiveToggles() => toggles.Where(t => t.isOn);
	}
}
