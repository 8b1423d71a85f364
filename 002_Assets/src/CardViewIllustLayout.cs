/*
 * Plain illustration card layout that binds the character and background images and their resize
 * components, the effect root and the illustration effect prefab, and reports the Illust view
 * type.
 */
using EvtaRel.Data;
using Melvezo;
using UnityEngine;
using UnityEngine.UI;

public class CardViewIllustLayout : CardViewLayout
{
	public override CardViewType ViewType
	{
		get
		{
			return CardViewType.Illust;
		}
	}

	protected override void OnInitialize()
	{
		SceneObject("Character", out CharacterImage);
		SceneObject("Character", out CharacterResize);
		SceneObject("Background", out BackgroundImage);
		SceneObject("Background", out BackgroundResize);
		SceneObject("FxRoot", out FxRoot);
		Asset("Prefabs/UI/Card/CARD_Illust_FX", ref FxPrefab);
	}
}
