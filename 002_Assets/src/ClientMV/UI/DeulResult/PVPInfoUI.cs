/*
 * Shows play time and both player names on the PVP result panel, and opens the opponent's deck in
 * a DeckInfoPopup on click. Awake hides the panel until DuelResultUI calls Initialize, which also
 * stores the deck the popup receives.
 */
using System;
using ClientMV.UI;
using ClientMV.Localization;
using Melvezo;
using IxmeZa;
using UnityEngine.UI;
using EvtaRel;

namespace ClientMV.UI.DeulResult
{
  public class PVPInfoUI : MVUIPartBehaviour
  {
    [SceneObject("./PlayTime/Text")]
    private Text playTimeText;

    [SceneObject("./OpponentName/NameText")]
    private Text OpponentNameText;

    [SceneObject("./MyName/NameText")]
    private Text myNameText;

    [SceneObject("./OpponentDeckButton")]
    private Button opponentDeckButton;

    // PopUp에 전달하기 위해 저장
    private DeckInfo opponentDeckInfo;

    public bool Interactable
    {
      get
      {
        return opponentDeckButton.interactable;
      }

      set
      {
        opponentDeckButton.interactable = value;
      }
    }

    protected override void Awake()
    {
      base.Awake();

      opponentDeckButton.onClick.AddListener(() =>
      {
        var message = new DeckInfoPopup.Show();
        message.DeckInfo = this.opponentDeckInfo;
        message.Dispatch();
      });
      gameObject.SetActive(false);
    }

    public void Initialize(TimeSpan playTime, string myName, string OpponentName, DeckInfo opponentDeckInfo)
    {
      gameObject.SetActive(true);

      // Minutes is the 0 to 59 component and neither value is zero-padded, so 65 seconds prints
      // "PLAY TIME 1:5" and whole hours are not shown.
      playTimeText.CheckDefaultFont().text = string.Format("PLAY TIME {0}:{1}", playTime.Minutes, playTime.Seconds);
      myNameText.CheckDefaultFont().text = myName;
      OpponentNameText.CheckDefaultFont().text = OpponentName;
      this.opponentDeckInfo = opponentDeckInfo;
    }
  }
}
