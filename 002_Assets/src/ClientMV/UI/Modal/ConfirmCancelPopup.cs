/*
 * A reusable modal with a red or gray-blue frame, an optional title, and zero, one or two buttons.
 * Each Initialize overload picks the frame and content states, text colors and labels, then hooks
 * up callbacks. Every callback runs from an OnClose handler, and the shared clickedCancel flag,
 * set by whichever control closed the popup, decides which one runs. Buttons and the background
 * each register three listeners in order: set the flag, play a sound, call Close, so the flag is
 * already set when the OnClose handlers read it. Each overload ends by deactivating the object.
 */
using System;
using Melvezo;
using UnityEngine;
using UnityEngine.UI;
using Sirenix.OdinInspector;
using ClientMV.Sound;
using ClientMV.Localization;
using ClientMV.UI.StateSelector;

namespace ClientMV.UI.Modal
{
    public class ConfirmCancelPopup : BasePopup
    {
        [SceneObject( "./Frame" ) ]
        StatusSelector frameSelector;

        [SceneObject( "./Contents" ) ]
        StatusSelector contentsSelector;

        [SceneObject( "./Background" ) ]
        BackgroundTrigger bgTrigger;

        // Title
        [SceneObject( "./TitleText" ) ]
        UnityEngine.UI.Text titleText;
        
        [SceneObject( "./ContentText" ) ]
        UnityEngine.UI.Text contentText;
        
        [SceneObject( "./DescriptionText" ) ]
        UnityEngine.UI.Text descriptionText;
        
        [SceneObject( "./ConfirmButton" ) ]
        UnityEngine.UI.Button confirmButton;
        
        [SceneObject( "./ConfirmButton/Text" ) ]
        UnityEngine.UI.Text confirmText;
        
        [SceneObject( "./ConfirmButton/TextDisable" ) ]
        UnityEngine.UI.Text confirmDisableText;
        
        [SceneObject( "./CancelButton" ) ]
        UnityEngine.UI.Button cancelButton;

        [SceneObject( "./CancelButton/Text" ) ]
        UnityEngine.UI.Text cancelText;

        [SceneObject( "./CancelButton/TextDisable" ) ]
        UnityEngine.UI.Text cancelDisableText;



        [UnityEngine.SerializeField]
        [TitleGroup("FrameRed - Text Color")]
        UnityEngine.Color titleColor_FR;

        [UnityEngine.SerializeField]
        [TitleGroup("FrameRed - Text Color")]
        UnityEngine.Color contentColor_FR;

        [UnityEngine.SerializeField]
        [TitleGroup("FrameRed - Text Color")]
        UnityEngine.Color descriptionColor_FR;

        
        [UnityEngine.SerializeField]
        [TitleGroup("FrameGrayBlue - Text Color")]
        UnityEngine.Color titleColor_FGB;
        
        [UnityEngine.SerializeField]
        [TitleGroup("FrameGrayBlue - Text Color")]
        UnityEngine.Color contentColor_FGB;
        
        [UnityEngine.SerializeField]
        [TitleGroup("FrameGrayBlue - Text Color")]
        UnityEngine.Color descriptionColor_FGB;


        /// <summary>
        /// True between OnOpen and OnClose; it is set and cleared only by the handlers in Awake.
        /// </summary>
        bool opened = false;
        /// <summary>
        /// Starts true and only a confirm click sets it false, so any close that does not come from
        /// the confirm button, such as a background tap, runs the background and cancel callbacks
        /// rather than the confirm one.
        /// </summary>
        bool clickedCancel = true;

        protected override void Awake()
        {
            base.Awake();

            OnOpen += () => 
            {
                opened = true;
            };
            OnClose += () =>
            {
                if( !opened )
                {
                    return;
                }
                opened = false;
            };
        }

        /// <summary>
        /// Message-only variant: both buttons are hidden, and a background tap closes the popup and
        /// runs backgroundAction.
        /// </summary>
        public void Initialize( string description, Action backgroundAction, FrameColor color = FrameColor.GrayBlue)
        {
            // The frame state name is the enum member's name, e.g. FrameColor.Red selects "Red".
            frameSelector.Set( color.ToString() );
            contentsSelector.Set( "UnTitle" );
            SetTextColor( color );
            SetBGTrigger( backgroundAction );
            SetUnTitleContent( description );
            confirmButton.SetActive( false );
            cancelButton.SetActive( false );
            SoundModule.PlayUISound( UISound.Popup, gameObject );
            gameObject.SetActive(false);
        }

        /// <summary>
        /// Single-button variant: the background trigger also receives confirmAction, so a
        /// background tap runs it too, because the tap leaves clickedCancel true and the background
        /// handler fires on true.
        /// </summary>
        public void Initialize(string description, string confirmText, Action confirmAction, FrameColor color = FrameColor.GrayBlue)
        {
            frameSelector.Set( color.ToString() );
            contentsSelector.Set( "UnTitle" );
            SetTextColor( color );
            SetBGTrigger( confirmAction );
            SetUnTitleContent( description );
            SetConfirm( confirmText, confirmAction );
            cancelButton.SetActive( false );
            SoundModule.PlayUISound( UISound.Popup, gameObject );
            gameObject.SetActive(false);
        }

        /// <summary>
        /// Same as the single-button variant, but with the "Title" content state showing the title
        /// and content texts instead of the description.
        /// </summary>
        public void Initialize(string title, string content, string confirmText, Action confirmAction, FrameColor color = FrameColor.GrayBlue)
        {
            frameSelector.Set( color.ToString() );
            contentsSelector.Set( "Title" );
            SetTextColor( color );
            SetBGTrigger( confirmAction );
            SetTitleContent( title, content );
            SetConfirm( confirmText, confirmAction );
            cancelButton.SetActive( false );
            SoundModule.PlayUISound( UISound.Popup, gameObject );
            gameObject.SetActive(false);
        }
        
