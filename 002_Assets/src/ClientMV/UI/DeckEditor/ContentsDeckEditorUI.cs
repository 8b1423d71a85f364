/*
 * Drives the deck editor's contents panel. Incoming messages choose which mode panel is shown
 * (Blitz PVP slot, Lab Arena or Elimination) and record the duel type, and the buttons turn clicks
 * into outgoing messages. The duel type stored by either initialize handler is what the start
 * button later sends in StartDuel. The start button is enabled only while the latest deck-validity
 * message reports a valid deck.
 */
using UnityEngine;
using UnityEngine.UI;
using Melvezo;
using ClientMV.UI.Modal;
using ClientMV.Localization;
using ClientMV.Sound;

namespace ClientMV.UI.DeckEditor
{
    public class ContentsDeckEditorUI : MVUIPartBehaviour
    {
        public class Initialize : Melvezo.MessageBase
        {
            public EvtaRel.Duel.DuelType DuelType;
        }

        /// <summary>
        /// Blitz-only setup. OpenRankBlitz chooses between showing the rank button with the first
        /// comment text, or the second comment text alone.
        /// </summary>
        public class InitializeBlitz : Melvezo.MessageBase
        {            
            public bool OpenRankBlitz;
        }

        public class StartDuel : Melvezo.MessageBase
        {
            public EvtaRel.Duel.DuelType DuelType;
        }

        [Melvezo.SceneObject("./LabArena")]        
        private GameObject labArena;
        [Melvezo.SceneObject("./LabArenaRankButton")]        
        private Button labArenaRankButton;

        [Melvezo.SceneObject("./SlotPVP")]
        private GameObject slotPVP;
        [Melvezo.SceneObject("./SlotPVPRankButton")]
        private Button slotPVPRankButton;
        [Melvezo.SceneObject("./SlotPVP/CommentText")]
        private GameObject slotPVPComment1;
        [Melvezo.SceneObject("./SlotPVP/CommentText (2)")]
        private GameObject slotPVPComment2;

        [Melvezo.SceneObject("./Elimination")]
        private GameObject elimination;
        [Melvezo.SceneObject("./EliminationButton")]
        private Button eliminationRankButton;
        
        [Melvezo.SceneObject("./StartButton")]        
        private Button startButton;

        /// <summary>
        /// Last duel type received from Initialize or InitializeBlitz. It stays at the enum's
        /// default until one of them arrives, and it is copied into each StartDuel message.
        /// </summary>
        private EvtaRel.Duel.DuelType duelType;

        protected override void Awake()
        {
            base.Awake();
            // The lambda reads duelType when clicked, not when the listener is added, so later
            // initialize messages still change what is sent.
            startButton.onClick.AddListener(() =>
                {
                    SoundModule.PlayUISound(UISound.Click, startButton.gameObject);
                    new StartDuel() { DuelType = duelType }.Dispatch();
                });

            labArenaRankButton.onClick.AddListener(() =>
            {
                SoundModule.PlayUISound(UISound.Click, startButton.gameObject);
                new ShowLabArenaRankPopup().Dispatch();
            });

            eliminationRankButton.onClick.AddListener(() =>
            {
                SoundModule.PlayUISound(UISound.Click, startButton.gameObject);
                new ShowEliminationRankPopup().Dispatch();
            });
            
            slotPVPRankButton.onClick.AddListener(() =>
            {
                SoundModule.PlayUISound(UISound.Click, startButton.gameObject);
                new ShowSlotPVPRankPopup().Dispatch();
            });
        }

        [Melvezo.Handler]
        void Handler(Initialize msg)
        {
            duelType = msg.DuelType;
            
            // All three panels are hidden first so at most one stays on. A duel type outside the
            // three cases leaves all of them hidden.
            slotPVP.SetActive(false);            
            labArena.SetActive(false);
            elimination.SetActive(false);

            switch (duelType)
            {
                case EvtaRel.Duel.DuelType.BlitzPVP:
                    slotPVP.SetActive(true);
                    break;
                case EvtaRel.Duel.DuelType.LabArena:
                    labArena.SetActive(true);                    
                    break;
                case EvtaRel.Duel.DuelType.Elimination:
                    elimination.SetActive(true);
                    break;
            }
        }

        [Melvezo.Handler]
        void Handler(InitializeBlitz msg)
        {       
            // Unlike Initialize, this forces BlitzPVP whatever value was stored before.
            duelType = EvtaRel.Duel.DuelType.BlitzPVP;

            slotPVP.SetActive(true);
            labArena.SetActive(false);
            elimination.SetActive(false);

            // The rank button and first comment are shown or hidden together, and the second
            // comment takes their place when rank Blitz is closed.
            if (msg.OpenRankBlitz)
            {
                slotPVPRankButton.SetActive(true);
                slotPVPComment1.SetActive(true);
                slotPVPComment2.SetActive(false);
            }
            else
            {
                slotPVPRankButton.SetActive(false);
                slotPVPComment1.SetActive(false);
                slotPVPComment2.SetActive(true);
            }
        }

        [Melvezo.Handler]
        void Handler(DeckValidHelper.UpdateDeckValid msg)
        {
            // Any validity other than Valid, such as IsNotFull, disables the button.
            startButton.interactable = (msg.DeckValidType == DeckValidType.Valid);
        }

        /// <summary>
        /// Empty marker messages, each dispatched by its matching rank button in Awake.
        /// </summary>
        public class ShowLabArenaRankPopup : Melvezo.MessageBase
        {
        }

        public class ShowEliminationRankPopup : Melvezo.MessageBase
        {
        }

        public class ShowSlotPVPRankPopup : Melvezo.MessageBase
        {
        }
    }
}
