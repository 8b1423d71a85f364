using DG.Tweening;
using EvtaRel;
using EvtaRel.Data;
using IxmeZa;
using Melvezo;
using UnityEngine;

/// <summary>
/// 카드 한 장을 보여주는 뷰의 기반 클래스. (<see cref="CardViewImage"/>, <see cref="CardViewLayout"/>)
/// Awake 때 [SceneObject] 를 채우고 [Handler] 를 등록하며, OnDestroy 때 풉니다.
/// </summary>
public abstract class CardView : MonoBehaviour
{
	/// <summary>
	/// 블리츠 모드인지 묻습니다. 블리츠 모드를 여는 모듈이 true 로 답합니다.
	/// </summary>
	public class IsBlitzMode : QueryBase
	{
	}

	private readonly InjectionHelper injectionHelper = new InjectionHelper();

	private bool initialized;

	/// <summary>
	/// 뷰의 종류 (Hand, Compact, Detail, ...)
	/// </summary>
	public abstract CardViewType ViewType { get; }

	/// <summary>
	/// 카드를 흑백으로 보여줄지 여부
	/// </summary>
	public abstract bool IsGrayscale { get; set; }

	/// <summary>
	/// 카드 뒷면을 보여줄지 여부
	/// </summary>
	public abstract bool IsBackSide { get; set; }

	public abstract bool VisibleShadow { get; set; }

	public abstract bool VisibleGlow { get; set; }

	/// <summary>
	/// 상대가 본 내 카드 표시
	/// </summary>
	public abstract bool VisibleWatchMarker { get; set; }

	protected virtual void Awake()
	{
		// object 로 넘겨 파생 타입의 [SceneObject] 까지 채웁니다.
		injectionHelper.Fill((object)this);
		GameSystem.RegisterObject(this);
		Initialize();
	}

	protected virtual void OnDestroy()
	{
		GameSystem.UnregisterObject(this);
		injectionHelper.Clear((object)this);
	}

	/// <summary>
	/// 처음 한 번만 <see cref="OnInitialize"/> 를 부릅니다. Awake 전에 Set 이 불려도 자식들을 찾아 둡니다.
	/// </summary>
	protected void Initialize()
	{
		if (initialized)
			return;

		initialized = true;
		OnInitialize();
	}

	/// <summary>
	/// 뷰가 쓰는 자식 오브젝트를 찾습니다.
	/// </summary>
	protected virtual void OnInitialize()
	{
	}

	/// <summary>
	/// 보여줄 카드를 설정합니다.
	/// </summary>
	public abstract void Set(CardData data, int level = 1, int aIPenaltyAddStatRatioAIPenalty = 0);

	/// <summary>
	/// Glow 를 깜빡입니다. syncTime 으로 다른 카드와 깜빡임을 맞춥니다.
	/// </summary>
	public virtual void SetFade(float glowDuration, Ease glowEase, float syncTime = 0f)
	{
	}

	/// <summary>
	/// 보여주고 있는 카드의 이름과 레벨
	/// </summary>
	public abstract CardInfo GetCardInfo();

	/// <summary>
	/// 카드 그림 속 캐릭터 얼굴의 월드 위치 (말풍선이 가리킵니다). 얼굴 기준점(FacePivot)이 없는 뷰는 카드의 위치.
	/// </summary>
	public virtual Vector3 GetFaceWorldPosition()
	{
		var facePivot = transform.FindChildByName("FacePivot");
		return facePivot != null ? facePivot.position : transform.position;
	}
}
