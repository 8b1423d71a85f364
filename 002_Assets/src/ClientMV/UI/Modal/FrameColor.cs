/*
 * Modal frame colors: gray-blue by default, or red.
 */
namespace ClientMV.UI.Modal
{
    public enum FrameColor
    {
        GrayBlue,
        Red,
    }
}
