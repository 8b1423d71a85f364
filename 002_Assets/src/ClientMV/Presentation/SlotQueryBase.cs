/*
 * Player query base that carries a slot index and a slot enum.
 */
namespace ClientMV.Presentation
{
    public class SlotQueryBase : PlayerQueryBase
    {
        public int                SlotIndex;
        public EvtaRel.SlotEnum SlotEnum;
    }
}
