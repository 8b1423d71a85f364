/*
 * Fills a scroll view with clickable character-name entries. UpdateNames clears the old entries,
 * sorts the given names in place, and builds an entry for each one through AddValues. It stops
 * after a fixed number of entries. Each entry carries the click callback and is tinted when its
 * name has implemented trigger data. GetContentNames reads the displayed names back from the
 * viewport's children.
 */
using System.Collections.Generic;
using System.Linq;
using System;
using UnityEngine;
using UnityEngine.UI;
using Melvezo;


namespace ClientMV.DebugMenu
{
    internal class AddCharacterSearchBoxContent : MonoBehaviour
    {
        [SerializeField] private Transform scrollViewPort = default;
        [SerializeField] private GameObject characterNames = default;

        /// <summary>
        /// Because of the post-increment check in UpdateNames, up to 22 entries are built, not 20.
        /// </summary>
        private const int MAX_DRAW_COUNT = 20;


        public void AddValues(string name, Action<string> onClickCallback)
        {
            // The copy starts under the template's own transform and is then moved under the
            // viewport. Its local position z, rotation and scale are reset after the move so it
            // lines up with its siblings.
            var searchResultObject = GameObject.Instantiate(characterNames, characterNames.transform);
            searchResultObject.transform.SetParent(scrollViewPort);
            searchResultObject.transform.SetLocalPositionZ(0);
            searchResultObject.transform.localEulerAngles = new Vector3(0, 0, 0);
            searchResultObject.transform.localScale = new Vector3(1, 1, 1);

            var searchResult = searchResultObject.GetComponent<SearchResultContent>();
            searchResult.SetName(name);
            searchResult.OnClickCallback = onClickCallback;

            var button = searchResultObject.GetComponentInChildren<Button>();
            var image = button.GetComponent<Image>();
            // A name is drawn cyan only when the trigger repository reports it as implemented.
            if (Data.DB.TriggerDataRepository.IsImplemented(name))
                image.color = Color.cyan;
        }


        public void UpdateNames(List<string> names, Action<string> onClickCallback)
        {
            ClearChild();

            //sort
            names.Sort((lv, rv) =>
            {
                // These four names are returned as smaller than any other name, so they sort ahead
                // of the alphabetical remainder.
                if (lv == "Me" || lv == "Dummy" || lv == "SandbagM" || lv == "SandbagR")
                    return -1;
                if (rv == "Me" || rv == "Dummy" || rv == "SandbagM" || rv == "SandbagR")
                    return 1;

                return lv.CompareTo(rv);
            });

            var count = 0;
            foreach (var name in names)
            {
                AddValues(name, onClickCallback);

                // The entry is added before the check. With count starting at 0, the 22nd name
                // adds its entry and then sees 21 > 20, so the loop breaks.
                if (count++ > MAX_DRAW_COUNT)
                    break;
            }
        }


        public void ClearChild()
        {
            scrollViewPort.ClearChildren();
        }


        public List<string> GetContentNames()
        {
            // Every child of the viewport must carry a SearchResultContent, or GetComponent
            // returns null here.
            return scrollViewPort.transform.Cast<Transform>().Select(child => child.GetComponent<SearchResultContent>().GetName()).ToList();
        }
    }
}
