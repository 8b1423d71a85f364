/*
 * Runs the opening part of the leader-acquisition sequence. Setup rewinds the timeline and gives
 * the children under "512_LEADER" random, non-repeating sprites from the leaderget bundle.
 * StartPresentation plays the timeline. When the timeline fires "StartEnd", SafeEnd dispatches
 * ChangeToEndSequence. Destruction before that dispatches PresentationInterrupted.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using Melvezo;
using IxmeZa;
using ClientMV.AssetBundle;
using ClientMV.CommonTools;
using ClientMV.Presentation;
using ClientMV.UI;
using ClientMV.UI.Battle;
using ClientMV.UI.Battle.Presentation;
using Random = UnityEngine.Random;

/// <summary>지도자 획득 초반부 연출. Init과 setup 분리로 로드 완료 후 연출 시작 가능.</summary>
public partial class LeaderGetStartPresentation : MonoBehaviour
{
	public bool IsPlaying { get; private set; }

	void Awake()
	{
		Init();
	}

	void OnDestroy()
	{
		SafeEnd(false);
	}

	/// <summary>리소스 로드 등 준비 단계. Init과 분리하여 로드 완료 후 일괄 연출 시작 가능.</summary>
	public void Setup()
	{
		isSetup = true;
		Reset();
		ScrambleCharacters();
	}

	public void StartPresentation()
	{
		isSetup = false;
		IsPlaying = true;
		directorHelper.Play();
	}

	public void SetCamera(Boolean isOn)
	{
		cam.gameObject.SetActive(isOn);
		gameObject.gameObject.SetActive(isOn);
	}

	void Init()
	{
		cam = gameObject.GetComponentInChildren<Camera>();
		var playableDirectorHelper = gameObject.GetComponentInChildren<PlayableDirectorHelper>();
		directorHelper = playableDirectorHelper.GetOrAddComponent<PlayableDirectorHelper>();
		// The timeline itself signals when this part is over, and its float argument is ignored.
		directorHelper.ActionPool.Add("StartEnd", (f) => { EndPresentation(); });
		gameObject.SetActive(false);
	}

	void Reset()
	{
		directorHelper.Reset();
	}

	void EndPresentation()
	{
		// The event is sent before the object is hidden, and IsPlaying is already false by the
		// time OnDestroy calls SafeEnd again.
		SafeEnd(true);
		gameObject.SetActive(false);
	}

	void SafeEnd(Boolean success)
	{
		if (isSetup)
		{
			if (!success) // 중단 시도
			{
				new LeaderGetPresentationHelper.PresentationInterrupted().Dispatch();
				return;
			}
		}

		if (IsPlaying)
		{
			IsPlaying = false;

			if (success)
			{
				new LeaderGetPresentationHelper.ChangeToEndSequence().Dispatch();
			}
			else
			{
				new LeaderGetPresentationHelper.PresentationInterrupted().Dispatch();
			}
		}
	}

	void ScrambleCharacters()
	{
		GameObject go = gameObject.FindChild("512_LEADER");
		String[] arr = GameSystem.FindModule<AssetBundleModule>()
			.GetAllAssetNames("images/cutscene/leaderget" + AssetBundleModule.PATCH_BUNDLE_SUFFIX, true);
		List<Sprite> list = new List<Sprite>();
		foreach (var item in arr)
		{
			Sprite characterSprite = BundleResources.Load<Sprite>("images/cutscene/leaderget/" + item);
			// Names that do not load as sprites are skipped.
			if (characterSprite != null) list.Add(characterSprite);
		}

		for (int i = 0; i < go.transform.childCount; i++)
		{
			Image characterImage = go.transform.GetChild(i)
				.GetChild(0)
				.GetChild(0).GetComponent<Image>();
			// With fewer sprites than children, the remaining children keep their current sprite.
			// For example, 3 sprites and 5 children fill only the first three.
			if (list.Count >= 1)
			{
				int randomIdx = Random.Range(0, list.Count);
				characterImage.sprite = list[randomIdx];
				// Removing the chosen sprite keeps any two children from sharing one.
				list.RemoveAt(randomIdx);
			}
		}
	}
}
