using static ClientMV.Data.DB;
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

using Melvezo;


using ClientMV.Localization;
using ClientMV.AssetBundle;

using EvtaRel;
using EvtaRel.Data;

using IxmeZa;

/// <summary>
/// 카드의 비주얼 레이아웃
/// CardViewLayout, CardViewLeaderDetailLayout 등의 기반 클래스, 기능은 여기에 구현합니다.
/// </summary>
public abstract class CardViewLayout : CardView
{
	/// <summary>
	/// 카드내부 캐릭터
	/// </summary>
	protected Image CharacterImage;
	protected ResizableImage CharacterResize;

	/// <summary>
	/// 위임 카드 표시 UI
	/// </summary>
	protected Image ActionImage;

	/// <summary>
	/// 카드내 배경 이미지
	/// </summary>
	protected Image BackgroundImage;
	protected ResizableImage BackgroundResize;

	/// <summary>
	/// 카드효과를 표현할 Fx 루트 Transform
	/// </summary>
	protected Transform FxRoot;

	/// <summary>
	/// 카드 Fx를 표현할 Prefab
	/// </summary>
	protected Transform FxPrefab;

	/// <summary>
	/// 카드 뒷면
	/// </summary>
	protected Transform BackSide;

	/// <summary>
	/// 카드 그림자
	/// </summary>
	protected Image ShadowImage;

	/// <summary>
	/// 카드 Glow
	/// </summary>
	protected Image GlowImage;

	/// <summary>
	/// 레이아웃에 설정된 CardData. 초기화 전까지 null임
	/// </summary>
	protected CardData Data;

	/// <summary>
	/// 레이아웃에 설정된 ViewData. 초기화하지 않은 레이아웃에게는 의미가 없는 값임. RuntimeData를 의미
	/// </summary>
	protected CardViewData ViewData;
	protected int Level;

	/// <summary>
	/// 카드레이아웃의 파티클이 저장되어 있는 리스트
	/// </summary>
	[NonSerialized]
	protected List<ICardViewFx> fxList;

	/// <summary>
	/// 비동기 스프라이트 로드 수행 도중에 새로 갱신해야 할 때 이 Chore를 취소하도록 합니다.
	/// </summary>
	private Chore asyncUpdateSpritesChore;

	/// <summary>
	/// 현재 비동기로 업데이트중인지 (HQ 로드인지) 확인합니다.
	/// </summary>
	private bool isAsyncUpdating;

	/// <summary>
	/// 이벤트 카드가 아닌 카드를 표시하고 있으면 true입니다.
	/// </summary>
	private bool useExtended;

	/// <summary>
	/// <see cref="CardViewLayout.CharacterImage"/>의 <see cref="ResizableImage"/>에 오프셋을 변경합니다.
	/// </summary>
	public virtual Vector2 CharacterOffset { get { return CharacterResize.Offset; } set { CharacterResize.Offset = value; } }

	/// <summary>
	/// <see cref="CardViewLayout.CharacterImage"/>의 <see cref="ResizableImage"/>를 이용해 스케일을 변경합니다.
	/// <see cref="CardDataImageResolution"/>에 따른 스케일 변경 도 포함되어 있습니다.
	/// </summary>
	public virtual Vector2 CharacterScale
	{
		// The public scale does not depend on resolution: the stored value is divided by the
		// resolution factor. If that factor were 2, setting 1 would store 0.5 and reading would
		// return 1. The resolution must be set before a scale is applied.
		get { return CharacterResize.Scale * CardDataImageResolutionExt.ResolutionScale(CharacterImageResolution); }
		set { CharacterResize.Scale = value / CardDataImageResolutionExt.ResolutionScale(CharacterImageResolution); }
	}

	/// <summary>
	/// <see cref="CardViewLayout.BackgroundImage"/>의 <see cref="ResizableImage"/>에 오프셋을 변경합니다.
	/// </summary>
	public virtual Vector2 BackgroundOffset { get { return BackgroundResize.Offset; } set { BackgroundResize.Offset = value; } }

