/*
 * Filters a list of localized card or character names as the user types and runs a debug action
 * for the chosen name. Each Init method loads a name list, sets onClickCallback to its own action
 * and pushes the full list to the scroll view's AddCharacterSearchBoxContent. OnInputBoxChanged
 * then narrows that list with a substring match that ignores case and spaces. cardNames is only
 * assigned in the Init methods, so one of them must run before the text changes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using static ClientMV.Data.DB;
using Melvezo;
using EvtaRel;
using ClientMV.Localization;
using EvtaRel.Duel.Action;

namespace ClientMV.DebugMenu
{
	class SearchBox : MonoBehaviour
	{
		[SerializeField] private InputField inputField = null;
		[SerializeField] private GameObject scrollView = null;
		private List<string> cardNames;
		private List<string> searchResult;
		private Action<string> onClickCallback;
        private PlayerNo targetPlayerNo;
		
		void Start()
		{
			// The text is cleared before the listener is attached, so OnInputBoxChanged does not
			// run here before searchResult exists.
			Reset();
			inputField.onValueChanged.AddListener(OnInputBoxChanged);
			searchResult = new List<string>();
		}

        // 디버그 목적으로 캐릭터 및 기타카드 설정을 용이하게 하기 위해 입력창에서 엔터를 치면 가장 첫번째 목록이 설정되게끔 함.
        private void Update()
        {
            // searchResult is only refilled for non-empty text, so the text check stops a stale
            // result from an earlier query being picked after the field is cleared.
            if (Input.GetKeyDown(KeyCode.Return) && !inputField.isFocused && inputField.text != string.Empty && searchResult.Count > 0)
            {
                onClickCallback(searchResult[0]);
            }
        }

		public void InitCharacterSearch(PlayerNo playerNo)
		{
            targetPlayerNo = playerNo;

            cardNames = CardDataRepository.GetAllLocalizedCharacterCardNames();

			onClickCallback = (string cardName) =>
			{
				// Only the part after the last colon is sent, e.g. "A:B" gives "B". A name without
				// a colon is used whole.
				string targetCharacterName = cardName.Split(new Char[] {':'}).Last();
				DebugMenuMessage msg = new DebugMenuMessage();
                msg.Player = targetPlayerNo;
                msg.InputName = targetCharacterName;
				msg.Dispatch("SetCharacterName");
			};
			
			scrollView.GetComponent<AddCharacterSearchBoxContent>().UpdateNames(cardNames, onClickCallback);
			SetFocusToInputField();
			// Only character search reapplies the current text to the new list. The card variants
			// show the full list until the text next changes.
			OnInputBoxChanged(inputField.text);
		}
		
		public void InitCardSearch(PlayerNo playerNo)
		{
			cardNames = CardDataRepository.GetAllLocalizedCardNames();

			// playerNo is captured by the lambda here, while character search keeps it in the
			// targetPlayerNo field.
			onClickCallback = (string cardName) =>
			{
				string targetCardName = cardName.Split(new Char[] {':'}).Last();
				new DebugMenuMessage().Dispatch("CloseMenu");
				DuelModule duelModule = GameSystem.FindModule<DuelModule>();
				duelModule.AddDuelAction(new AddHandCardScript(playerNo, targetCardName, 1, true));
			};
			
			scrollView.GetComponent<AddCharacterSearchBoxContent>().UpdateNames(cardNames, onClickCallback);
			SetFocusToInputField();
		}

        public void InitCardSearchForGyroSetup()
        {
            cardNames = CardDataRepository.GetAllLocalizedCardNames();

            onClickCallback = (string cardName) =>
            {
                string targetCardName = cardName.Split(new Char[] { ':' }).Last();
                GyroscopeTestBootstrap.ChangeCardCall cmd = new GyroscopeTestBootstrap.ChangeCardCall();
                cmd.CardName = targetCardName;
                cmd.Dispatch();
            };

            scrollView.GetComponent<AddCharacterSearchBoxContent>().UpdateNames(cardNames, onClickCallback);
            SetFocusToInputField();
        }

        public void OnInputBoxChanged(string inputText)
		{
			if (!scrollView.activeSelf)
			{
				scrollView.SetActive(true);
			}
			
			if (inputText == string.Empty)
			{
				// Empty input shows every name but leaves searchResult as it was.
				scrollView.GetComponent<AddCharacterSearchBoxContent>().UpdateNames(cardNames, onClickCallback);
			}
			else
			{
				// Input "ab c" becomes "ABC" and matches "Xab Cd", which is normalized to "XABCD".
				string text = inputText.ToUpper();
                //공백 무시 및 대문자 처리
                text = text.Replace(" ", string.Empty);

				searchResult.Clear();
				
				foreach (string name in cardNames)
				{
					if (name.ToUpper().Replace(" ", string.Empty).Contains(text))
					{
						searchResult.Add(name);
					}
				}
				scrollView.GetComponent<AddCharacterSearchBoxContent>().UpdateNames(searchResult, onClickCallback);
			}
		}
		
		public void Reset()
		{
			inputField.text = string.Empty;
		}

		private void SetFocusToInputField()
		{
			EventSystem.current.SetSelectedGameObject(inputField.gameObject);
			// Selection alone does not start editing, so a synthetic pointer click activates the
			// field and typing goes straight into it.
			inputField.OnPointerClick(new PointerEventData(EventSystem.current));
		}
	}
}
