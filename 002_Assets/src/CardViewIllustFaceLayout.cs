/*
 * Illustration card layout with a movable face pivot whose position is stored in the character
 * image's own space, normalized by the current character offset and scale. The FacePosition setter
 * maps a stored point to the pivot's anchored position as scale*value+offset, and the getter
 * inverts that. For example, with scale 2 and offset 10, a value of 5 places the pivot at 20, and
 * the getter reads back (20-10)/2 = 5. SetFaceData loads the saved point for the card, and
 * GetFaceData packages the current point for saving.
 */
using static ClientMV.Data.DB;
using EvtaRel.Data;
using Melvezo;
using UnityEngine;
using UnityEngine.UI;

[ExecuteInEditMode]
public class CardViewIllustFaceLayout : CardViewLayout
{
	protected RectTransform FacePivot;

	protected Vector2 originalFacePosition;

	public override CardViewType ViewType
	{
		get
		{
			return CardViewType.Illust;
		}
	}

	public Vector2 FacePosition
	{
		get
		{
			Vector2 anchoredPosition = FacePivot.anchoredPosition;
			return new Vector2((anchoredPosition.x - CharacterOffset.x) / CharacterScale.x, (FacePivot.anchoredPosition.y - CharacterOffset.y) / CharacterScale.y);
		}
		set
		{
			FacePivot.anchoredPosition = new Vector2(CharacterScale.x * value.x + CharacterOffset.x, CharacterScale.y * value.y + CharacterOffset.y);
		}
	}

	protected override void OnInitialize()
	{
		SceneObject("Character", out CharacterImage);
		SceneObject("Character", out CharacterResize);
		SceneObject("Background", out BackgroundImage);
		SceneObject("Background", out BackgroundResize);
		SceneObject("FxRoot", out FxRoot);
		SceneObject("FacePivot", out FacePivot);
		Asset("Prefabs/UI/Card/CARD_Illust_FX", ref FxPrefab);
	}

	public override void Set(CardData data, int level = 1, int aIPenaltyAddStatRatioAIPenalty = 0)
	{
		base.Set(data, level);
		SetFaceData(data);
	}

	public void SetFaceData(CardData data)
	{
		// The loaded face point is kept as the original so that UpdateFaceData can place the pivot
		// again after the character's offset or scale changes.
		originalFacePosition = CardDataRepository.FindCardViewFaceData(data.name).FacePosition.ToVector2();
		FacePosition = originalFacePosition;
	}

	public void UpdateFaceData()
	{
		// The pivot is placed again from the original point with the current scale and offset.
		// Reading FacePosition back then gives that same point while both scale components are
		// nonzero.
		FacePivot.anchoredPosition = new Vector2(originalFacePosition.x * CharacterScale.x + CharacterOffset.x, originalFacePosition.y * CharacterScale.y + CharacterOffset.y);
		originalFacePosition = FacePosition;
	}

	public CardViewFaceData GetFaceData()
	{
		return new CardViewFaceData(Data.name, (PointF)FacePosition);
	}
}