	/// <summary>
	/// <see cref="BackgroundImage"/>의 <see cref="ResizableImage"/>를 이용해 스케일을 변경합니다.
	/// <see cref="CardDataImageResolution"/>에 따른 스케일 변경 도 포함되어 있습니다.
	/// </summary>
	public virtual Vector2 BackgroundScale
	{
		get { return BackgroundResize.Scale * CardDataImageResolutionExt.ResolutionScale(BackgroundImageResolution); }
		set { BackgroundResize.Scale = value / CardDataImageResolutionExt.ResolutionScale(BackgroundImageResolution); }
	}

	/// <summary>
	/// <see cref="fxList"/>에 등록된 Fx 개수
	/// </summary>
	public virtual int FxCount { get { return !(fxList != null) ? 0 : fxList.Count; } }

	/// <summary>
	/// BackSide가 표시되어 있는지 여부
	/// </summary>
	public override bool IsBackSide
	{
		// Uses activeSelf, so a hidden parent still reads as showing.
		get { return BackSide ? BackSide.GetActiveSelf() : false; }
		set { if (BackSide) BackSide.SetActive(value); }
	}

	/// <summary>
	/// 그림자가 표시되어 있는지 여부
	/// </summary>
	public override bool VisibleShadow
	{
		get { return ShadowImage ? ShadowImage.GetActiveSelf() : false; }
		set { if (ShadowImage) ShadowImage.SetActive(value); }
	}

	/// <summary>
	/// Glow가 표시되어 있는지 여부
	/// </summary>
	public override bool VisibleGlow
	{
		get { return GlowImage ? GlowImage.GetActiveSelf() : false; }
		set { if (GlowImage) GlowImage.SetActive(value); }
	}

	/// <summary>
	/// 카드를 흑백으로 출력할 지 여부. <see cref="CardViewImage"/>를 이용하세요.
	/// </summary>
	/// <remarks>
	/// Implementation Note:<br/>
	/// 카드 레이아웃이 사용되어 내부에도 카드 레이아웃이 존재할 수 있으며
	/// 이 경우 내부 카드에서 이 값이 설정된 경우 외부 카드에 의해 계속 덮여쓰여지게 됩니다.
	/// 이로 인해 이 값이 적용되는 현상이 발생하며 잠재적인 문제를 유발할 수 있습니다.
	/// </remarks>
	public override bool IsGrayscale
	{
		// Not supported here; reading always gives false and setting only logs a warning.
		get { return DebugNotSupportedPropertyGet(this, "IsGrayscale", false); }
		set { DebugNotSupportedPropertySet(this, "IsGrayscale", value, "Graysclae을 사용하려면 CardViewImage를 사용하세요."); }
	}

	/// <summary>
	/// Only stored; this layout has no marker to show.
	/// </summary>
	public override bool VisibleWatchMarker { get; set; }

	/// <summary>
	/// 비동기 스프라이트 로드를 수행하려면 true로 설정합니다. (HQ 적용이 필요한 곳에서 사용하도록 합니다.)
	/// 이 값이 true로 설정되면 Set 호출 시 즉시 갱신이 이루어지지 않으며 Async로 이미지를 로드하게 됩니다.<br />
	/// 동기식 이미지 로드가 필요하면 false로 설정해 주세요. (Default : false)
	/// </summary>
	public virtual bool AsyncMode { get; set; }

	/// <summary>
	/// 현재 적용된 캐릭터 이미지의 해상도를 조회합니다.
	/// </summary>
	public CardDataImageResolution CharacterImageResolution { get; protected set; }

	/// <summary>
	/// 현재 적용된 배경 이미지의 해상도를 조회합니다.
	/// </summary>
	public CardDataImageResolution BackgroundImageResolution { get; protected set; }

	/// <summary>
	/// 현재 적용된 액션 이미지의 해상도를 조회합니다.
	/// </summary>
	public CardDataImageResolution ActionImageResolution { get; protected set; }

	/// <summary>
	/// Cancels a pending load so it does not write to images that are being destroyed.
	/// </summary>
	protected override void OnDestroy()
	{
		base.OnDestroy();

		if (asyncUpdateSpritesChore != null)
		{
			asyncUpdateSpritesChore.Cancel();
			asyncUpdateSpritesChore = null;
		}
	}

