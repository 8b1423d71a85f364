/*
 * Drives the turn and countdown marker. ReadyForTurn and ReadyForCountDown show the marker with or
 * without its timer background, UpdateTimer formats the remaining time into three texts, and
 * EndTimer hides the name and timer. Countdown effects are spawned under timerEffectGo, with
 * per-second materials cached in the TurnMarkerController's dictionary, and they are cleared
 * whenever the object is disabled.
 */
using Melvezo;
using EvtaRel.Lang;
using UiParticles;
using UnityEngine;
using UnityEngine.UI;
using ClientMV.CommonTools;
using ClientMV.Localization;
using ClientMV.Sound;
using ClientMV.UI.StateSelector;

namespace ClientMV.DuelScene
{
    public partial class TurnMarker : MonoBehaviour
    {
        private void Awake()
        {
            GameSystem.RegisterObject(this);
        }

        private void Destroy()
        {
            GameSystem.UnregisterObject(this);
        }

        private void OnDestroy()
        {
            Destroy();
        }

        private void OnDisable()
        {
            ClearAllEffects();
        }

        public void ReadyForTurn()
        {
            this.gameObject.SetActive(true);
            markerName.SetActive(true);
            timerBg.SetActive(false);
        }

        public void ReadyForCountDown()
        {
            ReadyForTurn();
            timerBg.SetActive(true);
        }

        /// <summary>
        /// Before hiding the name and timer, this sets turnGroup to the "SecondsOrMore" state.
        /// </summary>
        public void EndTimer(bool playEffect)
        {
            //Turn/MatchScene에서 사망한다면 null이 됨. 우회적으로 사용중지
            if ((markerName == null) || (timerBg == null) || (turnGroup == null))
                return;

            turnGroup.Set("SecondsOrMore");
            markerName.SetActive(false);
            timerBg.SetActive(false);

            if (playEffect == false)
                return;

            EffectTool.PlayOnce("Prefabs/Fx/Fx_Duel_UI_Countdown_End", timerEffectGo.transform);
        }

        /// <summary>
        /// Example: timeLeft 75.25 gives "01:15", then "75" for the whole seconds (not taken modulo
        /// 60), then "25" for hundredths.
        /// </summary>
        public void UpdateTimer(string statusKeyword, float timeLeft)
        {
            turnGroup.Set(statusKeyword);
            turnTimerText.CheckDefaultFont().text = string.Format("{0:D2}:{1:D2}", (int)(timeLeft / 60f), (int)(timeLeft % 60f));
            secTimerText.CheckDefaultFont().text = string.Format("{0:D2}", (int)timeLeft);
            mSecTimerText.CheckDefaultFont().text = string.Format("{0:D2}", (int)((timeLeft % 1f) * 100f));
        }

        /// <summary>
        /// The controller is looked up once and then reused. Example: sec 3 loads the material
        /// whose path ends in "_3", and later calls for 3 reuse the cached copy.
        /// </summary>
        public void PlayAlertEffect(int sec)
        {
            if(controller == null)
            {
                controller = GameSystem.FindModule<TurnMarkerController>();
            }

            Material material;
            string path = "Materials/FXM_Each/" + "FxM_Each_UI_Countdown_Number_" + sec.ToString();

            if (controller.CountDownMatrials.TryGetValue(path, out material) == false)
            {
                material = BundleResources.Load<Material>(path);
                controller.CountDownMatrials.Add(path, material);
            }

            var effect = EffectTool.PlayOnce("Prefabs/Fx/Fx_Duel_UI_Countdown_Start", timerEffectGo.transform);
            var particle = effect.FindChildByName<UiParticles.UiParticles>("Number");
            particle.material = material;

            SoundModule.PlaySoundGroup("Bf_System_CountDown");
        }

        private void ClearAllEffects()
        {
            timerEffectGo.transform.ClearChildren();
        }
    }
}