        /// <summary>
        /// Two-button variant. With useBackgroundClose the background has no action of its own, but
        /// its tap sets clickedCancel to true, so the cancel handler runs cancelAction; without the
        /// flag the background gets no listeners here.
        /// </summary>
        public void Initialize(string description, string confirmText, string cancelText, Action confirmAction, Action cancelAction, FrameColor color = FrameColor.GrayBlue, bool useBackgroundClose=false)
        {
            frameSelector.Set( color.ToString() );
            contentsSelector.Set( "UnTitle" );
            SetTextColor( color );
            if (useBackgroundClose)
            {
                SetBGTrigger();
            }
            SetUnTitleContent( description );
            SetConfirm( confirmText, confirmAction );
            SetCancel( cancelText, cancelAction );
            SoundModule.PlayUISound( UISound.Popup, gameObject );
            gameObject.SetActive(false);
        }
        
        /// <summary>
        /// Titled two-button variant; the background flag works as in the untitled one.
        /// </summary>
        public void Initialize(string title, string content, string confirmText, string cancelText, Action confirmAction, Action cancelAction, FrameColor color = FrameColor.GrayBlue, bool useBacgroundClose=false)
        {
            frameSelector.Set( color.ToString() );
            contentsSelector.Set( "Title" );
            SetTextColor( color );
            if(useBacgroundClose)
            {
                SetBGTrigger();
            }
            SetTitleContent( title, content );
            SetConfirm( confirmText, confirmAction );
            SetCancel( cancelText, cancelAction );
            SoundModule.PlayUISound( UISound.Popup, gameObject );
            gameObject.SetActive(false);
        }
        
        /// <summary>
        /// Only GrayBlue and Red have colors; any other FrameColor leaves the three text colors as
        /// they were.
        /// </summary>
        void SetTextColor(FrameColor color)
        {
            switch ( color )
            {
                case FrameColor.GrayBlue:
                    titleText.color = titleColor_FGB;
                    contentText.color = contentColor_FGB;
                    descriptionText.color = descriptionColor_FGB;
                    break;
                case FrameColor.Red:
                    titleText.color = titleColor_FR;
                    contentText.color = contentColor_FR;
                    descriptionText.color = descriptionColor_FR;
                    break;
            }
        }
                
        /// <summary>
        /// When called with no argument, only the flag, sound and close listeners have an effect;
        /// the OnClose handler skips a null action.
        /// </summary>
        void SetBGTrigger(Action backgroundAction = null)
        {
            // Handlers added to OnClose and to the buttons add up with each Initialize call on the
            // same instance.
            OnClose += () =>
            {
                if ( backgroundAction is not null &&
                     clickedCancel == true )
                {
                    backgroundAction.Invoke();
                }
            };

            // A background tap sets clickedCancel to true, plays the cancel sound, then closes, so
            // the OnClose handlers see true.
            bgTrigger.AddListener(() =>
            {
                clickedCancel = true;
            });
            bgTrigger.AddListener(() =>
            {
                SoundModule.PlayUISound(UISound.Cancel, bgTrigger.gameObject);
            });
            bgTrigger.AddListener(Close);
        }



        void SetUnTitleContent(string description)
        {
            this.descriptionText.CheckDefaultFont().CheckDefaultFont().text = description;
        }

        void SetTitleContent( string title, string content)
        {
            this.titleText.CheckDefaultFont().CheckDefaultFont().text = title;
            this.contentText.CheckDefaultFont().CheckDefaultFont().text = content;
        }
        
        /// <summary>
        /// The normal and the disabled label both get the same text.
        /// </summary>
        void SetConfirm(string confirmText, Action confirmAction)
        {
            this.confirmText.CheckDefaultFont().CheckDefaultFont().text = confirmText;
            this.confirmDisableText.CheckDefaultFont().CheckDefaultFont().text = confirmText;
            // Runs confirmAction only when the close came from the confirm button, the only place
            // where clickedCancel becomes false.
            OnClose += () =>
            {
                if ( confirmAction is not null &&
                     clickedCancel == false )
                {
                    confirmAction.Invoke();
                }
            };
            confirmButton.onClick.AddListener(() =>
            {
                clickedCancel = false;
            });
            confirmButton.onClick.AddListener(() =>
            {
                SoundModule.PlayUISound(UISound.Confirm, confirmButton.gameObject);
            });
            confirmButton.onClick.AddListener(Close);
        }

        
        /// <summary>
        /// Mirrors SetConfirm with the flag set to true, and is the only step that shows the cancel
        /// button; the overloads that skip it hide the button.
        /// </summary>
        void SetCancel(string cancelText, Action cancelAction)
        {
            this.cancelText.CheckDefaultFont().CheckDefaultFont().text = cancelText;
            this.cancelDisableText.CheckDefaultFont().CheckDefaultFont().text = cancelText;
            OnClose += () =>
            {
                if ( cancelAction is not null &&
                     clickedCancel == true )
                {
                    cancelAction.Invoke();
                }
            };
            cancelButton.onClick.AddListener(() =>
            {
                clickedCancel = true;
            });
            cancelButton.onClick.AddListener(() =>
            {
                SoundModule.PlayUISound(UISound.Cancel, cancelButton.gameObject);
            });
            cancelButton.onClick.AddListener(Close);
            cancelButton.SetActive(true);
        }
    }
}
