/*
 * Event news list entry that adds optional clear and maximum counts and exposes the EventNewsItem
 * member as EventNewsData.
 */
namespace ClientMV.UI
{
    public class EventNewsScrollData : EventScrollData
    {
        public int? ClearCount { get; set; }
        public int? MaxCount { get; set; }
        public ClientMV.Protocol.EventNewsItem EventNewsData { get { return EventNewsItem; } set { EventNewsItem = value; } }
    }
}
