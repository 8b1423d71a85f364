/*
 * Drives the two turn markers and the turn number label from duel turn data and turn timer
 * messages. SetTurnData replaces the countdown Chore and updates the markers. A
 * StartTurnTimerMessage sets the main phase deadline and executes that Chore, which refreshes the
 * current side's marker on each update until the deadline passes and may then end the local
 * player's turn. A flag records whether that ending came from timeout, so the next turn begin can
 * tell the outgoing marker how its timer ended.
 */
using System;
using ClientMV.Localization;
using ClientMV.Presentation;
using EvtaRel;
using EvtaRel.Duel;
using EvtaRel.Duel.Action;
using Melvezo;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Playables;
using ClientMV.DuelScene;

namespace ClientMV
{
	public class TurnMarkerController : Module
	{
		/// <summary>
		/// Seconds left at or below which the timer uses the "LessThanSeconds" format and plays
		/// alert effects.
		/// </summary>
		const int LESS_SECOND = 10;

		[SceneObject("Front Layers/Front UI Layer/MissionObjectiveBoard/Corner_TL/InfoGroup/OpponentTurnGroup")]
		TurnMarker oppTurnMarker;
		[SceneObject("Front Layers/Front UI Layer/MissionObjectiveBoard/Corner_RB/MyTurnGroup")]
		TurnMarker myTurnMarker;

		[SceneObject("Front Layers/Front UI Layer/MissionObjectiveBoard/Corner_TL/InfoGroup/TurnInfo")]
		GameObject turnMarkerPrefab;
		[SceneObject("Front Layers/Front UI Layer/MissionObjectiveBoard/Corner_TL/InfoGroup/TurnInfo/TextTurn")]
		TextTranslator turnText;

		bool isMyTurn = false;

		Chore updateText;
		DateTime mainPhaseEndTime;
		bool turnChangeByTimeout;

		/// <summary>
		/// Negative once the deadline has passed, and also while mainPhaseEndTime still holds its
		/// default value.
		/// </summary>
		public float TimeLeft => (float)(mainPhaseEndTime - DateTime.UtcNow).TotalSeconds;

		public Dictionary<string, Material> CountDownMatrials { get; private set; }

		public override void OnRegistered()
		{
			myTurnMarker.SetActive(false);
			oppTurnMarker.SetActive(false);
			turnMarkerPrefab.SetActive(false);
			CountDownMatrials = new Dictionary<string, Material>();
		}

		public override void OnUnregistering()
		{
			updateText.CancelIfNotOnStack();
		}
		public void SetTurnData(DuelType duelType, int turn, bool isMyTurn, PlayerNo playerNo, Phase phase)
		{
			this.isMyTurn = isMyTurn;

			// The previous countdown is cancelled before a new one is made, so only the latest
			// turn's countdown can end a turn; it is executed only from the StartTurnTimerMessage
			// handler.
			updateText.CancelIfNotOnStack();
			updateText = Chore.Create(UpdateTurnTimerText(playerNo, turn));

			// Duel types with turn markers off skip all marker and label updates, though the
			// countdown is still replaced above.
			if (duelType.IsTurnMarkerOff())
				return;
			var isEnableTurnMarker = !GameSystem.IsConfigOn("HideTurnMarker");
			turnMarkerPrefab.SetActive(isEnableTurnMarker);
			turnText.SetStringFormatArgs(turn);
			turnText.ApplyTranslate();

			var turnMarker = isMyTurn ? myTurnMarker : oppTurnMarker;
			var otherTurnMarker = isMyTurn ? oppTurnMarker : myTurnMarker;
			switch (phase)
			{
				// At turn begin the incoming side's marker is readied, and the other marker's
				// timer is ended with the previous turn's timeout flag.
				case Phase.TurnBeginPhase:
					turnMarker.ReadyForTurn();
					otherTurnMarker.EndTimer(turnChangeByTimeout);
					break;
				default:
					turnMarker.SetActive(true);
					break;
			}
		}

		[Handler]
		public void OnHandle(StartTurnTimerMessage msg)
		{
			// Ignored while a marker is unbound or before SetTurnData has created a countdown.
			if (!myTurnMarker || !oppTurnMarker || updateText == null)
				return;

			this.isMyTurn = msg.IsMyTurn;
			mainPhaseEndTime = DateTime.UtcNow + TimeSpan.FromSeconds(msg.TurnTime);
			if (isMyTurn)
				myTurnMarker.ReadyForCountDown();
			else
				oppTurnMarker.ReadyForCountDown();

			// Cleared so that a turn ended by hand is not reported as a timeout.
			turnChangeByTimeout = false;
			updateText.Execute();
		}
		[Handler]
		public void Onhandle(RestartTurnTimerMessage msg)
		{
			var navi = GameSystem.FindModule<DuelModule>();
			navi.AddDuelAction(new DuelActionRestartTurnTimer(navi.Duel.MyPlayerNo));
		}

		IEnumerator UpdateTurnTimerText(PlayerNo playerNo, int turn)
		{
			float lastRingSec = -1.0f;
			while (TimeLeft > 0)
			{
				var currentTurnMarker = isMyTurn ? myTurnMarker : oppTurnMarker;
				if (TimeLeft <= LESS_SECOND)
				{
					currentTurnMarker.UpdateTimer("LessThanSeconds", TimeLeft);

					// An alert plays on the first update inside the threshold, then whenever more
					// than a second has passed since the last one. For example, alerts at 9.98 and
					// then at the first TimeLeft below 8.98.
					if (lastRingSec < 0 || TimeLeft < lastRingSec - 1.0f)
					{
						lastRingSec = TimeLeft;
						currentTurnMarker.PlayAlertEffect((int)TimeLeft);
					}
				}
				else
				{
					currentTurnMarker.UpdateTimer("SecondsOrMore", TimeLeft);
				}

				yield return WaitFor.Update();
			}

			// Runs once the deadline has passed.
			EndTurnByTimeout(playerNo, turn);
		}

		void EndTurnByTimeout(PlayerNo playerNo, int turn)
		{
			var navi = GameSystem.FindModule<DuelModule>();
			// 타임아웃으로 턴을 넘길 필요가 있는지 한 번 더 확인
			if (navi.Duel.TurnSide == navi.Duel.MyPlayerNo &&
				navi.Duel.TurnSide == playerNo &&
				navi.Duel.Phase == Phase.MainPhase &&
				navi.Duel.Turn == turn)
			{
				// The end phase action is created with true. A PvpModule adds it while ignoring
				// other actions; any other duel module adds it normally.
				var endPhaseAction = navi.Duel.CreateEndPhaseAction(true);
				var pvpModule = navi as PvpModule;
				if (pvpModule != null)
					pvpModule.AddDuelActionAndIgnoreOtherAction(endPhaseAction);
				else
					navi.AddDuelAction(endPhaseAction);
			}

			// Set even when the checks above fail, so the next TurnBeginPhase reports the other
			// marker's timer as ended by timeout.
			turnChangeByTimeout = true;
		}
	}
}
