/*
 * Contract for a reusable scroll list item.
 */
using System;
using EvtaRel.Data;

namespace ClientMV.UI
{
    public interface IScrollItem
    {
        int Index { get; set; }

        /// <summary>
        /// SetData loads an item's content, and UpdateItem refreshes it against its MVScrollRect.
        /// </summary>
        void SetData(IScrollItemData data);
        void UpdateItem(MVScrollRect mvScrollRect);
    }
}
