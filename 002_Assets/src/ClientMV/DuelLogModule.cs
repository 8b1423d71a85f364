/*
 * Keeps the text log of a duel and shows it in a scrollable panel opened and closed by a button.
 * Handlers for battle logs, turn changes, battle-line attacks and card swaps build Korean text and
 * append it to DuelLogList. AddLogText also places each of these as a new Text object at the top
 * of the content. RecordDuelLog messages are only stored, not shown. Card names are translated
 * through each card's current alias key.
 */
using System.Collections.Generic;
using EvtaRel;
using IxmeZa;
using UnityEngine;
using UnityEngine.UI;
using Melvezo;
using ClientMV.Presentation;
using EvtaRel.Data;
using static ClientMV.Data.DB;

namespace ClientMV
{
	internal class DuelLogModule : Module
	{
		#region Fields

		/// <summary>
		/// Holds every entry in arrival order with the newest last, while the panel lists the
		/// newest first.
		/// </summary>
		public List<DuelLogText> DuelLogList { get; private set; }
		/// <summary>
		/// Filled from the scene by path; OnRegistered dereferences these, so they need to be set
		/// before it runs.
		/// </summary>
		[SceneObject("DuelLogCanvas/ScrollView")]
		GameObject scrollView = null;
		[SceneObject("DuelLogCanvas/ScrollView/Content")]
		Transform content = null;
		/// <summary>
		/// Template that is instantiated and activated for each shown log line.
		/// </summary>
		[SceneObject("DuelLogCanvas/LogText")]
		GameObject textGameObject = null;
		[SceneObject("DuelLogCanvas/ToggleDuelLogButton")]
		GameObject toggleDuelLogButton = null;
		[SceneObject("DuelLogCanvas/Button_Back")]
		GameObject backButton = null;
		[SceneObject("DuelLogCanvas/Text_Title")]
		GameObject titleText = null;

		readonly string myTurnColor = "#2097EF";
		readonly string opponentTurnColor = "#FF3600";
		#endregion

		public override void OnRegistered()
		{
			DuelLogList = new List<DuelLogText>();

			// The panel starts hidden, while its toggle button is shown.
			SetActiveLogWindow(false);
			toggleDuelLogButton.SetActive(true);
		}

		private void SetActiveLogWindow(bool isActive)
		{
			scrollView.SetActive(isActive);
			backButton.SetActive(isActive);
			titleText.SetActive(isActive);
		}

		#region LogMessages

		public class RecordDuelLog: MessageBase
		{
			public PlayerNo PlayerNo { get; set; }

			public string LogMessage { get; set; }
		}		

		[Handler]
		private void OnHandle(RecordDuelLog message)
		{
			// Stored only: no Text object is made, so these entries appear in DuelLogList but not
			// in the panel.
			var duelLogText = new DuelLogText(message.PlayerNo, message.LogMessage);

			DuelLogList.Add(duelLogText);
		}

		[Handler]
		private void OnHandle(ShowBattleLog msg)
		{
			AddLogText(PlayerNo.Neutral, msg.BattleLogText);
		}

		[Handler]
		private void OnHandle(SetTurnSideMessage msg)
		{
			string color = msg.IsMyTurn ? myTurnColor : opponentTurnColor;
			string message = msg.IsMyTurn ? "나의 차례 시작" : "상대방의 차례 시작";

			// Rich-text color marks the turn side: the blue value for the player's own turn and
			// the orange-red value for the opponent.
			string logText = $"<color={color}>{message}</color>\n";
			AddLogText(PlayerNo.Neutral, logText);
		}

		[Handler]
		private void OnHandle(RecordBattleLineAttackDuelLogMessage msg)
		{
			var characterNameList = msg.CharacterNameList;
			var characterNamesInText = CreateTranslatedNameList(characterNameList);
			// The damage wording depends on IsMyLeader: dealt for the local leader, taken
			// otherwise.
			var damageMessage = msg.IsMyLeader ? $"{msg.Damage}의 피해를 주었다!" : $"{msg.Damage}의 피해를 입었다!";
			var text = $"{characterNamesInText}의 {characterNameList.Count}인 배틀라인 공격! {damageMessage}";

			AddLogText(msg.PlayerNo, text);
		}

		[Handler]
		private void OnHandle(RecordDiscardDuelLogMessage msg)
		{
			var characterNameList = msg.CharacterNameList;
			string text;

			// Drawn card names are shown only when the swap is visualized or belongs to the local
			// leader; otherwise only the fact of a swap is logged.
			if (msg.IsVisualized || msg.IsMyLeader)
			{
				string characterNamesInText = CreateTranslatedNameList(characterNameList);
				text = msg.IsMyLeader ?
					$"내가 카드를 교체하여 {characterNamesInText} 드로우했다." :
					$"상대방이 카드를 교체하여 {characterNamesInText} 드로우했다.";
			}
			else
			{
				text = $"상대방이 카드를 교체했다.";
			}

			AddLogText(msg.PlayerNo, text);
		}

		[Handler("ToggleDuelLog")]
		private void OnHandleDuelLogButton(MVUIInputModule.MVUIClick msg)
		{
			// Visibility is read from the scroll view alone, and the back button and title are
			// switched along with it.
			var isActive = scrollView.transform.GetActiveSelf();

			if (isActive)
			{
				SetActiveLogWindow(false);
			}
			else
			{
				SetActiveLogWindow(true);
				ScrollRect scrollRect = scrollView.GetComponent<ScrollRect>();
				// A value of 1 scrolls to the top, where AddTextComponent places the newest line.
				scrollRect.verticalScrollbar.value = 1f;
			}
		}

		private void AddLogText(PlayerNo playerNo, string text)
		{
			var duelLogText = new DuelLogText(playerNo, text);

			DuelLogList.Add(duelLogText);
			AddTextComponent(duelLogText.LogMessage);
		}

		private void AddTextComponent(string text)
		{
			var textGameObj = GameObject.Instantiate(textGameObject, content);
			// Sibling index 0 puts the new line first in the content.
			textGameObj.transform.SetSiblingIndex(0);

			Text log = textGameObj.GetComponent<Text>();
			log.text = text;

			textGameObj.SetActive(true);
		}


		/// <summary>
		/// Names A and B give "[ A, B ]". An empty list gives "[ " with no closing bracket.
		/// </summary>
		private static string CreateTranslatedNameList(List<string> nameList)
		{
			var text = "[ ";
			for (var i = 0; i < nameList.Count; ++i)
			{
				var translatedName = GetTranslatedName(nameList[i]);
				if (i == nameList.Count - 1)
				{
					text += $"{translatedName} ]";
				}
				else
				{
					text += $"{translatedName}, ";
				}
			}

			return text;
		}

        private static string GetTranslatedName(string cardName)
        {
            var cardData = GetCardData(cardName);
            return TranslateText(cardData.currentAliasKey);
        }

        private static CardData GetCardData(string cardName)
        {
            return CardDataRepository.GetCardData(cardName);
        }

        private static string TranslateText(string key)
        {
            return LocalizationDataRepository.TranslateText(key);
        }

		#endregion
	}
}
