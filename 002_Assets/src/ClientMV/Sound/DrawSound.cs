/*
 * Sound choice for a draw: single card, several cards, or silent.
 */
namespace ClientMV.Sound
{
    public enum DrawSound
    {
        Single,
        Multiple,
        None
    }
}
