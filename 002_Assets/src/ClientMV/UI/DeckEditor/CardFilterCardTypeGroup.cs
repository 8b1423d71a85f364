/*
 * Card-type filter with three toggles. Index 0 covers TeamCharacter, Order and Sigil, index 1
 * covers TeamCharacter and Order, and any later index covers Sigil. The filter value is the OR of
 * the CardType flags of the toggles that are on. Having the first toggle on counts as all on.
 */
using UnityEngine;
using UnityEngine.UI;
using ClientMV.Sound;

namespace ClientMV.UI.DeckEditor
{
    public class CardFilterCardTypeGroup : CardFilterGroup
    {
        public override FilterType FilterType => FilterType.CardType;
        public override bool IsAllOn => toggleList[0].isOn;

        protected override void Awake()
        {
            base.Awake();

            // Switching the row layout and each toggle's fitters off and back on makes them mark
            // their layout for rebuild, so toggle widths are refitted to their label text.
            HorizontalLayoutGroup horizontalLayoutGroup = GetComponentInChildren<HorizontalLayoutGroup>();
            horizontalLayoutGroup.enabled = false;

            foreach (Toggle toggle in toggleList)
            {
                ContentSizeFitter fitter = toggle.GetComponent<ContentSizeFitter>();
                ContentSizeFitter innerFitter = toggle.GetComponentInChildren<Text>().transform.GetComponent<ContentSizeFitter>();
                fitter.enabled = false;
                innerFitter.enabled = false;

                innerFitter.enabled = true;
                fitter.enabled = true;
            }

            horizontalLayoutGroup.enabled = true;
        }

        public override void Initialize()
        {
            // The filter starts with the all-types toggle on.
            toggleList[0].isOn = true;
        }

        public override int GetFilter()
        {
            int result = 0;
            for (int i = 0; i < toggleList.Count; i++)
            {
                if (toggleList[i].isOn)
                {
                    if(i == 0)
                    {
                        result |= (int)Data.CardType.TeamCharacter;
                        result |= (int)Data.CardType.Order;
                        result |= (int)Data.CardType.Sigil;
                    }
                    else if(i == 1)
                    {
                        result |= (int)Data.CardType.TeamCharacter;
                        result |= (int)Data.CardType.Order;
                    }
                    else
                        result |= (int)Data.CardType.Sigil;
                }
            }

            return result;
        }

        public override void SetFilter(int filter)
        {
            if (filter == 0)
                return;

            // A toggle turns on only if the filter equals its combination exactly. A filter of
            // TeamCharacter|Order turns on toggle 1 and leaves toggles 0 and 2 off. A value that
            // matches no combination leaves every toggle off.
            for (int i = 0; i < toggleList.Count; i++)
            {
                int cardType = 0;
                if(i == 0)
                {
                    cardType |= (int)Data.CardType.TeamCharacter;
                    cardType |= (int)Data.CardType.Order;
                    cardType |= (int)Data.CardType.Sigil;
                }
                else if(i == 1)
                {
                    cardType |= (int)Data.CardType.TeamCharacter;
                    cardType |= (int)Data.CardType.Order;
                }
                else
                    cardType |= (int)Data.CardType.Sigil;

                toggleList[i].isOn = filter == cardType;
            }
        }

        /// <summary>
        /// Only a toggle being switched on plays a sound, and none plays while MuteSound is set.
        /// </summary>
        protected override void PlaySingleToggleSound(bool isOn)
        {
            if (MuteSound)
                return;

            if (isOn)
                SoundModule.PlayToggleSound(true);
        }
    }
}
