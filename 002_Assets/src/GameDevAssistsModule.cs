/*
 * Dev support module with two parts. A key table maps each key to one callback, and while
 * IsEnabled is true, Update calls the callback of every registered key pressed in that frame. A
 * state-switch handler acts once, on the first switch from None to MainMenu. It reads the
 * StartFrom config value and jumps straight to an AI practice duel or the deck editor.
 */
using System.Collections.Generic;
using ClientMV;
using UnityEngine;
using Melvezo;

/// <summary>
/// 테스트 시간 단축을 위한 개발 환경 지원이 제공되는 모델
/// </summary>
public class GameDevAssistsModule : Module
{
    #region 개발 환경 지원 제공
    private Dictionary<KeyCode, Callback> service = new Dictionary<KeyCode, Callback>();

    public override void OnRegistered()
    {
    }

    /// <summary>
    /// 입력에 대응되는 콜백이 있으면 콜백을 호출.
    /// </summary>
    public override void Update()
    {
        // anyKeyDown is checked first, so the table is scanned only on frames with a new key
        // press.
        if (IsEnabled && Input.anyKeyDown)
        {
            foreach (var pair in service)
            {
                if (Input.GetKeyDown(pair.Key))
                {
                    pair.Value();
                }
            }
        }
    }

    public delegate void Callback();

    /// <summary>
    /// A key keeps its first callback; registering it again returns false and leaves the table
    /// unchanged.
    /// </summary>
    public bool Register(KeyCode k, Callback c)
    {
        if (service.ContainsKey(k))
        {
            Debug.Log("Key " + k + " is alleady registered");
            return false;
        }
        service[k] = c;
        return true;
    }

    public bool Unregister(KeyCode k)
    {
        if (service.ContainsKey(k))
        {
            service.Remove(k);
            return true;
        }
        Debug.Log("Key " + k + " is not registerd");
        return false;
    }

    /// <summary>
    /// Defaults to false, so registered keys do nothing until it is set.
    /// </summary>
    public bool IsEnabled { set; get; }

    #endregion 개발 환경 지원 제공

    #region 자동 테스트를 위한 프로토타입

    /// <summary>
    /// 아직 테스트해보지는 않았지만 어지간한 자동화가 가능하도록 일반화됨.
    /// 구현법 : 프로액션의 Unit을 제작해주면 Action으로도 사용할 수 있을 것으로 기대됨.
    /// </summary>
    [Handler(HandlerPriority.Initial)]
    public bool OnStateChanged(MVStateModule.SwitchToState msg)
    {
        // lastState changes only here, so once the first MainMenu switch is handled, this branch
        // never runs again.
        if (lastState == MVStateModule.State.None &&
            msg.State == MVStateModule.State.MainMenu)
        {
            lastState = msg.State;
            var startFrom = Melvezo.GameSystem.Config.Get("StartFrom");

            if (startFrom != null)
            {
                switch (startFrom)
                {
                    case "AIPractice":
                        ClientMV.DuelScene.DuelFactory.CreateDuel(0);
                        return true;

                    case "DeckEditor":
                        var m = new MVStateModule.SwitchToState(
                            MVStateModule.State.DeckEditor);
                        m.Dispatch();
                        return true;
                }
            }
        }
        return false;
    }

    private MVStateModule.State lastState = MVStateModule.State.None; 

    #endregion 자동 테스트를 위한 프로토타입
}
