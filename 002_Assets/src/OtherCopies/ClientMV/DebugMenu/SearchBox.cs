using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Collections.Generic;
using Melvezo;
using ClientMV.Localization;
using System.Linq;
using static ClientMV.Data.DB;

namespace ClientMV.DebugMenu
{
    partial class SearchBox : MonoBehaviour
    {
        /// <summary>
        /// Reset runs before the listener is added, so clearing the text does not trigger a search
        /// before searchResult exists.
        /// </summary>
        void Start()
        {
            // 초기화
            Reset();
            // 인풋박스
            inputField.onValueChanged.AddListener(OnInputBoxChanged);
            // 서치 결과
            searchResult = new List<string>();
        }

        void Update()
        {
            // Enter picks the first result, but only while the input field is not focused.
            if (Input.GetKeyDown(KeyCode.Return) && !inputField.isFocused)
            {
                // Empty text is excluded because the empty-input branch leaves searchResult
                // untouched, possibly holding stale entries.
                if (inputField.text != "" && searchResult.Count > 0)
                    onClickCallback(searchResult[0]);
            }
        }

        // 인포인트에 변화가 일어났을 때의 콜백이다.
        public void OnInputBoxChanged(string inputText)
        {
            // 인풋박스가 비어있지 않을 때 스크롤뷰를 즉시 보여준다 
            // text = ""일 때도 보여야 한다. 즉 이곳에 들어오는 기준은 포커스가 생겼을 때이지 인풋박스에 어떤 텍스트인가는 무관
            if (scrollView.activeSelf == false)
                scrollView.SetActive(true);

            // Empty input shows the full name list.
            if (inputText == "")
            {
                scrollView.GetComponent<AddCharacterSearchBoxContent>().UpdateNames(cardNames, onClickCallback);
                return;
            } 
            // 소문자를 대문자로 바꾸어주고
            string refactoredInputText = inputText.ToUpper();
            // 띄어쓰기 분별해준다. 대문자로
            refactoredInputText = refactoredInputText.Replace(" ", "");
            // 서치 결과 리셋
            searchResult.Clear();

            // searchResult 갱신
            foreach(var cardName in cardNames)
            {
                // Matching ignores case and spaces, so "fire ball" matches "FireBall".
                if(cardName.ToUpper().Replace(" ", "").Contains(refactoredInputText))
                    searchResult.Add(cardName);
            }

            scrollView.GetComponent<AddCharacterSearchBoxContent>().UpdateNames(searchResult, onClickCallback);
        }

        public void Reset()
        {
            inputField.text = "";
        }

        // 캐릭터서치바 등장 후 InputField을 fcous 상태로 바꾸기 위한 메소드 
        private void SetFocusToInputField()
        {
            // select the
            EventSystem.current.SetSelectedGameObject(inputField.gameObject, null);
            // simulate the pointerclick
            inputField.OnPointerClick(new PointerEventData(EventSystem.current));
        }

        public void InitCharacterSearch(EvtaRel.PlayerNo playerNo)
        {
            targetPlayerNo = playerNo;
            // The callback reads targetPlayerNo when clicked, not when it was created.
            cardNames = CardDataRepository.GetAllLocalizedCharacterCardNames();
            onClickCallback = (string cardName) =>
            {
                // Names may carry a "category:" prefix. Last keeps the text after the final colon,
                // and a name with no colon passes through unchanged.
                var cardNameWithoutCategory = cardName.Split(':').Last();
                var debugMenuChangeCharacterMessage = new DebugMenuMessage
                {
                    Player = targetPlayerNo,
                    InputName = cardNameWithoutCategory
                };
                debugMenuChangeCharacterMessage.Dispatch("SetCharacterName");
                return;
            };
            scrollView.GetComponent<AddCharacterSearchBoxContent>().UpdateNames(cardNames, onClickCallback);
            // Focus is set before the scroll view and list are refreshed for the current text.
            SetFocusToInputField();
            // 초기화는 서치박스가 켜진 상태에서, 파라미터는 클릭할 때 필요하니까 이벤트 등록할 때 넘긴다.
            OnInputBoxChanged(inputField.text);
        }

        // UI 버튼에 연결되는 함수도 결국 이벤트 핸들러이다
        public void InitCardSearch(EvtaRel.PlayerNo playerNo)
        {
            cardNames = CardDataRepository.GetAllLocalizedCardNames();
            onClickCallback = (string cardName) =>
            {
                var cardNameWithoutCategory = cardName.Split(':').Last();

                var debugMenuCloseMessage = new DebugMenuMessage();
                // The menu closes before the hand-card action is queued.
                debugMenuCloseMessage.Dispatch("CloseMenu");

                var debugManager = GameSystem.FindModule<DuelModule>();

                // 메세지를 보내서 실행하기 보다는 디버그 매니저를 로드해서 명령을 실행하는 방식으로 또 바꾸었다. 그리고 이게 가장 좋은 방법 같다
                debugManager.AddDuelAction(new EvtaRel.Duel.Action.AddHandCardScript(playerNo, cardNameWithoutCategory, 1, true));
            };
            scrollView.GetComponent<AddCharacterSearchBoxContent>().UpdateNames(cardNames, onClickCallback);
            SetFocusToInputField();
        }

        public void InitCardSearchForGyroSetup()
        {
            // set the variable
            cardNames = CardDataRepository.GetAllLocalizedCardNames();
            onClickCallback = (string cardName) =>
            {
                var cardNameWithoutCategory = cardName.Split(':').Last();

                // Ui Object가 변경 카드 이름을 체크할 수 있도록, GyroscopeTestBootstarp로 메시지를 보낸다.
                var gyroSetupMessage = new GyroscopeTestBootstrap.ChangeCardCall
                {
                    CardName = cardNameWithoutCategory
                };
                gyroSetupMessage.Dispatch();
            };
            scrollView.GetComponent<AddCharacterSearchBoxContent>().UpdateNames(cardNames, onClickCallback);
            SetFocusToInputField();
        }
    }
}
