/*
 * Fills the arena preparation deck leader panel when an InitDeckLeader message arrives: the card
 * data goes to the leader card slot, and the leader name is passed to the text translator for the
 * name label.
 */
using ClientMV.UI.DeckEditor;
using EvtaRel.Data;
using Melvezo;
using UnityEngine.UI;

namespace ClientMV.UI.ArenaPreparation
{
	public class DeckLeader : MVUIPartBehaviour
	{
        public class InitDeckLeader : MessageBase
        {
			public string LeaderName;
			public CardData LeaderCardData;
        }

        [SceneObject("./")] LeaderCardSlot leaderCardSlot;
        [SceneObject("./Text_Leader")] Text leaderNameText;

        /// <summary>
        /// Init Deck Leader
        /// </summary>
        [Handler]
        void Handler(InitDeckLeader msg)
        {
            leaderCardSlot.SetLeader(msg.LeaderCardData);
            TextTranslatorEx.SetTextTranslator(leaderNameText, msg.LeaderName);
        }
    }
}
