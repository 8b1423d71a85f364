/*
 * Sets up a scene for trying a card detail view with the gyroscope. Awake initializes the game
 * systems and data, attaches GyroscopeDetailCard to the card view and opens it. The ChangeCard
 * button shows a search box, and a ChangeCardCall message then hides it and, if it names a known
 * card, shows that card and opens the view again.
 */
using Melvezo;
using ClientMV;
using ClientMV.DebugMenu;
using ClientMV.DuelScene;
using EvtaRel.Data;
using UnityEngine;
using UnityEngine.UI;

internal partial class GyroscopeTestBootstrap : UnityEngine.MonoBehaviour
{
    public class ChangeCardCall : MessageBase { }

    /// <summary>
    /// 처음 시작시 호출되는 메서드.
    /// </summary>
    private void Awake()
    {
        //필수. SDK초기화및 각종매니저 초기화
        GameSystem.Initialize();
        GyroscopeManager.Enable();
        GameSystem.RegisterObject( this );

        //필수. 데이터 초기화
        DB.PreAssetBundleInit();
        // The pre-asset-bundle step runs before the post step.
        DB.PostAssetBundleInit();

        //이건 카드 오픈 관련
        cardSprite = GameObjectEx.Find<CardViewDetailLayout>( "CARD_Detail" );
        cardSprite.gameObject.AddComponent<GyroscopeDetailCard>();

        //이건 이펙트 지우는 용도
        GameObjectEx.Find<Transform>("FxRoot").ClearChildren();

        GameObjectEx.Find<Button>( "ChangeCard" ).onClick.AddListener( ChangeCard );

        searchBox = GameObjectEx.Find<SearchBox>("Canvas/CharacterSearch");

        Open();
    }

    private void ChangeCard()
    {
        searchBox.gameObject.SetActive( true );
        searchBox.InitCardSearchForGyroSetup();
    }

    private void Open()
    {
        var cmd = new GyroscopeDetailCard.Open( cardSprite.gameObject );
        cmd.Dispatch();
    }

    [Handler]
    private void OnHandle( ChangeCardCall msg )
    {
        searchBox.gameObject.SetActive( false );

        // An empty name, or one with no card data, only closes the search box.
        if ( msg.CardName.IsNullOrEmpty() )
        {
            return;
        }

        var cardData = DB.CardDataRepository.GetCardData( msg.CardName );
        if ( cardData == null )
            return; 

        cardSprite.Set( cardData, 1, 0, false, null );
        Open();
    }
}
