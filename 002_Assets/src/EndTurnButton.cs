/*
 * Drives the duel scene's end-turn button. Clicking it disables the button and dispatches the
 * duel's end-phase action. The Interactable property shows or hides the button through the
 * controller animation. OnEnable resets the timer display and caches the button's StatusSelector,
 * which SetButtonEmphasis needs, so emphasis should be set only after the object has been enabled.
 */
using ClientMV.Localization;
using ClientMV.Sound;
using ClientMV.UI;
using Melvezo;
using UnityEngine;
using UnityEngine.UI;

public class EndTurnButton : MonoBehaviour
{
    [SerializeField]
    private Button button;

    [SerializeField]
    private Text timerText;

    [SerializeField]
    private Animator timerAnimator;

    [SerializeField]
    private Animator controllerAniamtor;

    private StatusSelector buttonStatusSelector;

    private bool interactable = false;
    private void Start()
    {
        this.button.onClick.AddListener(this.EndTurn);
    }

    // 내 메인 페이즈를 끝낸다: 듀얼의 페이즈 끝 액션을 듀얼 모듈에 더한다
    private void EndTurn()
    {
        // Without a duel module or duel the click does nothing, and the button stays interactable.
        var duel = GameSystem.FindModule<ClientMV.DuelScene.DuelSceneMainModule>()?.Duel;
        if (duel == null)
        {
            return;
        }

        // The button is disabled before dispatching, so a second click cannot queue another
        // end-phase action.
        this.Interactable = false;
        new ClientMV.DuelScene.DuelSceneMainModule.AddActionMessage { Action = duel.CreateEndPhaseAction() }.Dispatch();
    }

    public Button Button
    {
        get
        {
            return this.button;
        }
    }

    public bool Interactable
    {
        get
        {
            return this.interactable;
        }

        set
        {
            // Assigning the current value again is ignored, so the animations and the alarm sound
            // play only on a real change.
            if (value == this.interactable)
            {
                return;
            }

            this.interactable = value;
            this.button.interactable = value;
            // Every change clears the timer text and hides the timer animator.
            this.timerText.CheckDefaultFont().text = string.Empty;

            this.timerAnimator.enabled = false;
            this.timerAnimator.SetActive(false);

            this.controllerAniamtor.Play(!value ? "Hide" : "Show");

            if (this.interactable == true)
            {
                SoundModule.PlaySoundGroup("Bf_Stage_AllOutAttack_alarm");
            }
        }
    }

    private void OnEnable()
    {
        this.timerText.CheckDefaultFont().text = string.Empty;

        this.timerAnimator.enabled = false;
        this.timerAnimator.SetActive(false);

        this.buttonStatusSelector = this.button.GetComponent<StatusSelector>();
    }

    public void SetButtonEmphasis(bool emphasis)
    {
        // Emphasis shows only while the button is interactable. Asking for emphasis on a disabled
        // button selects the Off state.
        var statusKey = (emphasis && this.Interactable) ? "EmphasisEffect_On" : "EmphasisEffect_Off";
        this.buttonStatusSelector.Set(statusKey);
    }

    public void SetInputBlock(bool enable)
    {
        // Expects a RaycastTarget component on this object; enabling it turns the input block on.
        var inputBlock = this.gameObject.GetComponent<RaycastTarget>();

        inputBlock.enabled = enable;
    }

}
