
/*
 * One interface for a power that acts when handed the RoguelikeModule.
 */
namespace ClientMV.Roguelike
{
    public interface IPower
    {
        void Process(RoguelikeModule roguelikeModule);
    }
}
