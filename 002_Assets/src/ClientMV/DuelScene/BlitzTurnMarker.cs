using ClientMV.Presentation;
using Melvezo;
using UnityEngine;

namespace ClientMV.DuelScene
{
	// The blitz duels' turn marker: DuelFactory adds it to blitz duels in place of TurnMarkerController; scenes that don't use it hide it.
	// The blitz portal shows and hides it with its turn text.
	public class BlitzTurnMarker : Module
	{
		[SceneObject("Front Layers/Front UI Layer/MissionObjectiveBoard/BlitzTurnMarker")]
		GameObject marker;

		public void Hide()
		{
			marker.SetActive(false);
		}

		// the blitz portal's turn text (BattlefieldDialogue.ShowBlitzPortal/HideBlitzPortal)
		[Handler]
		void OnHandle(ShowBlitzTurnTextMessage msg)
		{
			marker.SetActive(true);
		}

		[Handler]
		void OnHandle(HideBlitzTurnTextMessage msg)
		{
			Hide();
		}
	}
}
