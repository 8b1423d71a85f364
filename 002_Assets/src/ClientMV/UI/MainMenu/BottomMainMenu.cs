/*
 * Bottom navigation bar of the main menu. Awake indexes the GNBButtonView children under "Normal"
 * by their Type. Messages then change the panel style or a button's indicator through that index.
 * ShowMainMenu shows or hides the bar through the Animator, or by toggling it active. SelectButton
 * and BackButton restyle every button in one pass.
 */
using Melvezo;
using IxmeZa;
using Sirenix.Utilities;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace ClientMV.UI.MainMenu
{
    public class BottomMainMenu : MVUIPartBehaviour
    {
        /// <summary>
        /// Message that asks the bar to switch its panel style.
        /// </summary>
        public class ChangePanelState : MessageBase
        {
            public PanelState State;
        }

        public enum NewStatus
        {
            On,
            Off
        }

        public enum PanelState
        {
            DefaultFrame,
            NoShadow
        }

        public enum ButtonState
        {
            Normal,
            Select,
            Back,
            Disable,
        }

        [SceneObject("./")]
        StatusSelector statusSelector;

        [SceneObject("Normal")]
        Transform normalRoot;


        /// <summary>
        /// Starts as DefaultFrame, so a DefaultFrame request before any other change is ignored.
        /// </summary>
        PanelState panelState = PanelState.DefaultFrame;
        public State LastState { get; private set; }

        Animator animator;

        protected override void Awake()
        {
            base.Awake();

            // The bar is assumed visible at start, so a first ShowMainMenu(Show) returns early
            // without playing an animation.
            LastState = State.Show;

            animator = GetComponent<Animator>();

            List<GNBButtonView> buttonViews = new List<GNBButtonView>(normalRoot.GetComponentsInChildren<GNBButtonView>());
            // Dictionary.Add throws if two buttons share a Type.
            buttonViews.ForEach(x => buttonViewByType.Add(x.Type, x));
        }

        [Handler]
        private void Handler(ChangePanelState msg)
        {
            SetPanelState(msg.State);
        }

        [Handler]
        private void Handler(ReddotMessage.SetBottomMenuIndictorCall msg)
        {
            SetButtonIndicator(msg.Type, msg.Value);
        }

        public void ShowMainMenu(State state, bool isFast = false)
        {
            // The tutorial always forces the hidden state, whatever the caller asked for.
            if (JoinBattleLineModule.IsTutorial)
                state = State.Hide;

            // The feature button states are refreshed on every call, even when the early return
            // below skips the show/hide.
            Transform shopButton = normalRoot.FindChildByName("Button5_Shop");
            if (shopButton != null)
                FeatureMatrix.SetFeatureButtonState("Shop", shopButton.gameObject);

            Transform guildButton = normalRoot.FindChildByName("Button4_Community");
            if (guildButton != null)
                FeatureMatrix.SetFeatureButtonState("Guild", guildButton.gameObject);

            if (LastState == state)
                return;

            if (isFast)
            {
                // The fast path skips animation and only toggles the object's active state.
                gameObject.SetActive(!(state == State.Hide));
            }
            else
            {
                // The object must be active for the Animator to play, so it is activated even
                // before playing "Hide".
                gameObject.SetActive(true);
                StopAllCoroutines();

                switch (state)
                {
                    case State.Show:
                        animator.Play("Show");
                        break;
                    case State.Hide:
                        animator.Play("Hide");
                        break;
                }
            }

            LastState = state;
        }

        Dictionary<ButtonType, GNBButtonView> buttonViewByType = new Dictionary<ButtonType, GNBButtonView>();
        public void SelectButton(ButtonType type, params ButtonType[] disables)
        {
            // Every button becomes Normal except the chosen one, which becomes Select. Disables
            // are applied afterwards and win. SelectButton(A, B) gives A Select, B Disable and the
            // rest Normal.
            buttonViewByType.ForEach(x => x.Value.SetState(x.Value.Type != type ? ButtonState.Normal : ButtonState.Select));
            // Each disabled type must be registered, or the indexer throws.
            disables.ForEach(x => buttonViewByType[x].SetState(ButtonState.Disable));
        }

        public void BackButton(ButtonType type, params ButtonType[] disables)
        {
            buttonViewByType.ForEach(x => x.Value.SetState(x.Value.Type != type ? ButtonState.Normal : ButtonState.Back));
            disables.ForEach(x => buttonViewByType[x].SetState(ButtonState.Disable));
        }

        public void SetButtonIndicator(ButtonType type, bool value)
        {
            // The type must be one of the buttons indexed in Awake, or the lookup throws.
            buttonViewByType[type].ToggleIndicator(value);
        }

        private void SetPanelState(PanelState state)
        {
            if (panelState == state)
                return;

            switch (state)
            {
                case PanelState.DefaultFrame:
                case PanelState.NoShadow:
                    Debug.Log(string.Format("<UI> {0} {1} : SetPanelState {2}", GetType().Name, name, state));
                    // Passes the enum name, such as "NoShadow", as the selector key. Values other
                    // than the two listed are ignored.
                    statusSelector.Set(state.ToString());
                    panelState = state;
                    break;
            }

        }
    }
}
