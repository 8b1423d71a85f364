/*
 * Scene bootstrap for trying gyroscope card tilt. Awake sets up the game system, the gyroscope and
 * the card database, then shows a card detail view with a GyroscopeDetailCard attached. The
 * ChangeCard button opens a card search, and a ChangeCardCall message hides the search and, for a
 * known card name, redraws and reopens the card.
 */
using UnityEngine;
using ClientMV.DuelScene;
using UnityEngine.UI;
using ClientMV.DebugMenu;
using Melvezo;
using EvtaRel.Data;
using ClientMV.Data;
using ClientMV;

class GyroscopeTestBootstrap : MonoBehaviour
{
    private void Awake()
    {
        GameSystem.Initialize();
        GyroscopeManager.Enable();
        // Registering here is what lets the [Handler] method receive ChangeCardCall messages.
        GameSystem.RegisterObject(this);

        DB.PreAssetBundleInit();
        DB.PostAssetBundleInit();

        cardSprite = GameObjectEx.Find<CardViewDetailLayout>("CARD_Detail");
        cardSprite.gameObject.AddComponent<GyroscopeDetailCard>();
        var effectRoot = GameObjectEx.Find<Transform>("FxRoot");
        effectRoot.ClearChildren();


        Button changeCardButton = GameObjectEx.Find<Button>("ChangeCard");
        changeCardButton.onClick.AddListener(ChangeCard);

        searchBox = GameObjectEx.Find<SearchBox>("Canvas/CharacterSearch");
        Open();
    }

    private void ChangeCard()
    {
        searchBox.gameObject.SetActive(true);
        searchBox.InitCardSearchForGyroSetup();
    }

    private void Open()
    {
        new GyroscopeDetailCard.Open(cardSprite.gameObject).Dispatch();
    }

    [Handler]
    private void OnHandle(ChangeCardCall msg)
    {
        searchBox.gameObject.SetActive(false);
        // An empty name or unknown card only closes the search box and leaves the current card
        // shown.
        if (msg.CardName.IsNullOrEmpty())
            return;
        var card = DB.CardDataRepository.GetCardData(msg.CardName);
        if (card == null)
            return;
        cardSprite.Set(card, 1, 0);
        Open();
    }



    SearchBox searchBox;
    CardViewDetailLayout cardSprite;
    public class ChangeCardCall : MessageBase
    {
        public string CardName;
    }
}
