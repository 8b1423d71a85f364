using Melvezo;
using UnityEngine;

namespace ClientMV.DuelScene
{
	// The blitz duels' turn marker: DuelFactory adds it to blitz duels in place of TurnMarkerController; scenes that don't use it hide it.
	public class BlitzTurnMarker : Module
	{
		[SceneObject("Front Layers/Front UI Layer/MissionObjectiveBoard/BlitzTurnMarker")]
		GameObject marker;

		public void Hide()
		{
			marker.SetActive(false);
		}
	}
}
