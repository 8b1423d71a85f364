using System;
using UnityEngine;
using Melvezo;
using ClientMV.Presentation;

public class CardLevelUpPresentationHelper
{
	public bool IsPlaying { get; private set; } = false;
	Action onComplete;
	Action mustComplete;

	ClientMV.CardLevelUpScene.CardLevelUpPresentation presentation;
	private readonly string prefabPath = "Prefabs/CutScene/CardUpGrade/CardUpGrade_ver2";

	public CardLevelUpPresentationHelper(string cardName, Action onComplete, Action mustComplete, int beforeCardLevel, int afterCardLevel, int beforeUserLevel, int beforeUserValue, int rewardExp, bool autoPlay = true)
	{
		// Registering the helper lets its Handler methods receive the completed and interrupted
		// messages; SafeEnd unregisters it.
		GameSystem.RegisterObject(this, null);
		this.onComplete = onComplete;
		this.mustComplete = mustComplete;
		GameObject root = GameObjectEx.Find("Root");

		// Reuses a child already under Root with this name; otherwise the prefab is instantiated
		// and renamed so a later helper finds and reuses it.
		presentation = root.FindChildByName<ClientMV.CardLevelUpScene.CardLevelUpPresentation>("CardUpGrade_ver2");
		if (presentation == null)
		{
			GameObject prefab = IxmeZa.BundleResources.Load<GameObject>(prefabPath);
			var instance = UnityEngine.Object.Instantiate(prefab,root.transform);
			instance.name = "CardUpGrade_ver2";
			presentation = instance.GetOrAddComponent<ClientMV.CardLevelUpScene.CardLevelUpPresentation>();
		}

		presentation.Setup(cardName, beforeCardLevel, afterCardLevel, beforeUserLevel, beforeUserValue,rewardExp);

		// With autoPlay false, the caller must call StartPresentation; until then IsPlaying stays
		// false and SafeEnd does nothing.
		if (autoPlay)
			StartPresentation();
	}

	public class PresentationCompleted : MessageBase { }
	public class PresentationInterrupted : MessageBase { }

	public void StartPresentation()
	{
		IsPlaying = true;
		presentation.StartPresentation();
	}

	[Handler]
	void OnHandle(PresentationCompleted msg)
	{
		// onComplete runs after SafeEnd even when the presentation was not playing.
		SafeEnd();
		ClientMV.Sound.SoundModule.ReturnToMenuPlaylist(true);
		if(	onComplete!=null)
			onComplete();
	}

	[Handler]
	void OnHandle(PresentationInterrupted msg)
	{
		SafeEnd();
	}

	void SafeEnd()
	{
		// A second completion or interruption finds IsPlaying false, so unregistering and the end
		// dispatch happen once.
		if (IsPlaying)//for Safe Call
		{
			IsPlaying = false;
			GameSystem.UnregisterObject(this, null);
			var end = new PresentationEnd();
			// Only the end message carries mustComplete; the interrupted path never calls
			// onComplete.
			end.MustComplete = mustComplete;
			end.Dispatch(null);
		}
	}
}
