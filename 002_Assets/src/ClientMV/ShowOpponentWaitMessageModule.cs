/*
 * Shows a wait-for-opponent toast with animated trailing dots, then turns an incoming PvP result
 * into a duel result display. The status field links the pieces. The show handler sets Waiting and
 * starts the text coroutine, and the coroutine sets EndWait when its dots run out. The result
 * query either acts at once or sets DuelEnd and waits for EndWait. Hiding resets the status to
 * Disabled.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using EvtaRel.Duel.Action;
using Melvezo;
using ClientMV.DuelScene;
using ClientMV.Presentation;
using static ClientMV.UI.MessagePopupModule;
using EvtaRel.Duel;
using ClientMV.Protocol;
using static ClientMV.Data.DB;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace ClientMV
{
	public class ShowWaitOpponentMessageModule : Module
	{
		public class ShowOpponentWaitMessage : PresentationMessageBase
		{
		}

		public class DisableOpponentWaitMessage : PresentationMessageBase
		{
		}

		public class UpdateOpponentWaitingStatus : QueryBase
		{
			public PVPResult Result;
		}

		private enum MessageStatus
		{
			Waiting,
			EndWait,
			DuelEnd,
			Disabled
		}
		
		/// <summary>
		/// Base number of one-second ticks per dot; each cycle draws a count from 8 to 10, because
		/// Random.Next excludes its upper bound.
		/// </summary>
		private readonly int minUpdateTime = 10;
		
		private string waitString;
		
		private Chore updateText;
		private Chore waitTimeEnd;

		private MessageStatus currentStatus;

		public override void OnRegistered()
		{
			currentStatus = MessageStatus.Disabled;
			// The iterator body runs only when the chore executes, so reading waitString, which is
			// assigned after this line, is fine.
			updateText = Chore.Create(UpdateWaitTime());
			waitString = LocalizationDataRepository.TranslateText("Text/Ribbon/WaitOpponent");
		}
		
		public override void OnUnregistering()
		{
			ChoreExtMethod.CancelIfNotOnStack(updateText);
			
			if(currentStatus != MessageStatus.Disabled)
				HideMessage();
		}
		
		#region Message
		
		[Handler]
		void OnHandle(ShowOpponentWaitMessage msg)
		{
            var duelPresentationModule = GameSystem.FindModule<DuelModule>();

            // 승리 시점
            if (duelPresentationModule.Duel.IsDuelEnd)
            {
                return;
            }
            // The toast is skipped once the duel has ended or started; the status stays Disabled,
            // so a later result query returns false.
            if (duelPresentationModule.Duel.HasFlag(DuelFlag.DuelStarted))
            {
                return;
            }

            var message = new ShowToastMessagePopup
            {
                Message = waitString,
                IsManual = true
            };
            message.Dispatch();
			
			currentStatus = MessageStatus.Waiting;
			updateText.Execute();
        }
		
		IEnumerator UpdateWaitTime()
		{
			// The loop ends when all ten appended dots have been removed, that is, when the string
			// shrinks back to waitString's length.
			int stack = waitString.Length;
			string updateString = string.Format("{0}..........", waitString);
			System.Random randomValue = new System.Random();
			int maxUpdateTime = randomValue.Next(minUpdateTime - 2, minUpdateTime + 2);
			
			int currentUpdateTime = 0;
			string addString = string.Empty;
			
			while(updateString.Length > stack)
			{
				var message = new UpdateToastMessagePopup
				{
					Message = waitString,
					UpdateMessage = string.Format("{0}{1}{2}", updateString, GetAddString(currentUpdateTime), addString)
				};
				message.Dispatch();
				
				currentUpdateTime++;

				yield return WaitFor.Seconds(1f);
				
				// Each cycle swaps one trailing dot for a space, keeping the length. Once DuelEnd
				// is set, a dot goes every tick instead of every 8 to 10 ticks, so ten dots drain
				// in about ten seconds.
				if(currentUpdateTime >= maxUpdateTime || currentStatus == MessageStatus.DuelEnd)
				{
					currentUpdateTime = 0;
					maxUpdateTime = randomValue.Next(minUpdateTime - 2, minUpdateTime + 2);
					
					updateString = updateString.Remove(updateString.Length - 1);
					addString += " ";
					
					message = new UpdateToastMessagePopup
					{
						Message = waitString,
						UpdateMessage = string.Format("{0}{1}{2}", updateString, GetAddString(currentUpdateTime), addString)
					};
					message.Dispatch();
				}
			}
			
			var endMessage = new UpdateToastMessagePopup
			{
				Message = waitString,
				UpdateMessage = string.Format("{0}{1}", updateString, addString)
			};
			endMessage.Dispatch();

			currentStatus = MessageStatus.EndWait;
		}

		private string GetAddString(int updateTick)
		{
			if(currentStatus == MessageStatus.DuelEnd)
				return string.Empty;
			
			// Cycles the two characters after the dots through blank, one dot and two dots; for
			// example, tick 4 gives ". ".
			switch(updateTick % 3)
			{
				case 0:
					return "  ";
				case 1:
					return ". ";
				case 2:
					return "..";
			}
			
			return "  ";
		}
		
		IEnumerator WaitTimeEnd(Action endAction)
		{
			// Polls every frame until the text coroutine reports EndWait, then runs the queued
			// result action.
			while (true)
			{
				if(currentStatus == MessageStatus.EndWait)
					break;

				yield return WaitFor.Update();
			}

			endAction();
		}
		
		[Handler]
		void OnHandle(DisableOpponentWaitMessage msg)
		{
			ChoreExtMethod.CancelIfNotOnStack(updateText);

			HideMessage();
		}
		
		#endregion Message

		#region Query

		[Handler]
		bool Handler(UpdateOpponentWaitingStatus msg)
		{
			if(currentStatus != MessageStatus.Disabled)
			{
				Action sendMessage = () =>
				{
					HideMessage();
					
					new ShowDuelResultMessage()
					{
						Result = msg.Result
					}.Dispatch();
				};
				
				// A concede, or an animation that has already finished, shows the result
				// immediately; otherwise DuelEnd speeds up the dot removal, and the result waits
				// for EndWait.
				if (currentStatus == MessageStatus.EndWait || msg.Result == PVPResult.Concede)
					sendMessage();
				else
				{
					currentStatus = MessageStatus.DuelEnd;

					waitTimeEnd = Chore.Create(WaitTimeEnd(sendMessage));
					waitTimeEnd.Execute();
				}
				
                return true;
            }

            // Returns false when no wait toast is active, leaving the result unhandled here.
            return false;
        }

		#endregion Query

		private void HideMessage()
		{
			var message = new HideToastMessagePopup
			{
				Message = waitString
			};
			message.Dispatch();
				
			currentStatus = MessageStatus.Disabled;
		}
	}
}
