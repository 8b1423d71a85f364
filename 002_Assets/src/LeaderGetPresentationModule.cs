using System;
using System.Collections.Generic;
using Melvezo;
using DG.Tweening;
using IxmeZa;
using ClientMV;
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using EvtaRel.Data;
using ClientMV.UI;
using ClientMV.Data;
using static ClientMV.Data.DB;
using ClientMV.Localization;
using ClientMV.AssetBundle;
using ClientMV.CommonTools;
using ClientMV.Sound;
using Random = UnityEngine.Random;
using Object = UnityEngine.Object;
using ClientMV.Presentation;


/// <summary>
/// 리더가 플레이 가능 데이터에 등록되었을 때 리더 얻기 연출
/// </summary>
public class LeaderGetPresentationModule : Module
{
	//메인 프리팹
	GameObject mainRoot;
	
	//엔딩 프리팹
	GameObject endRoot;
	
	//원래 게임카메라
	Camera gameCamera;

	//메인 프리팹 카메라
	Camera mainRootCamera;
	
	//엔딩 프리팹 카메라
	Camera endRootCamera;
	
	//메인 프리팹 연출 헬퍼
	PlayableDirectorHelper mainDirectorHelper;
	
	//엔딩 프리팹 연출 헬퍼
	PlayableDirectorHelper endDirectorHelper;
	
	//연출 종료버튼
	Button inputGo;

	//일러스트가 출력되는부분
	GameObject infoRoot;
	
	//백그라운드 밝기를 내리기 위해 위에 까는 레이어
	GameObject infoOverlay;
	
	//리더 일러스트 Go
	GameObject leaderImageGo;

	//리더 일러스트 위치
	GameObject leaderAnchorGo;

	//리더 Reararea 이팩트Layer
	GameObject leaderRearEffectLayer;
	
	//LeadergetRoot_ver3 ver은 앞으로 연출이 바뀔때마다 바뀔수있음
	readonly string mainPrefabPath = "Prefabs/Cutscene/LeaderGet/LeadergetRoot_ver3";
	
	//leaderget_AllOutRoot ver은 앞으로 연출이 바뀔때마다 바뀔수있음
	readonly string endPrefabPath = "Prefabs/Cutscene/LeaderGet/leaderget_AllOutRoot";
	
	/// <summary>
	/// Set only at the end of Init. If a prefab fails to load, Init returns early and the next call
	/// tries again.
	/// </summary>
	bool isInitialized = false;

	string targetLeaderName;
	Action onComplete;
	
	//화면비에 따른 LeaderAnchor 기본 위치값
	float anchorDefaultY;
	
	//리더 획득연출에서 사용한 이펙트들 관리
	List<GameObject> tempEffects = new List<GameObject>();
	
	//자동으로 연출 종료하도록 하기위한 카운트다운
	Tween endCountDown;
	
    public override void OnRegistered()
    {
        base.OnRegistered();
        
        // When the LeaderGet feature is disabled, the roots are taken from objects already in the
        // scene instead of being loaded from prefabs.
        if (FeatureMatrix.Get("LeaderGet") == FeatureOption.Disable)
        {
        	DebugInit();
        }
    }

