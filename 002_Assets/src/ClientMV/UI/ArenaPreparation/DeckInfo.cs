/*
 * Shows the deck's total cost against its limit, and makes the detail button dispatch
 * ShowDeckDetailCall.
 */
using Melvezo;
using DG.Tweening;
using ClientMV.Sound;
using UnityEngine;
using UnityEngine.UI;
using ClientMV.Localization;
using ClientMV.Protocol;
using IxmeZa;
using ClientMV.UI.Modal;
using ClientMV;
using EvtaRel;
using EvtaRel.Data;

namespace ClientMV.UI.ArenaPreparation
{
	public class DeckInfo : MVUIPartBehaviour
	{

		public class InitDeckCost : MessageBase
		{

			public int DeckCost;

			public int ValidDeckCost;

			public bool EnabledDetailViewButton;
		}

		public class ShowDeckDetailCall : MessageBase { }

		[SceneObject( "./Text_AverageNunber" )]
		private Text costText;

		[SceneObject("./Button_DeckDetailView")]
		private Button deckDetailViewButton;

		[SerializeField]
		private Color costOverColor;

        protected override void Awake()
        {
			base.Awake();
			this.deckDetailViewButton.onClick.AddListener(() => new ShowDeckDetailCall().Dispatch());
		}


		[Handler]
		private void Handler(InitDeckCost msg)
		{
			// Within the limit the number keeps the text's own colour; above it, it takes
			// costOverColor. For example, a cost of 32 against a limit of 30 shows the 32 tinted
			// and '/30' plain.
			Color targetColor = msg.DeckCost <= msg.ValidDeckCost ? costText.color : this.costOverColor;
			string textColor = "#" + ColorUtility.ToHtmlStringRGBA(targetColor);

			this.costText.CheckDefaultFont().text = string.Format( "<color={0}>{1}</color>/{2}", textColor, msg.DeckCost, msg.ValidDeckCost );

			this.deckDetailViewButton.enabled = msg.EnabledDetailViewButton;
		}
	}
}