	/// <summary>
	/// 비동기로 스프라이트를 로드하는 Chore
	/// </summary>
	private IEnumerator AsyncUpdateSpritesChore()
	{
		// UpdateSprites reads this flag to decide whether a newer call must cancel this chore.
		isAsyncUpdating = true;

		string resourceName = string.IsNullOrEmpty(Data.tempImage) ? Data.name : Data.tempImage;

		// The same three cases as the sync path: normal card, event card with an action image, and
		// event card without one.
		if (Data.cardType != CardType.EventCard)
		{
			if (ActionImage != null)
				ActionImage.SetActive(false);

			BackgroundImage.SetActive(true);
			CharacterImage.SetActive(true);
			// Character and background load one after the other, each through the full fallback
			// chain.
			var charWaitFor = Melvezo.WaitFor.Return(TryLoadHQCardAsset(resourceName, "character", CharacterImage));
			yield return charWaitFor;
			CharacterImageResolution = charWaitFor.Value;

			var bgWaitFor = Melvezo.WaitFor.Return(TryLoadHQCardAsset(resourceName, "bg", BackgroundImage));
			yield return bgWaitFor;
			BackgroundImageResolution = bgWaitFor.Value;

			var maskedImg = CharacterResize as MaskedImage;
			if (maskedImg != null)
			{
				var charMaskWaitFor = Melvezo.WaitFor.Return(AssetBundleManager.LoadCardAssetAsync<Texture2D>(resourceName, "character_mask"));
				yield return charMaskWaitFor;
				var charMask = (Texture2D)charMaskWaitFor;

				// A card with no mask of its own gets the shared default mask.
				if (charMask == null)
				{
					charMask = BundleResources.Load<Texture2D>("Images/Card/character_mask");
				}

				maskedImg.AdditiveMaskTexture = charMask;
			}
		}
		else if (ActionImage != null)
		{
			ActionImage.SetActive(true);
			CharacterImage.SetActive(false);
			var actionWaitFor = Melvezo.WaitFor.Return(TryLoadHQCardAsset(resourceName, "character", ActionImage));
			yield return actionWaitFor;
			ActionImageResolution = actionWaitFor.Value;

			BackgroundImage.SetActive(false);
		}
		else
		{
			CharacterImage.SetActive(true);
			var onlyCharWaitFor = Melvezo.WaitFor.Return(TryLoadHQCardAsset(resourceName, "character", CharacterImage));
			yield return onlyCharWaitFor;
			// With no action image, the character image stands in for it, so both resolutions
			// match.
			CharacterImageResolution = ActionImageResolution = onlyCharWaitFor.Value;

			BackgroundImage.SetActive(false);
		}

		// View data is applied only after the sprites, so the scale setters convert with the
		// resolutions just loaded.
		ViewData = CardDataRepository.FindCardViewData(!string.IsNullOrEmpty(Data.tempImage) ? Data.tempImage : Data.name,
			ViewType);
		SetViewData(ViewData);

		// Cleared before the message is sent, so a listener that calls Set again does not cancel
		// this finished chore.
		isAsyncUpdating = false;

		AsyncUpdateComplete asyncUpdateCompleteMsg = new AsyncUpdateComplete();
		asyncUpdateCompleteMsg.CardView = this;
		asyncUpdateCompleteMsg.DelayedDispatch(0f);
	}

