/*
 * Chat entry for a scrolling list; it adds a chat type, text and index to IScrollItemData.
 */
using ClientMV.UI.Guild;

namespace ClientMV.UI.Guild
{
    public interface IChatData : IScrollItemData
    {
        ChatType ChatType { get; set; }
        string ChatText { get; set; }
        long ChatIndex { get; set; }
    }
}
