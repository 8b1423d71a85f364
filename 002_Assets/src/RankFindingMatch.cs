/*
 * Animated matching window that switches between its Show and Hide animator states, plus a cancel
 * button that plays the cancel sound once Init has added its listener.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Sirenix.OdinInspector;
using ClientMV.Sound;

public class RankFindingMatch : UIBehaviour
{
    
    [SerializeField, Indent(1), FoldoutGroup("Object Link")]
    Animator matchingWindow = null;
    [SerializeField, Indent(1), FoldoutGroup("Object Link")]
    public Button cancelButton = null;
    bool matchingWindowToggle = false;
    public void Init() {
        this.cancelButton.onClick.AddListener(
            () => {
                SoundModule.PlayUISound(UISound.Cancel);
            }
        );
    }

    [ContextMenu("Test")]
    public void ToggleMatchWindow() {
        // The flag starts false, so the first call plays Show and each later call plays the other
        // state.
        matchingWindowToggle = !matchingWindowToggle;

        matchingWindow.Play((!matchingWindowToggle) ? "Hide" : "Show");
    }
}
