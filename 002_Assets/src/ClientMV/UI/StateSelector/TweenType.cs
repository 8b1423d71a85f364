/*
 * Tween kinds, visible only inside this assembly.
 */
namespace ClientMV.UI.StateSelector
{
    internal enum TweenType
    {
        /// <summary>
        /// Alpha is 0, so an unset tween type gives a fade.
        /// </summary>
        Alpha,
        Color,
        Move,
        MoveX,
        MoveY,
        Scale,
        ScaleX,
        ScaleY,
        Rotation,
        ShakeScale,
        ShakePosition,
    }
}
