/*
 * Plain data holders for event quests and their objectives, plus a row component that shows one
 * objective's text, its progress count and a progress or complete state.
 */
using ClientMV.Localization;
using ClientMV.UI.StateSelector;
using Melvezo;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace ClientMV.UI
{
    public class EventQuestObjectiveItem : MVUIPartBehaviour
    {
        #region SceneObject
        [SceneObject("./")]
        StateSelector_V3 selector = null;

        [SceneObject("./Text_Comment")]
        Text commentText = null;

        [SceneObject("./Text_Status")]
        Text countText = null;
        #endregion

        #region public
        /// <summary>
        /// Falls back to showing the raw description key when translation leaves the text empty.
        /// </summary>
        public void SetData(EventQuestObjectiveUIData data)
        {
            int progressCount = data.ProgressCount;
            int maxCount = data.MaxCount;
            commentText.SetTextTranslator(data.DescriptionKey);
            if (commentText.text.IsNullOrEmpty())
            {
                FontManager.CheckDefaultFont(commentText).text = data.DescriptionKey;
            }

            // The count is shown only for objectives that need more than one step, so a 1/1
            // objective shows just its check state.
            countText.SetActive(maxCount > 1);
            FontManager.CheckDefaultFont(countText.GetComponent<Text>()).text = $"{progressCount}/{maxCount}";

            // Progress equal to or above the maximum counts as complete, for example 3/3 or 4/3.
            selector.Set(progressCount < maxCount ? "CheckPointProgress" : "CheckPointComplete");
        }
        #endregion
    }

    public class EventQuestUIData
    {
        public int ID { get; set; }

        public string TitleKey { get; set; }

        public string CommentKey { get; set; }

        public List<ProductData> RewardList { get; set; }
    }

    public class EventQuestObjectiveUIData
    {
        public int ID { get; set; }
        public string DescriptionKey { get; set; }
        public int ProgressCount { get; set; }
        public int MaxCount { get; set; }
    }
}
