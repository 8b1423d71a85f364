/*
 * Scroll row payload holding the card rows for the request card list.
 */
using System.Collections.Generic;
using ClientMV.Protocol;

namespace ClientMV.UI.Guild
{
    public class RequestCardScrollData : IScrollItemData
    {
        public List<CardRow> CardRowList;
    }
}
