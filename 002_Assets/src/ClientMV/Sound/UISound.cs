/*
 * UI sound effects, from Buy through Popup, with Buy as the default.
 */
namespace ClientMV.Sound
{
    public enum UISound
    {
        Buy,
        Cancel,
        CheckboxDown,
        CheckboxUp,
        Click,
        Confirm,
        Drag,
        MoneyCount,
        Popup
    }
}
