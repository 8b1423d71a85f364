/*
 * Filters a mail reward list down to card rewards that carry a random-box name and, when at least
 * one exists, prepares their product names plus a card-pack descriptor keyed by the first such
 * reward's box name. TryToOpenRandomBoxAndPopup then dispatches a ShowRandomBox message carrying
 * those values and the caller's callback. It returns false when no random-box cards were found, so
 * the caller can fall back to other handling.
 */
using ClientMV.Presentation;
using ClientMV.UI.Shop;
using Melvezo;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ClientMV.UI.Modal
{
    public class RandomBoxWithinPopupMessage
    {
        private IEnumerable<MailCardRewardData> mailRewards;
        private IEnumerable<MailCardRewardData> cardsFromRandomBox;
        private List<string> cardNamesInRandomBox;
        private RandomBoxCardPackData randomBoxCardPackData;

        public RandomBoxWithinPopupMessage(List<MailRewardData> mailReward)
        {
            // OfType keeps only MailCardRewardData entries; the query is deferred, so it reads the
            // passed list each time it is enumerated.
            mailRewards = mailReward.OfType<MailCardRewardData>();

            CollectCardsFromRandomBox();

            // Initialize must only run when a random-box card exists, because
            // BelongedRandomBoxName calls First, which throws on an empty sequence.
            if (HasCardsInRandomBox())
            {
                Initialize();
            }
        }

        private void CollectCardsFromRandomBox()
        {
            cardsFromRandomBox = mailRewards.Where(mailRewardData => !mailRewardData.RandomName.IsNullOrEmpty());
        }

        private void Initialize()
        {
            cardNamesInRandomBox = cardsFromRandomBox.Select(mailRewardData => mailRewardData.ProductName).ToList();
            // The pack key comes from the first matching card only; box names on later cards are
            // not used.
            RandomBoxCardPackDataConverter randomBoxCardPackDataConverter = new RandomBoxCardPackDataConverter( BelongedRandomBoxName());
            randomBoxCardPackData = randomBoxCardPackDataConverter.RandomBoxCardPackData;
        }

        /// <summary>
        /// Returns true after dispatching the popup message, false when there was nothing to show.
        /// </summary>
        public bool TryToOpenRandomBoxAndPopup(Action callBack)
        {
            if (HasCardsInRandomBox())
            {
                ShowRandomBox showRandomBox = new ShowRandomBox();
                showRandomBox.CardNames = cardNamesInRandomBox;
                showRandomBox.CardPackData = randomBoxCardPackData;
                showRandomBox.OnComplete = callBack;
                showRandomBox.Dispatch();
                return true;
            }
            return false;
        }

        private bool HasCardsInRandomBox()
        {
            return cardsFromRandomBox.Any();
        }

        private string BelongedRandomBoxName()
        {
            var first = cardsFromRandomBox.First();
            return first.RandomName;
        }
    }

    /// <summary>
    /// Wraps a box key into a RandomBoxCardPackData whose only field set is RandomBoxKey.
    /// </summary>
    public class RandomBoxCardPackDataConverter
    {
        string key;

        public RandomBoxCardPackDataConverter(string key)
        {
            this.key = key;
            Convert();
        }

        public RandomBoxCardPackData RandomBoxCardPackData { get; private set; }

        private void Convert()
        {
            var data = new RandomBoxCardPackData();
            data.RandomBoxKey = key;
            RandomBoxCardPackData = data;
        }
    }
}
