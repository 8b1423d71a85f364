/*
 * Shows a caution popup with a description and Cancel and Start buttons; each button plays a click
 * sound, closes the popup, then runs its callback, and the back button also runs the cancel
 * callback. Initialize wires everything and opens the popup itself.
 */
using System;
using Melvezo;
using UnityEngine;
using UnityEngine.UI;
using ClientMV.Sound;
using ClientMV.Localization;

namespace ClientMV.UI.Modal
{
    public class CautionEntryPopup : BasePopup
    {
        [SceneObject( "./Text_Description" ) ]
        UnityEngine.UI.Text descriptionText;

        [SceneObject( "./Button_Cancel" ) ]
        UnityEngine.UI.Button cancelButton;

		[SceneObject( "./Button_Start" ) ]
        UnityEngine.UI.Button startButton;

        /// <summary>
        /// Listeners are added, not replaced, on each call.
        /// </summary>
        public void Initialize( string description, Action onCancel, Action onStart)
        {
            OnBackButton += onCancel;
            FontManager.CheckDefaultFont( descriptionText ).text = description;
            cancelButton.onClick.AddListener( () =>
            {
                SoundModule.PlayUISound( UISound.Click, cancelButton.gameObject );
                Close();
                onCancel?.Invoke();
            } );

			startButton.onClick.AddListener( () =>
            {
                SoundModule.PlayUISound( UISound.Click, startButton.gameObject );
                Close();
                onStart?.Invoke();
            } );

            Open();
        }

    }
}
