/*
 * Configures the laboratory arena deck editor. Its binder lists every test arena card instead of
 * the player's cards, and its leader choice covers every non-variant leader. The Level filter and
 * the item buttons are absent, and saved settings use keys starting with "Laboratory_Arena".
 */
using ClientMV.Data;
namespace ClientMV.DeckEditor
{
    using EvtaRel.Data;
    using System.Collections.Generic;
    using static ClientMV.Data.DB;
    using System.Linq;

    public class DeckEditorHelper_LabArena : DeckEditorHelper
    {
        public override DeckType DeckType
        {
            get { return DeckType.Laboratory_Arena; }
        }

        public DeckEditorHelper_LabArena()
        {
            UsedFilterList = new List<UI.FilterType>(new UI.FilterType[]
                {
                    UI.FilterType.Cost,
                    UI.FilterType.Rarity,
                    UI.FilterType.CardType,
                    UI.FilterType.Ability,
                    UI.FilterType.Season,
                });

            ViewUpgradeButton = false;
            ViewDecomposeButton = false;
            VIewGetInfoButton = false;
        }

        public override List<CardElement> GetBinderList()
        {
            var result = new List<CardElement>();

            int index = 0;
            foreach (var name in CardDataRepository.GetAllTestArenaCardNames())
            {
                // Every card is built at level 1 with extra 0 and with no new-card or indicator
                // flag; Index is its position in the list.
                result.Add(new CardElement(name, 1, 0, index, false, false));
                ++index;
            }
            return result;
        }

        public override List<LeaderData> GetLeaderList()
        {
            // Starts from the owned leaders, then appends each repository leader the list does not
            // already contain, so owned leaders stay at the front.
            var leaderList = base.GetLeaderList();

            foreach (var allLeaders in LeaderDataRepository.GetAllLeader())
            {
                if (!leaderList.Contains(allLeaders))
                    leaderList.Add(allLeaders);
            }

            // 변체 캐릭터는 실험실에서 고를수 없음
            return leaderList.Where(leaderData => !(leaderData is VariantLeaderData)).ToList();
        }
    }
}