	/// <summary>
	/// 대상 UI Image에 HQ 로드 → 동기화 로드 후 할당하고 결과를 반환합니다.
	/// </summary>
	private IEnumerator<Melvezo.ChoreReturn<CardDataImageResolution>> TryLoadHQCardAsset(string cardName, string assetName, Image targetImage)
	{
		CardDataImageResolution result = CardDataImageResolution.Low;

		var waitForSprite = Melvezo.WaitFor.Return(AssetBundleManager.LoadHQCardAssetAsync<Sprite>(cardName, assetName));
		yield return (Melvezo.ChoreReturn<CardDataImageResolution>)Melvezo.ChoreReturn.Control(waitForSprite);

		if (waitForSprite.Value != null)
		{
			// HQ 이미지 로드에 성공하였으면 HQ 이미지를 설정하고 종료합니다.
			targetImage.sprite = waitForSprite.Value;
			result = CardDataImageResolution.High;
		}
		else
		{
			// HQ 이미지가 로드되지 않았으면 비동기 로드로 기본 이미지를 불러옵니다.
			waitForSprite = Melvezo.WaitFor.Return(AssetBundleManager.LoadDefaultResolutionCardAssetAsync<Sprite>(cardName, assetName));
			yield return (Melvezo.ChoreReturn<CardDataImageResolution>)Melvezo.ChoreReturn.Control(waitForSprite);

			if (waitForSprite.Value != null)
			{
				// 기본 이미지 비동기 로드에 성공하였으면 이를 설정하고 종료합니다.
				targetImage.sprite = (Sprite)waitForSprite;
			}
			else
			{
				// 기본 이미지 비동기 로드에도 실패하였으면 이제 동기화 로드를 수행합니다.
				var syncLoadedSprite = AssetBundleManager.LoadDefaultResolutionCardAsset<Sprite>(cardName, assetName);

				if (syncLoadedSprite != null)
				{
					// 동기화 로드에 성공하였으면 설정하고 종료합니다.
					targetImage.sprite = syncLoadedSprite;
				}
				else
				{
					// 동기화 로드에 실패하였으면 더미 이미지를 불러옵니다.
					waitForSprite = Melvezo.WaitFor.Return(AssetBundleManager.LoadCardAssetAsync<Sprite>("Dummy", assetName, true));
					yield return (Melvezo.ChoreReturn<CardDataImageResolution>)Melvezo.ChoreReturn.Control(waitForSprite);

					// 더미 이미지는 반드시 리소스에 포함되어 있고, 반드시 비동기 로드에 성공한다는 가정
					targetImage.sprite = waitForSprite.Value;
				}
			}
		}

		yield return Melvezo.ChoreReturn.Return(result);
	}

	/// <summary>
	/// Initialize comes first so the scene references exist before UpdateSprites uses them. The
	/// penalty argument is ignored.
	/// </summary>
	public override void Set(CardData data, int level = 1, int aIPenaltyAddStatRatioAIPenalty = 0)
	{
		Initialize();

		Data = data;
		Level = level;

		UpdateSprites();
	}

	/// <summary>
	/// 뷰를 설정합니다.
	/// </summary>
	/// <param name="viewData">추가 설정</param>
	public virtual void SetViewData(CardViewData viewData)
	{
		// The offsets and scales are applied before the Fx; viewData must not be null.
		CharacterOffset = (Vector2)viewData.CharacterOffset;
		CharacterScale = (Vector2)viewData.CharacterScale;
		BackgroundOffset = (Vector2)viewData.BackgroundOffset;
		BackgroundScale = (Vector2)viewData.BackgroundScale;

		// Clearing first keeps repeated calls from stacking Fx.
		ClearFx();

		if (viewData.Fx != null)
		{
			foreach (var fxData in viewData.Fx)
				AddFx(fxData.Path, fxData.BlendMode, fxData.Offset, (Vector2)fxData.Scale, fxData.Displacement, fxData.IsAttached);
		}
	}

	/// <summary>
	/// 뷰 데이터를 생성합니다. CardData에 카드뷰를 등록하고자 할 때 사용합니다.
	/// </summary>
	public virtual CardViewData GetViewData()
	{
		// fx stays null when there are no Fx, which SetViewData also accepts. Scales are read
		// through the resolution-aware properties, so a round trip gives the same values while the
		// resolution is unchanged.
		CardViewFxData[] fx = null;

		if (FxCount > 0)
		{
			fx = new CardViewFxData[FxCount];
			for (int i = 0; i < FxCount; i++)
			{
				ICardViewFx cardFx = GetFx(i);
				fx[i] = new CardViewFxData(cardFx.Path, cardFx.BlendMode, cardFx.Offset, (PointF)cardFx.Scale, cardFx.Displacement, cardFx.IsAttached);
			}
		}

		return new CardViewData(Data.name, ViewType, (PointF)CharacterOffset, (PointF)CharacterScale, (PointF)BackgroundOffset, (PointF)BackgroundScale, fx);
	}