    void Init()
	{
    	if (isInitialized)
    	{
    		return;
    	}
    	
    	var mainPrefab = BundleResources.Load<GameObject>(mainPrefabPath);
    	var endPrefab = BundleResources.Load<GameObject>(endPrefabPath);
		if (mainPrefab == null)
		{
			Debug.LogWarning("Cannot Find " + mainPrefabPath);
			return;
		}
    	
    	if (endPrefab == null)
    	{
    		Debug.LogWarning("Cannot Find " + endPrefabPath);
    		return;
    	}
    		
    	// Roots already assigned by DebugInit are kept. Only missing ones are instantiated.
    	if (mainRoot == null)
    	{
    		mainRoot = GameObject.Instantiate(mainPrefab);
    	}
    	
    	if (endRoot == null)
    	{
    		endRoot = GameObject.Instantiate(endPrefab);
    	}

    	mainRootCamera = mainRoot.GetComponentInChildren<Camera>();
    	endRootCamera = endRoot.GetComponentInChildren<Camera>();    	

		var mainPresentation = mainRoot.GetComponentInChildren<PlayableDirector>();
		var endPresentation = endRoot.GetComponentInChildren<PlayableDirector>();
		
    	mainDirectorHelper = mainPresentation.transform.GetOrAddComponent<PlayableDirectorHelper>();
    	endDirectorHelper = endPresentation.transform.GetOrAddComponent<PlayableDirectorHelper>();

    	inputGo = (Button)endRoot.FindChild(typeof(Button), "Input");
    	infoRoot = endRoot.FindChild("InfoGroup");
    	infoOverlay = endRoot.FindChild("BgMultiply");
    	
    	leaderImageGo = endRoot.FindChild("LeaderImage");
    	leaderAnchorGo = endRoot.FindChild("LeaderAnchor");
    	leaderRearEffectLayer = endRoot.FindChild("RearEffectLayer");
    	
    	// Callbacks are registered by name on the director helpers. StartEnd swaps to the ending,
    	// Clickable shows the close button, and InfoAppear fades the info panel in.
    	mainDirectorHelper.ActionPool.Add("StartEnd", ChangeToEndPresentation);
    	endDirectorHelper.ActionPool.Add("Clickable", x => inputGo.SetActive(true));
    	endDirectorHelper.ActionPool.Add("InfoAppear", InfoAppear);

    	// Clicking Input ends the presentation early. Otherwise the 20 second countdown started in
    	// InfoAppear ends it.
    	inputGo.onClick.AddListener(EndPresentation);
    	
    	RectTransform anchorRect = leaderAnchorGo.GetComponent<RectTransform>();
    	// Read before Reset so that Reset has the prefab's anchor height to restore.
    	anchorDefaultY = anchorRect.anchoredPosition.y;
    	
    	Reset();
    	isInitialized = true;
	}

	/// <summary>
	/// LeaderGetPresentationTestModule에서 프리팹 정보를 바로 가져온다
	/// root는 테스트 모듈이 갖고있으므로 destroy되지 않도록 주의해야함
	/// </summary>
    public void DebugInit()
    {
    	if(isInitialized) {
    		return;
    	}
    	
    	// Looked up by GameObject name. If either is not found it stays null, and Init
    	// instantiates that prefab instead.
    	mainRoot = GameObject.Find("LeadergetRoot_ver3");
    	endRoot = GameObject.Find("leaderget_AllOutRoot");
    	Init();
    }

	public void Reset()
    {
    	mainRootCamera.SetActive(false);
    	endRootCamera.SetActive(false);
    	
    	mainRoot.SetActive(false);
    	endRoot.SetActive(false);
    	
    	mainDirectorHelper.Reset();
    	endDirectorHelper.Reset();
    	
    	inputGo.SetActive(false);
    	infoRoot.SetActive(false);
    	infoOverlay.SetActive(false);
    	
		RectTransform anchorRect = leaderAnchorGo.GetComponent<RectTransform>();
    	anchorRect.anchoredPosition = anchorRect.anchoredPosition.OverrideY(anchorDefaultY);
    	
		// Effects from AddEffects are parented under the end root and are destroyed here, so a
		// replay starts without them.
		foreach (var item in tempEffects)
		{
			GameObject.Destroy(item);
		}
		
		tempEffects.Clear();
		
		// Killing the countdown stops an already ended presentation from ending a second time 20
		// seconds later.
		if (endCountDown != null)
		{
			if (endCountDown.IsPlaying())
			{
				endCountDown.Kill();
			}
			
			endCountDown = null;
		}
    }

