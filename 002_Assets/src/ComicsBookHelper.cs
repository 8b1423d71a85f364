using UnityEngine.UI;
using UnityEngine;
using ClientMV.Cutscene;
using Melvezo;

/// <summary>
/// 만화책을 Hover하기위해 모든 페이지를 활성화 하는 스크립트
/// </summary>
public class ComicsBookHelper : MonoBehaviour
{
	void Awake ()
	{
		// Passing true also finds inactive pages; properties update after all are active.
		var comicsPages = GetComponentsInChildren<ComicsPage>( true );
		foreach ( var page in comicsPages )
			page.SetActive( true );

		GlobalComicsPageProperties.UpdatePropertyValues();
	}
}