	/// <summary>
	/// 카드효과 Fx 를 카드 레이아웃의 리스트에 추가합니다
	/// </summary>
	/// <param name="path">BundleResources에서 사용될 Path</param>
	/// <param name="blendMode">blend mode</param>
	/// <param name="offset">Fx Offset</param>
	/// <param name="scale">Fx Scale</param>
	/// <param name="displacement">blend를 사용할 때, alpha 영향을 줄 비율 [0 ~ 1]</param>
	/// <param name="isAttached">계속 위치가 변동되는 부모에 Attached 처리를 할 것인지</param>
	/// <returns>Fx가 담긴 리스트의 인덱스</returns>
	public virtual int AddFx(string path, BlendMode blendMode, Vector3 offset, Vector2 scale, float displacement, bool isAttached)
	{
		// Returns -1 with no list change when the prefab or root is missing.
		if (!FxPrefab || !FxRoot)
			return -1;

		fxList = fxList ?? new List<ICardViewFx>();

		var fxObj = UnityEngine.Object.Instantiate(FxPrefab, FxRoot, false);
		var fx = fxObj.GetComponent<CardViewFx>();

		if (fx != null)
		{
			fx.Path = path;
			fx.BlendMode = blendMode;
			fx.Offset = offset;
			fx.Scale = scale;
			fx.Displacement = displacement;
			fx.IsAttached = isAttached;
			// Copied when the Fx is created, so useExtended must be current before SetViewData
			// adds Fx.
			fx.UseExtended = useExtended;

			fxList.Add(fx);
		}

		// The result is Count - 1 whether or not this call added an item.
		return fxList.Count - 1;
	}

	/// <summary>
	/// Fx 가져오기
	/// </summary>
	/// <param name="index">Fx 인덱스</param>
	/// <returns>Fx</returns>
	public virtual ICardViewFx GetFx(int index)
	{
		return fxList[index];
	}

	/// <summary>
	/// Fx를 삭제합니다
	/// </summary>
	/// <param name="index">Fx 인덱스</param>
	public virtual void RemoveFx(int index)
	{
		ICardViewFx fx = fxList[index];

		// Later indices shift down by one after removal.
		fxList.RemoveAt(index);

		if (UnityEngine.Application.isEditor)
		{
			// In the editor the destroy is deferred through DPCModule; the entry has already left
			// the list.
			DPCModule.Reserve(0f, () => UnityEngine.Object.DestroyImmediate(fx.gameObject));
		}
		else
		{
			UnityEngine.Object.Destroy(fx.gameObject);
		}
	}

	/// <summary>
	/// Fx 초기화
	/// </summary>
	public virtual void ClearFx()
	{
		if (fxList == null)
			return;

		foreach (var fx in fxList)
		{
			if (fx == null)
				continue;

			// Every Fx is hidden and dropped from the list, but only destroyable ones are
			// destroyed; the rest stay under FxRoot.
			fx.gameObject.SetActive(false);

			if (fx.IsDestroyable)
			{
				// Detached first because Destroy waits until the end of the frame and the object
				// would otherwise stay a child of FxRoot until then.
				fx.transform.SetParent(null);

				if (UnityEngine.Application.isEditor)
				{
					UnityEngine.Object.DestroyImmediate(fx.gameObject);
				}
				else
				{
					UnityEngine.Object.Destroy(fx.gameObject);
				}
			}
		}

		fxList.Clear();
	}

	public override CardInfo GetCardInfo()
	{
		return new CardInfo(Data.name, Level);
	}

	/// <summary>
	/// 미구현 get 프로퍼티에 대한 디버그를 제공합니다.
	/// </summary>
	/// <typeparam name="T">프로퍼티의 형식</typeparam>
	/// <param name="component">프로퍼티가 포함된 컴포넌트</param>
	/// <param name="propertyName">프로퍼티 이름</param>
	/// <param name="value">프로퍼티</param>
	/// <returns></returns>
	protected T DebugNotSupportedPropertyGet<T>(Component component, string propertyName, T value)
	{
		// Returns the given fallback and logs nothing.
		return value;
	}

