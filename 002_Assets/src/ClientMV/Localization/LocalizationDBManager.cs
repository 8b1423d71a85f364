/*
 * Defines the four categories that localization data is grouped under.
 */
using UnityEngine;

namespace ClientMV.Localization
{
    public enum LocalizationDBType
	{
		Excel,
		UI,
		Scenario,
		Tutorial
	}
}
