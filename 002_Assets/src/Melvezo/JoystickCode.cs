/*
 * Joystick buttons and axes with explicit values, each enum keeping zero for None.
 */
namespace Melvezo
{
    /// <summary>
    /// Buttons run from 1 to 13 with no gaps.
    /// </summary>
    public enum JoystickButton
    {
        None = 0,

        A = 1,
        B = 2,
        X = 3,
        Y = 4,
        DpadLeft = 5,
        DpadRight = 6,
        DpadUp = 7,
        DpadDown = 8,
        Pause = 9,
        L1 = 10,
        R1 = 11,
        L2 = 12,
        R2 = 13
    }

    /// <summary>
    /// Named axes run from 1 to 6, with both triggers counted as axes.
    /// </summary>
    public enum JoystickAxis
    {
        None = 0,
        LeftAxisX = 1,
        LeftAxisY = 2,
        RightAxisX = 3,
        RightAxisY = 4,
        LeftTrigger = 5,
        RightTrigger = 6
    }

    /// <summary>
    /// Raw axes run from 1 to 15, and each name's ordinal matches its value, so AxisX is 1 and
    /// Axis15th is 15.
    /// </summary>
    public enum JoystickAxisRaw
    {
        None = 0,
        AxisX = 1,
        AxisY = 2,
        Axis3rd = 3,
        Axis4th = 4,
        Axis5th = 5,
        Axis6th = 6,
        Axis7th = 7,
        Axis8th = 8,
        Axis9th = 9,
        Axis10th = 10,
        Axis11th = 11,
        Axis12th = 12,
        Axis13th = 13,
        Axis14th = 14,
        Axis15th = 15,
    }
}
