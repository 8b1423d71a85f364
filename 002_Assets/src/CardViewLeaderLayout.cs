using UnityEngine;
using UnityEngine.UI;

using EvtaRel.Data;
using ClientMV.AssetBundle;

/// <summary>
/// 대장카드 레이아웃
/// </summary>
public class CardViewLeaderLayout : CardViewLayout
{
	/// <summary>
	/// SummonMissionPanel에서 사용하기 위한 플래그. 이 외에서 활성화 할 필요는 없음, 기본적으로 비활성화입니다.
	/// </summary>
	[SerializeField]
	private bool useFX;

	public override CardViewType ViewType
	{
		get { return CardViewType.Leader; }
	}

	/// <summary>
	/// Only AddFx calls made after a change are affected; effects already added stay.
	/// </summary>
	public bool UseFX
	{
		get { return useFX; }
		set { useFX = value; }
	}

	/// <summary>
	/// CharacterImage must carry a RemapImage, or setting UseCropEdge below throws.
	/// </summary>
	protected override void OnInitialize()
	{
		SceneObject<Image>("Character", out CharacterImage);
		SceneObject<ResizableImage>("Character", out CharacterResize);
		SceneObject<Image>("Background", out BackgroundImage);
		SceneObject<ResizableImage>("Background", out BackgroundResize);

		SceneObject<Transform>("FxRoot", out FxRoot);

		Asset<Transform>("Prefabs/UI/Card/CARD_Leader_FX", ref FxPrefab);

		// 뷰 프리팹이 상세보기의 프리팹과 그림자를 담당하는 Scale이 다르기 때문에 상세보기 등에서 크롭된 이미지를 싱크하여 사용하기 위해 설정합니다.
		CharacterImage.GetComponent<RemapImage>().UseCropEdge = true;
	}

	/// <summary>
	/// Unlike the compact layout, this passes the penalty ratio through to base.Set.
	/// </summary>
	public override void Set(CardData data, int level = 1, int aIPenaltyAddStatRatioAIPenalty = 0)
	{
		base.Set(data, level, aIPenaltyAddStatRatioAIPenalty);

		// 대장 카드의 경우 카드의 프레임만 사용합니다.
		BackgroundImage.gameObject.SetActive(false);
	}

	/// <summary>
	/// Returns -1 and adds nothing while useFX is false, which is the default.
	/// </summary>
	public override int AddFx(string path, BlendMode blendMode, Vector3 offset, Vector2 scale, float displacement,
		bool isAttached)
	{
		// SummonMissionPanel에서 사용되는 대장카드 레이아웃입니다.
		if (useFX)
			return base.AddFx(path, blendMode, offset, scale, displacement, isAttached);

		return -1;
	}
}
