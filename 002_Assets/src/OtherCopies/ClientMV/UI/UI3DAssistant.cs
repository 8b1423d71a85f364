/*
 * Reuses HandCardAssistant's drag handling unchanged, adding a required Collider and a limit of
 * one per GameObject.
 */
using UnityEngine;

namespace ClientMV.UI
{
	[RequireComponent(typeof(Collider))]
	[DisallowMultipleComponent]
	[AddComponentMenu("MV/UI/UI3DAssistant")]
	public class UI3DAssistant : HandCardAssistant
	{
	}

}
