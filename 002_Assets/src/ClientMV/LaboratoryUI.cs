/*
 * Shows the Laboratory entry buttons, keeping them invisible behind a transparent canvas group
 * until an Initialize message arrives. The message activates and fills every button whose duel
 * type has data and deactivates the rest. The list is then revealed once the screen is displaying.
 */
using EvtaRel.Duel;
using Melvezo;
using ClientMV.UI;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace ClientMV
{
    public class LaboratoryUI : MVUIPartBehaviour
    {
        [SceneObject("./ScrollRect")]
        Transform scrollRect;

        List<LaboratoryContentsButton> contentsList;
        CanvasGroup canvasGroup;


        protected override void Awake()
        {
            base.Awake();
            contentsList = new List<LaboratoryContentsButton>(scrollRect.GetComponentsInChildren<LaboratoryContentsButton>());
            canvasGroup = scrollRect.GetOrAddComponent<CanvasGroup>();
            // Stays invisible until data has been applied by the Initialize handler.
            canvasGroup.alpha = 0.0f;
        }

        [Handler]
        IEnumerator Handler(Initialize msg)
        {
            foreach (var contents in contentsList)
            {
                if (msg.ContentsDataDic.ContainsKey(contents.DuelType))
                {
                    contents.SetActive(true);
                    contents.SetData(msg.ContentsDataDic[contents.DuelType]);
                }
                else
                {
                    contents.SetActive(false);
                }
            }

            // Waits one frame, then for the screen to be displaying, before making the list
            // visible.
            yield return null;
            yield return WaitFor.OnDisplaying();
            canvasGroup.alpha = 1.0f;
        }

        public class Initialize : MessageBase
        {
            public Dictionary<DuelType, LaboratoryContentsData> ContentsDataDic;
        }
    }
}