	/// <summary>
	/// 미구현 set 프로퍼티에 대한 디버그를 제공합니다.
	/// </summary>
	/// <typeparam name="T">값의 형식</typeparam>
	/// <param name="component">프로퍼티가 포함된 컴포넌트</param>
	/// <param name="propertyName">프로퍼티 이름</param>
	/// <param name="value">값</param>
	/// <param name="alternative">대안</param>
	protected void DebugNotSupportedPropertySet<T>(Component component, string propertyName, T value, string alternative = null)
	{
		alternative = alternative ?? string.Format("{0}은 {1}을 지원하지 않습니다.", component.GetType(), propertyName);
		Debug.LogWarningFormat("{0}의 {1}에 {2} 값이 설정되었지만 적용되지 않았습니다. {3} ({4})", component.GetType(), propertyName, value,
			alternative, component.transform.GetFullName());
	}

	/// <summary>
	/// 각 레이아웃에게 설정된 CardData와 Level 값을 기반으로 캐릭터 이미지, 배경화면, 프레임 이미지를 Resources 폴더로부터 얻어와 스프라이트를 갱신합니다.
	/// </summary>
	protected void UpdateSprites()
	{
		// Set before either path, because both reach SetViewData and then AddFx.
		useExtended = Data.cardType != CardType.EventCard;

		if (AsyncMode)
		{
			// Only a chore still running is cancelled; the reference is then replaced.
			if (asyncUpdateSpritesChore != null && isAsyncUpdating)
			{
				asyncUpdateSpritesChore.Cancel();
			}

			asyncUpdateSpritesChore = Chore.Execute(AsyncUpdateSpritesChore);
		}
		else
		{
			// The sync layout choice matches the async chore: action image if present, otherwise
			// the character image stands in.
			if (Data.cardType == CardType.EventCard)
			{
				if (ActionImage != null)
				{
					ShowActionCardLayout();
				}
				else
				{
					ShowCharacterImageAsActionCardLayout();
				}
			}
			else
			{
				ShowNormalCardLayout();
			}

			// View data is keyed by tempImage when one is set, the same as the sprites.
			ViewData = CardDataRepository.FindCardViewData(
				!string.IsNullOrEmpty(Data.tempImage) ? Data.tempImage : Data.name, ViewType);
			SetViewData(ViewData);
		}
	}

	/// <summary>
	/// 캐릭터와 배경 이미지를 표시하는 일반적인 레이아웃으로 보여줍니다.
	/// </summary>
	private void ShowNormalCardLayout()
	{
		if (ActionImage != null)
			ActionImage.SetActive(false);

		ShowCardImage();
		ShowCardBackground();

		if (CharacterResize is MaskedImage)
		{
			var charMask = AssetBundleManager.LoadCardAsset<Texture2D>(Data.name, "character_mask");
			// This path runs only for non-event cards, so useExtended is always true here and a
			// missing mask always gets the default.
			if (charMask == null && useExtended)
			{
				charMask = BundleResources.Load<Texture2D>("Images/Card/character_mask");
			}
			((MaskedImage)CharacterResize).AdditiveMaskTexture = charMask;
		}
	}

	protected void ShowCardImage()
	{
		CharacterImage.SetActive(true);
		CharacterImageResolution = TryApplyHQSprite(CharacterImage, "character");
	}

	protected void ShowCardBackground()
	{
		BackgroundImage.SetActive(true);
		BackgroundImageResolution = TryApplyHQSprite(BackgroundImage, "bg");
	}

	/// <summary>
	/// 위임 이미지를 표시하는 액션 카드 레이아웃으로 보여줍니다.
	/// </summary>
	protected void ShowActionCardLayout()
	{
		ActionImage.SetActive(true);
		CharacterImage.SetActive(false);
		BackgroundImage.SetActive(false);
		ActionImageResolution = TryApplyHQSprite(ActionImage, "character");
	}

	/// <summary>
	/// 캐릭터 이미지를 표시하는 액션 카드 레이아웃으로 보여줍니다.
	/// </summary>
	protected void ShowCharacterImageAsActionCardLayout()
	{
		CharacterImage.SetActive(true);
		BackgroundImage.SetActive(false);
		CharacterImageResolution = TryApplyHQSprite(CharacterImage, "character");
		ActionImageResolution = CharacterImageResolution;
	}