    public void StartPresentation(string leaderName, Action onComplete)
    {
    	// A null main root means the roots are gone or were never made. Clearing the flag lets
    	// DebugInit and Init build them again.
    	if (mainRoot == null)
    	{
    		isInitialized = false;
    		DebugInit();
    	}
    	
    	// Reset runs before AdjustScreenRatio, so the anchor is back at its default and the ratio
    	// offset is never added twice.
    	Reset();
    	
        this.targetLeaderName = leaderName;
        this.onComplete = onComplete;

		AdjustScreenRatio();
        ScrambleCharacters();
       
        var image = AssetBundleManager.TryLoadHqCardImageAsset(targetLeaderName);
        Image leaderImage = (Image)endRoot.FindChildByName(typeof(Image),"LeaderImage");
        leaderImage.sprite = image;
        Image glowImage = (Image)endRoot.FindChildByName(typeof(Image),"LeaderImageGlow");
        glowImage.sprite = image;

        Text nameText = (Text)endRoot.FindChildByName(typeof(Text),"NameText");
        Text descText = (Text)endRoot.FindChildByName(typeof(Text),"DescriptionText");
        Text titleText = (Text)endRoot.FindChildByName(typeof(Text),"LeaderTitleText");
        
        string titleTranslationKey = titleText.transform.GetComponent<TextTranslator>().Key;

        LeaderData leaderData = DB.LeaderDataRepository.Find(targetLeaderName);
        CardData leaderCardData = DB.CardDataRepository.GetCardData(targetLeaderName);
        nameText.SetTextTranslator(leaderCardData.currentAliasKey);

        	
        //텍스트 번역이 완료되기 전까지는 텍스트를 숨김
        //이렇게 안하면 defaultfont로 내용이 나옴
        titleText.enabled = false;
        descText.enabled = false;

        // Without a localization entry for the description, the text is emptied using the default
        // font.
        if (DB.LocalizationDataRepository.Contains(leaderData.DescKey))
        {
	        //leader카드의 effectValue들의 복사 목록
	        List<string> leaderTriggerValue = DB.LeaderDataRepository.GetLeaderTriggerValue(targetLeaderName);
	        
	        //리더 발동조건 설명 텍스트 설정
	        descText.SetTextTranslator(leaderData.DescKey, leaderTriggerValue.ToArray());

	        //미구현 트리거를 가진 리더는 뒤에 (미구현) 이라고 표시
	    	if (!DB.TriggerDataRepository.IsImplemented(leaderName))
	    	{
	    		descText.text += " (미구현)";
	    	}
        }
        else
        {
            FontManager.CheckDefaultFont(descText).text = string.Empty;
            descText.SetTextTranslator(string.Empty);
        }

        //리더 제목 설정
        titleText.SetTextTranslator(titleTranslationKey);
        
        //번역 완료 후 텍스트 다시 보여줌
        titleText.enabled = true;
        descText.enabled = true;
        

        // The in-game camera is switched off while the cutscene cameras render. EndPresentation
        // switches it back on.
        if (Camera.main != null)
        {
        	//인게임 카메라를 저장해두고 끔
        	gameCamera = Camera.main;
        	Camera.main.SetActive(false);
        }
        
    	mainRoot.SetActive(true);
    	mainRootCamera.SetActive(true);
    	
    	mainDirectorHelper.Play();
    }
    
    //Start 연출이 끝난뒤 호출하는 함수
    private void ChangeToEndPresentation(float duration)
    {
    	// The main camera and root go off before the ending ones come on, so only one cutscene
    	// camera renders at a time.
    	mainRootCamera.SetActive(false);
    	mainRoot.SetActive(false);
    	
    	endRoot.SetActive(true);
    	endRootCamera.SetActive(true);
    	
    	endDirectorHelper.Play();

    	// Effects are scheduled as the ending timeline starts, so their timings count from this
    	// moment.
    	AddEffects();
    }
    
