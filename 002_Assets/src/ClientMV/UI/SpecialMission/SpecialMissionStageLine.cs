/*
 * A connector line between stages that shows either its On or its Off child. SetToggle switches
 * between them directly. ReadyToAddStage followed by AddLine fades the On line in over the Off
 * one.
 */
using ClientMV.Data;
using ClientMV.Localization;
using Melvezo;
using DG.Tweening;
using DG.Tweening.Plugins.Options;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace ClientMV.UI.SpecialMission
{
	class SpecialMissionStageLine : MonoBehaviour
	{
		Transform lineHorizontal_On;
		Transform lineHorizontal_Off;

		void Awake()
		{
			lineHorizontal_On = transform.FindChildByName("LineHorizontal_On");
			lineHorizontal_Off = transform.FindChildByName("LineHorizontal_Off");
			lineHorizontal_On.SetActive(false);
			lineHorizontal_Off.SetActive(true);
		}

		public void SetToggle(bool value)
		{
			lineHorizontal_On.SetActive(value);
			lineHorizontal_Off.SetActive(!value);
		}

		public void ReadyToAddStage()
		{
			lineHorizontal_Off.SetActive(true);
			// Setting alpha 0 on white lets AddLine fade the On image in from transparent.
			this.gameObject.FindChildByName<Image>("LineHorizontal_On").color = new Color(1, 1, 1, 0f);
		}

		public Tween AddLine()
		{
			Sequence seq = DOTween.Sequence();
			seq.Join(this.gameObject.FindChildByName<Image>("LineHorizontal_On").DOFade(1, 1f).SetEase(Ease.Linear));
			seq.OnComplete(() =>
			{
				// Off is hidden only after the fade completes, so the line never appears empty
				// during the fade.
				lineHorizontal_Off.SetActive(false);
			});

			return seq;
		}
	}
}
