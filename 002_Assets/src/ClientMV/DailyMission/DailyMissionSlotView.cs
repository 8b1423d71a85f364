/*
 * Two immutable MessageBase messages: one carries an event quest group name, the other an
 * EventNewsItem, and each value is fixed at construction.
 */
using ClientMV.Protocol;
using Melvezo;

namespace ClientMV.DailyMission
{
    public class MoveToEventQuest : MessageBase
    {
        public readonly string GroupName;

        public MoveToEventQuest(string groupName)
        {
            GroupName = groupName;
        }
    }
    
    public class GetAllEventQuestRewards : MessageBase
    {
        public readonly EventNewsItem EventNewsItem;

        public GetAllEventQuestRewards(EventNewsItem eventNewsItem)
        {
            EventNewsItem = eventNewsItem;
        }
    }
}