	/// <summary>
	/// 지정된 이미지 컴포넌트에 HQ를 지원하는 리소스가 있을 경우 먼저 이미지를 설정합니다.
	/// 만약 응답이 없을 경우 기본 리소스로 fallback 합니다.
	/// </summary>
	/// <param name="targetImage">스프라이트를 설정할 대상 이미지</param>
	/// <param name="assetName">해당 카드에 해당하는 이미지의 에셋 이름</param>
	/// <returns>적용된 이미지의 해상도</returns>
	private CardDataImageResolution TryApplyHQSprite(Image targetImage, string assetName)
	{
		// Logged only; the temp image is still used.
		if (!string.IsNullOrEmpty(Data.tempImage) && Data.progress == Progress.Completed)
		{
			UnityEngine.Debug.LogError("Using TempImage as Completed State");
		}

		var resourceName = !string.IsNullOrEmpty(Data.tempImage) ? Data.tempImage : Data.name;

		Sprite sprite = AssetBundleManager.LoadHQCardAsset<Sprite>(resourceName, assetName);
		if (sprite != null)
		{
			targetImage.sprite = sprite;
			return CardDataImageResolution.High;
		}

		// Every non-HQ result, including the default asset, is reported as Low.
		targetImage.sprite = AssetBundleManager.LoadDefaultResolutionCardAsset<Sprite>(resourceName, assetName)
		                  ?? AssetBundleManager.DefaultCardAsset<Sprite>(resourceName, assetName);
		return CardDataImageResolution.Low;
	}

	/// <summary>
	/// A missing child is logged, not thrown; comp is left null.
	/// </summary>
	protected void SceneObject<T>(string path, out T comp) where T : Component
	{
		comp = gameObject.FindChild<T>(path);

		if (comp == null)
		{
			Debug.LogErrorFormat("Child not found. {0}<{1}>", path, typeof(T));
		}
	}

	protected void Asset<T>(string path, ref T comp) where T : Component
	{
		// An asset already assigned is kept, so repeated initialization does not load it again.
		if (comp != null)
			return;

		comp = BundleResources.Load<T>(path);

		if (comp == null)
		{
			Debug.LogErrorFormat("Asset not found. {0}<{1}>", path, typeof(T));
		}
	}

	/// <summary>
	/// Empty names are skipped without using a slot; children fill in order and the rest are
	/// hidden. Names "A", "", "B" with 4 children show children 0 and 1 and hide 2 and 3. More
	/// names than children makes GetChild throw.
	/// </summary>
	protected void SetSynergyIcons(Transform groupTransform, params string[] synergyList)
	{
		int i = 0;

		foreach (string synergyName in synergyList)
		{
			if (string.IsNullOrEmpty(synergyName))
				continue;

			Sprite sprite = SynergyIconDataRepository.GetSprite(synergyName, ClientMV.Data.SynergyIconDataRepository.Type.DetailCard);
			Transform child = groupTransform.GetChild(i);

			child.SetActive(true);

			var childImage = child.GetComponent<Image>();
			childImage.sprite = sprite;

			i++;
		}

		for (int count = groupTransform.childCount; i < count; i++)
		{
			Transform child = groupTransform.GetChild(i);
			child.SetActive(false);
		}
	}

	/// <summary>
	/// 레어도 수만큼 아이콘을 활성화하고 나머지는 비활성화합니다.
	/// </summary>
	protected void SetRarityGroupIcons(Transform gruopTrasnform, int rarity)
	{
		// Rarity 3 with 5 children activates children 0 to 2; a rarity of 0 or less hides all of
		// them.
		for (int i = 0, count = gruopTrasnform.childCount; i < count; i++)
		{
			gruopTrasnform.GetChild(i).SetActive(i < rarity);
		}
	}

	protected void SetTranslate(Text uiText, string localizeKey, params string[] args)
	{
		uiText.SetTextTranslator(localizeKey, args);
	}

	/// <summary>
	/// 카드뷰가 비동기 업데이트를 끝냈을 때 발송됩니다.
	/// </summary>
	public class AsyncUpdateComplete : MessageBase
	{
		public CardViewLayout CardView;
	}
}