    //전반적인 연출 연출 종료
    private void EndPresentation()
    {
    	// onComplete runs before Reset, while the ending root is still active.
    	if (onComplete != null)
    	{
    		onComplete();
    	}
    	
    	Reset();
    	if (gameCamera != null)
    	{
    		gameCamera.SetActive(true);
    	}

    	SoundModule.ReturnToMenuPlaylist();
    	
    	new PresentationEnd().Dispatch();
    }

    //캐릭터 연출에 출력이될 캐릭터 image들을 랜덤으로 섞음
    //모든 캐릭터를 출력하는것이 아니기에 출력되지 않는 캐릭터 image도 있음
    private void ScrambleCharacters()
    {
    	//mainRoot가 null이면 scrambleCharacter에 필요한 연출에 필요한
    	//set이 init되어있지 않다는 의미
    	if (mainRoot == null)
    	{
    		return;
    	}
    	
		var animTrack = mainRoot.FindChild("512_LEADER");

    	var module = GameSystem.FindModule<AssetBundleModule>();
    	var allKeys =
    	module.GetAllAssetNames("images/cutscene/leaderget" + AssetBundleModule.PATCH_BUNDLE_SUFFIX);
    	
    	var poolImage = new List<Sprite>();
    	foreach (var key in allKeys)
    	{
     		// Names listed in the patch bundle are loaded by path. Names that do not load as a
     		// sprite are skipped.
     		var load_sprite=BundleResources.Load<Sprite>("images/cutscene/leaderget/"+key);
    		if(load_sprite!=null)
    		{
    			poolImage.Add(load_sprite);
    		}
		}
    	
		
		//트랙 마다 childCount가 다르지만 한 트랙에 connection에 달려있는 이미지만큼 바꾸는것이
		//가독성에는 안좋을 수 있으니 따로 Count를 할당해서 있는 이미지만큼만 바꾸도록 하자
		for (int i = 0; i < animTrack.transform.childCount; ++i)
		{
    		var connection = animTrack.transform.GetChild(i);

    		//Connection에는 Image가 달려있지 않고 Connection의 자식에 Mask가 달려있고
    		//Mask의 자식에 Image가 달려있음
    		var target = connection.GetChild(0).GetChild(0);
    		var image = target.GetComponent<Image>();

    		//남은 이미지가 없으면 건너뛴다
    		if (poolImage.Count < 1)
    		{
    			continue;
    		}
    		
    		//preset으로 연출되는 캐릭터 Image 변경
    		int index = Random.Range(0, poolImage.Count);
			// Sprites are drawn without repeats. Once the pool is empty, the remaining children
			// keep the prefab's sprite. For example, 6 children and 4 sprites change the first
			// four children and leave the last two.
			image.sprite = poolImage[index];
			
			//같은 이미지가 또 안나오게 Remove
			poolImage.RemoveAt(index);
		}
    }
    
    //화면비에 따른 조건부 연출값 조정
    void AdjustScreenRatio()
    {
    	// Height over width. For example, 2340 x 1080 gives about 2.17.
    	float ratio = (float)ResolutionModule.DeviceHeight / (float)ResolutionModule.DeviceWidth;
    	//화면비가 1.8보다 커지면 LeaderImage의 y축 위치가 화면비에 비례하게 올라가지 않음
    	//그것을 보정하기위해 LeaderAnchor의 y 위치를 조정
    	if (ratio > 1.8f)
    	{
    		// For example, a ratio of 2.0 moves the anchor up by 570 * 0.22 = 125.4. A ratio of
    		// exactly 1.8 gives no shift.
    		float diffY = (570) * (ratio - 1.78f);
    		RectTransform anchorRect = leaderAnchorGo.GetComponent<RectTransform>();
    		// Reset already restored the anchor, so this re-read returns the same default value.
    		anchorDefaultY = anchorRect.anchoredPosition.y;
    		anchorRect.anchoredPosition = anchorRect.anchoredPosition.OverrideY(anchorDefaultY + diffY);
    	}
    }
    
