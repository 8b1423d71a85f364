/*
 * Fills a scroll view with clickable name entries, one per name. UpdateNames clears the viewport,
 * sorts the caller's list in place so that four fixed test names come first, and hands each name
 * to AddValues until the draw cap is passed. AddValues clones the characterNames template under
 * scrollViewPort, gives it the name and click callback, and tints its button cyan when
 * TriggerDataRepository reports the name as implemented. GetContentNames reads the names back from
 * the viewport's children in child order.
 */
using static ClientMV.Data.DB;
using ClientMV.Localization;
using Melvezo;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace ClientMV.DebugMenu
{
    partial class AddCharacterSearchBoxContent : MonoBehaviour
    {
        public void AddValues(string name, Action<string> onClickCallback)
        {
            // The clone starts at the template's world position and rotation, so its local Z,
            // rotation and scale are reset below to make it sit flat in the viewport.
            GameObject newSearchResult = Instantiate(characterNames, characterNames.transform.position, characterNames.transform.rotation, scrollViewPort);
            newSearchResult.transform.SetLocalPositionZ(0);
            newSearchResult.transform.localEulerAngles = new Vector3(0, 0, 0);            newSearchResult.transform.localScale = new Vector3(1, 1, 1);
            SearchResultContent searchResult = newSearchResult.GetComponent<SearchResultContent>();
            searchResult.SetName(name);
            searchResult.OnClickCallback = onClickCallback;

            // The tint goes on the Image of the first Button found under the entry.
            Image icon = newSearchResult.GetComponentInChildren<Button>().GetComponent<Image>();
            if (TriggerDataRepository.IsImplemented(name))
            {
                icon.color = Color.cyan;
            }
        }

        public void UpdateNames(List<string> names, Action<string> onClickCallback)
        {
            ClearChild();
            // Sort rule: "Me", "Dummy", "SandbagM" and "SandbagR" go before all other names,
            // ordered among themselves by CompareTo, and the rest follow by CompareTo; for example
            // ["Zed", "Me", "Alpha", "Dummy"] becomes ["Dummy", "Me", "Alpha", "Zed"].
            names.Sort((lv, rv) => 
            {
                if ((lv == "Me" || lv == "Dummy" || lv == "SandbagM" || lv == "SandbagR") && (rv == "Me" || rv == "Dummy" || rv == "SandbagM" || rv == "SandbagR")) return lv.CompareTo(rv);
                if (lv == "Me" || lv == "Dummy" || lv == "SandbagM" || lv == "SandbagR") return -1;
                if (rv == "Me" || rv == "Dummy" || rv == "SandbagM" || rv == "SandbagR") return 1;
                return lv.CompareTo(rv);
            });
            int cnt = 0;
            foreach (string name in names)
            {
                AddValues(name, onClickCallback);
                // The check runs after the entry is added and compares the count before
                // incrementing, so with MAX_DRAW_COUNT = 2 entries 0, 1, 2 and 3 are added and the
                // loop breaks after the fourth.
                if (cnt++ > MAX_DRAW_COUNT)
                {
                    break;
                }
            }
        }

        public void ClearChild()
        {
            scrollViewPort.ClearChildren();
        }

        public List<string> GetContentNames()
        {
            // Every child of the viewport must carry a SearchResultContent.
            List<string> contentNames = scrollViewPort.transform.Cast<Transform>().Select(child => child.GetComponent<SearchResultContent>().GetName()).ToList();
            return contentNames;
        }
    }
}
