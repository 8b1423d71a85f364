/*
 * Shows a leader card in compact view. OnInitialize binds the character, background, Fx root and
 * back side children and loads the compact Fx prefab. Set then hands the data to
 * CardViewLayout.Set, translates the alias name and turns the card face up.
 */
using ClientMV.UI;
using UnityEngine;
using UnityEngine.UI;

using EvtaRel.Data;

/// <summary>
/// 대장카드 레이아웃 (작은거)
/// </summary>
public class CardViewLeaderCompactLayout : CardViewLayout
{
	[Melvezo.SceneObject("./NameText")]
	private Text characterNameText;

	public override CardViewType ViewType
	{
		get { return CardViewType.Compact; }
	}

	protected override void OnInitialize()
	{
		SceneObject<Image>("Character", out CharacterImage);
		SceneObject<ResizableImage>("Character", out CharacterResize);
		SceneObject<Image>("BG", out BackgroundImage);
		SceneObject<ResizableImage>("BG", out BackgroundResize);

		SceneObject<Transform>("FxRoot", out FxRoot);
		SceneObject<Transform>("BackSide", out BackSide);

		Asset<Transform>("Prefabs/UI/Card/CARD_Compact_FX", ref FxPrefab);
	}

	public override void Set(CardData data, int level = 1, int aIPenaltyAddStatRatioAIPenalty = 0)
	{
		base.Set(data, level, 0);

		SetTranslate(characterNameText, data.currentAliasKey);

		// Every Set turns the card face up, whatever side it showed before.
		IsBackSide = false;
	}
}
