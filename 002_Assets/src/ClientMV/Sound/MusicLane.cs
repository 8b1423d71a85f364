/*
 * Three music lanes: left, center and right, with Left as the default.
 */
namespace ClientMV.Sound
{
    public enum MusicLane
    {
        Left,
        Center,
        Right,
    }
}
