/*
 * Names the two sides of a PVP turn; Count equals their number.
 */
namespace ClientMV.Protocol
{
    public enum PVPTurnSide
    {
        Challenger,
        Challenged,
        Count
    }
}
