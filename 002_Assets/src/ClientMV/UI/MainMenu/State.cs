/*
 * Main menu display state: shown, minimized, or hidden.
 */
namespace ClientMV.UI.MainMenu
{
    public enum State
    {
        Show,
        Mini,
        Hide
    }
}