    void InfoAppear(float duration)
    {
    	if (infoRoot == null)
    	{
    		return;
    	}
    	
    	infoRoot.SetActive(true);
    	CanvasGroup group = infoRoot.GetComponent<CanvasGroup>();
    	group.alpha = 0f;
    	// Both fades use the duration passed in by the director helper.
    	group.DOFade(1f, duration);
    	
    	infoOverlay.SetActive(true);
    	CanvasGroup overlay = infoOverlay.GetComponent<CanvasGroup>();
    	overlay.alpha = 0f;
    	overlay.DOFade(1f, duration);

		// Ends the presentation 20 seconds after the info appears if Input is never clicked. Reset
		// kills this countdown.
		endCountDown = DOVirtualEx.DelayedCallFix(20f, () =>
		{
			EndPresentation();
		});
    }
    
    //리더획득연출에 이펙트 추가
    void AddEffects()
    {
    	var cardPresentationData = DB.CardDataRepository.GetCardPresentationData(targetLeaderName);
    	if (cardPresentationData == null)
    	{
    		return;
    	}
    	
    	var effectData = cardPresentationData.LeaderPresentationData;
    	if (effectData == null)
    	{
    		return;
    	}
    	
    	// Falls back to scale 1 when the leader data has no BattleLineLeaderScale timing.
    	var imageScale = effectData.TryGetEffectTiming("BattleLineLeaderScale", 1f);
    	//너무 큰 이미지들은 출력이 안되는 문제가있어 축소시킨다
    	RectTransform rect = leaderImageGo.GetComponent<RectTransform>();
    	rect.localScale = Vector3.one * imageScale;
    	
    	// There are three effect slots, LeaderGetEffect0 to LeaderGetEffect2. A slot with no
    	// timing fires at 0 seconds, and one with no prefab entry does nothing.
    	for (int i = 0; i < 3; ++i)
    	{
    		var keyword = "LeaderGetEffect" + i;
	    	var triggerTime = effectData.TryGetEffectTiming(keyword, 0f);
			DOVirtualEx.DelayedCallFix(triggerTime, () =>
	    	{
	    		if (effectData.EffectPrefab.ContainsKey(keyword))
	    		{
	    			var triggerPrefab = effectData.EffectPrefab[keyword];
	    			
	    			//리더 획득연출에 사용되는 이펙트들 리더 이미지와 연관이 있음
	    			var effectParent = leaderImageGo.transform;
	    			// When the location matches none of these cases, the parent stays the leader
	    			// image.
	    			switch (triggerPrefab.EffectLocation) {
	    				case EffectPosition.BattlelineLeaderImage:
	    				effectParent = leaderImageGo.transform;
	    				break;
	    				
	    				case EffectPosition.BattlelineLeaderAnchor:
	    				effectParent = leaderAnchorGo.transform;
	    				break;
	    				
	    				case EffectPosition.BattlelineLeaderRearEffect:
	    				effectParent = leaderRearEffectLayer.transform;
	    				break;
	    			}
	    			
		    		switch (triggerPrefab.EffectType)
		    		{
		    			case ClientMV.Data.EffectType.ParticleSystem:
		    			var go = EffectTool.PlayOnce(triggerPrefab.Prefab, effectParent);
		    			// Kept in tempEffects so that Reset destroys it.
		    			tempEffects.Add(go);
		    			break;
		    			
		    			case ClientMV.Data.EffectType.Timeline:
			    		var director = DirectorTool.PlayOnce(triggerPrefab.Prefab, effectParent);
			    		var directorGo = director.gameObject;
			    		tempEffects.Add(directorGo);
			    		break;
		    		}
	    		}
	    	});
	    }
    }

    //연출 종료 후 기존 메뉴에 전해줄 메시지
    public class PresentationEnd : MessageBase
    {
    }
}
