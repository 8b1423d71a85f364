/*
 * Keeps the end-turn button in step with whether the turn can be ended. The Interactable setter
 * copies its value to the Button, clears and hides the timer, and plays the Show or Hide
 * animation; when the button is turned on it also plays an alarm. OnEnable caches the
 * StatusSelector that SetButtonEmphasis uses, so emphasis can only be set after the object has
 * been enabled.
 */
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.UI;
using Melvezo;
using ClientMV.Localization;
using ClientMV.Sound;

public partial class EndTurnButton : MonoBehaviour
{
	void Start()
	{

	}

	public Button Button => button;

	public bool Interactable
	{
		get => interactable;
		set
		{
			// Setting the same value again returns here, so the animation and alarm only play on a
			// real change.
			if (value == interactable)
				return;

			interactable = value;
			button.interactable = value;

			var textCmp = FontManager.CheckDefaultFont(timerText);

			textCmp.text = string.Empty;
			timerAnimator.enabled = false;
			timerAnimator.SetActive(false);

			controllerAniamtor.Play(value ? "Show" : "Hide");

			if (interactable)
			{
				SoundModule.PlaySoundGroup("Bf_Stage_AllOutAttack_alarm");
			}
		}
	}

	void OnEnable()
	{
		var textCmp = FontManager.CheckDefaultFont(timerText);

		textCmp.text = string.Empty;
		timerAnimator.enabled = false;
		timerAnimator.SetActive(false);

		buttonStatusSelector = button.GetComponent<ClientMV.UI.StatusSelector>();
	}

	public void SetButtonEmphasis(bool emphasis)
	{
		string key = (emphasis && Interactable) ? "EmphasisEffect_On" : "EmphasisEffect_Off";
		buttonStatusSelector.Set(key);
	}

	public void SetInputBlock(bool enable)
	{
		gameObject.GetComponent<RaycastTarget>().enabled = enable;
	}
}
