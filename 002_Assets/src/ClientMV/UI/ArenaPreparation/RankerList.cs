/*
 * Shows a ranking list in a scroll view: a SetList message replaces its items, then, after a
 * fixed-update wait, scrolls to the given start index.
 */
using System.Collections;
using System.Collections.Generic;
using Melvezo;
using UnityEngine;

namespace ClientMV.UI.ArenaPreparation
{
    public class RankerList : MVUIPartBehaviour
    {
        public class SetList : MessageBase
        {
            public List<IScrollItemData> List;
            public int startIndex;
        }

        [SceneObject("./")]
        private MVScrollRect scrollRect;

        public RankerList()
        {
        }

        [Handler]
        private IEnumerator Handler(SetList msg)
        {
            scrollRect.SetData<IScrollItemData>(msg.List);
            yield return WaitFor.FixedUpdate();
            // Start index 0 snaps to the top; any other index is centered.
            scrollRect.MoveToItem(msg.startIndex, msg.startIndex == 0 ? MVScrollRect.SnapPosition.Top : MVScrollRect.SnapPosition.Center, 0.5f);
        }
    }
}
