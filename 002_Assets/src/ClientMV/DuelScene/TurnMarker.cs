/*
 * Drives the per-turn marker, its countdown text and its countdown effects in the duel UI. It
 * registers with GameSystem in Awake and unregisters in OnDestroy. ReadyForTurn and
 * ReadyForCountDown switch between the name-only and timer views, UpdateTimer writes the remaining
 * time into three text fields, and EndTimer sets the "SecondsOrMore" state and hides both views.
 * Effects are spawned under one anchor and cleared whenever the object is disabled.
 */
using UnityEngine;
using ClientMV.Sound;
using ClientMV.UI.StateSelector;
using ClientMV.CommonTools;
using ClientMV.Data;
using ClientMV.UI;
using DG.Tweening;
using Melvezo;
using IxmeZa;
using UnityEngine.UI;
using static ClientMV.Data.DB;
using ClientMV.Localization;

namespace ClientMV.DuelScene
{
	public class TurnMarker : MonoBehaviour
	{
		[SceneObject("./")] private StateSelector_V3 turnGroup;
		[SceneObject("./MarkerName")] private GameObject markerName;
		[SceneObject("./TimerBG")] private GameObject timerBg;
		[SceneObject("./TimerEffects/CommonPos")] private GameObject timerEffectGo;
		[SceneObject("./TimerBG/TimerText")] private Text turnTimerText;
		[SceneObject("./TimerBG/SecTimerText")] private Text secTimerText;
		[SceneObject("./TimerBG/SecTimerText/MSecTimerText")] private Text mSecTimerText;

		private TurnMarkerController controller;

		private void Awake()
		{
			GameSystem.RegisterObject(this);
		}

		private void OnDestroy()
		{
			GameSystem.UnregisterObject(this);
		}

		private void OnDisable()
		{
			ClearAllEffects();
		}

		public void ReadyForTurn()
		{
			gameObject.SetActive(true);
			markerName.SetActive(true);
			timerBg.SetActive(false);
		}

		public void ReadyForCountDown()
		{
			// Reuses ReadyForTurn to activate the object and name, then turns the timer background
			// back on.
			ReadyForTurn();
			timerBg.SetActive(true);
		}

		public void EndTimer(bool playEffect)
		{
			// Returns quietly if any of these references is null, as Unity reports for destroyed
			// objects.
			if (markerName == null || timerBg == null || turnGroup == null)
			{
				return;
			}
			turnGroup.Set("SecondsOrMore");
			markerName.SetActive(false);
			timerBg.SetActive(false);
			if (playEffect)
			{
				EffectTool.PlayOnce("Prefabs/Fx/Fx_Duel_UI_Countdown_End", timerEffectGo.transform);
			}
		}

		public void UpdateTimer(string statusKeyword, float timeLeft)
		{
			turnGroup.Set(statusKeyword);
			// The casts truncate before formatting. timeLeft 75.5 yields "01:15" here, "75" in the
			// seconds text and "50" in the hundredths text.
			turnTimerText.CheckDefaultFont().text = $"{(int)timeLeft / 60:D2}:{(int)timeLeft % 60:D2}";
			secTimerText.CheckDefaultFont().text = $"{(int)timeLeft:D2}";
			mSecTimerText.CheckDefaultFont().text = $"{(int)(timeLeft % 1 * 100):D2}";
		}

		public void PlayAlertEffect(int sec)
		{
			// The controller is found on first use and kept.
			if (controller == null)
			{
				controller = GameSystem.FindModule<TurnMarkerController>();
			}

			// For example, sec 3 selects the path ending in "_3".
			string materialResourcePath = $"Materials/FXM_Each/FxM_Each_UI_Countdown_Number_{sec}";
			Material mat;

			// Materials are cached in the controller's dictionary keyed by path, so each path is
			// loaded from the bundle only once for every marker sharing that controller.
			if (!controller.CountDownMatrials.TryGetValue(materialResourcePath, out mat))
			{
				mat = BundleResources.Load<Material>(materialResourcePath);
				controller.CountDownMatrials.Add(materialResourcePath, mat);
			}

			GameObject fxPrefab = EffectTool.PlayOnce("Prefabs/Fx/Fx_Duel_UI_Countdown_Start", timerEffectGo.transform);
			UiParticles.UiParticles numEffect = fxPrefab.FindChildByName<UiParticles.UiParticles>("Number");
			numEffect.material = mat;

			SoundModule.PlaySoundGroup("Bf_System_CountDown");
		}

		private void ClearAllEffects()
		{
			// Destroys every spawned effect under the anchor. OnDisable calls this.
			timerEffectGo.transform.ClearChildren();
		}
	}
}
