namespace ClientMV.Roguelike
{
    // 로그라이크 지도 한 쪽(EventPage)에 놓인 칸 하나. 고르면 Process 로 반영합니다
    public abstract class EventCut
    {
        protected EventCut(RoguelikeEventType type)
        {
            Type = type;
        }


        public RoguelikeEventType Type { get; private set; }


        public abstract void Process(RoguelikeModule roguelikeModule);
    }
}
