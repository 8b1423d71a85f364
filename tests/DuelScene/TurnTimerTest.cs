using System;
using System.Linq;
using ClientMV;
using ClientMV.DuelScene;
using ClientMV.Localization;
using ClientMV.Presentation;
using ClientMV.UI.StateSelector;
using EvtaRel;
using EvtaRel.Duel;
using Melvezo;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Assert = Xunit.Assert;

namespace Tests.DuelScene
{
	[Collection("Engine")]
	public class TurnTimerTest : IDisposable
	{
		class Receiver
		{
		}

		/// <summary>
		/// Parents the new object so that path lookups such as Transform.Find reach it.
		/// </summary>
		static GameObject Child(GameObject parent, string name, params Type[] components)
		{
			var go = new GameObject(name, components);
			go.transform.SetParent(parent.transform);
			return go;
		}

		// A turn marker of the scene (not shipped) with the parts TurnMarker looks up.
		static Text TurnMarker(GameObject parent, string name)
		{
			var marker = Child(parent, name, typeof(StateSelector_V3));
			Child(marker, "MarkerName");
			var timer = Child(marker, "TimerBG");
			Child(Child(marker, "TimerEffects"), "CommonPos");
			// The countdown text is the one returned; the seconds texts nest as the marker's
			// lookups expect.
			var text = Child(timer, "TimerText", typeof(Text)).GetComponent<Text>();
			Child(Child(timer, "SecTimerText", typeof(Text)), "MSecTimerText", typeof(Text));
			// Added after its parts, so they are all there whenever it looks them up.
			marker.AddComponent<TurnMarker>();
			return text;
		}

		// The duel scene's turn markers; gives the player's timer text.
		internal static Text BuildTurnMarkers()
		{
			var front = new GameObject("Front Layers");
			var board = Child(front, "Front UI Layer", typeof(RectTransform)).transform;
			var info = Child(Child(Child(board.gameObject, "MissionObjectiveBoard"), "Corner_TL"), "InfoGroup");
			TurnMarker(info, "OpponentTurnGroup");
			Child(Child(info, "TurnInfo"), "TextTurn", typeof(Text), typeof(TextTranslator));
			// The Corner_RB corner goes under the MissionObjectiveBoard already built, so both
			// corners share one board.
			return TurnMarker(Child(board.Find("MissionObjectiveBoard").gameObject, "Corner_RB"), "MyTurnGroup");
		}

		// The player's main phase start (the duel's SetPhase shot) hands the turn marker the turn, so the turn timer
		// message (as a PvP turn's StartTurnTimer shot sends it) runs the player's countdown on the frame loop.
		[Fact]
		public void PlayersPhaseStartLetsTheTurnTimerRun()
		{
			var module = PresentationDuel.Start("SpiderManPeterParker", new Receiver());
			// Found by path, so the hierarchy the scene builds must keep these names.
			var myTimer = GameObject.Find("Front Layers").transform.Find("Front UI Layer/MissionObjectiveBoard/Corner_RB/MyTurnGroup/TimerBG/TimerText").GetComponent<Text>();

			PresentationDuel.ToMainPhase(module, PlayerNo.Player1);
			new StartTurnTimerMessage { IsMyTurn = true, TurnTime = 60 }.Dispatch();
			PresentationDuel.Frames(2);

			// A 60 s countdown that has run for a part of a second shows minutes and seconds as
			// 00:59.
			Assert.StartsWith("00:5", myTimer.text);
		}

		/// <summary>
		/// Removes the front layers so the next test's GameObject.Find does not reach this test's
		/// objects.
		/// </summary>
		public void Dispose()
		{
			PresentationDuel.Restore();
			var front = GameObject.Find("Front Layers");
			if (front != null)
				UnityEngine.Object.DestroyImmediate(front);
		}
	}
}
