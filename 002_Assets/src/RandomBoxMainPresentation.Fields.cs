using ClientMV;
using ClientMV.UI.MainMenu;
using ClientMV.UI.Modal;
using ClientMV.UI.Shop;
using Melvezo;
using System.Collections.Generic;
using UnityEngine;

// RandomBoxMainPresentation 의 필드 (RandomBoxModule 과 같은 상태, 같은 연출 객체)
public partial class RandomBoxMainPresentation {
    /// <summary>
    /// Card-screen input states: a press moves Default to Pushed, a drag start moves Pushed to
    /// Drag, and a click or release goes back to Default.
    /// </summary>
    private enum RandomBoxEventState {
        Default,
        Pushed,
        Drag
    }

    [Injection]
    private ModalModule modalModule = null;
    [Injection]
    private MainUIModule mainUi = null;

    /// <summary>
    /// Captured in Reset before the main menu is hidden, so EndPresentation can put the menu back
    /// as it was.
    /// </summary>
    private State mainMenuState;
    private Camera gameCamera;
    private RandomBoxComponent boxComponent;
    private RandomBoxPresentationData boxData;
    private RandomBoxPresentationBase controller;
    private GameObject lensFlare;
    /// <summary>
    /// True from Setup until StartPresentation; SafeEnd uses it to tell an interrupted setup from
    /// an interrupted run.
    /// </summary>
    private bool isSetup;
    private FSM<RandomBoxEventState> randomBoxEventFSM = new FSM<RandomBoxEventState>();

    // 카드 이름별로 이번 상자에서 나온 장 수 (카드를 열 때마다 RandomBoxItemController 가 줄입니다)
    public Dictionary<string, int> CardCounts {
        get;
        private set;
    }
}
