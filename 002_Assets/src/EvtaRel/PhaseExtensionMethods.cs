/*
 * Extension methods that step a turn through its phases in the fixed cycle TurnBegin,
 * EveryTurnTrigger, Main, Draw, TurnEnd and back to TurnBegin. They also report which phases start
 * automatically.
 */
namespace EvtaRel
{
    public static class PhaseExtensionMethods
    {
        //次のフェイズを取得する。
        //現在のフェイズがターンエンドフェイズの場合は、ターンビギンフェイズが返ってくる。
        public static Phase GetNextPhase(this Phase p)
        {
            switch (p)
            {
                case Phase.TurnBeginPhase: return Phase.EveryTurnTriggerPhase;
                case Phase.EveryTurnTriggerPhase: return Phase.MainPhase;
                case Phase.MainPhase: return Phase.DrawPhase;
                case Phase.DrawPhase: return Phase.TurnEndPhase;
                case Phase.TurnEndPhase: return Phase.TurnBeginPhase;
            }
            // Any phase value outside the five listed falls through to MainPhase.
            return Phase.MainPhase;
        }

        //指定したフェイズが自動で開始される場合はtrue
        public static bool IsAutoStartPhase(this Phase p)
        {
            switch (p)
            {
                case Phase.TurnBeginPhase:
                case Phase.EveryTurnTriggerPhase:
                case Phase.MainPhase:
                case Phase.TurnEndPhase:
                    return true;
                case Phase.DrawPhase:
                    return false;
            }
            // Phases other than the five listed count as not auto-starting, the same as DrawPhase.
            return false;
        }
    }
}
