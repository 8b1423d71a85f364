// Stands in for DOTween (DG.Tweening.Plugins.Options): the options a value tween carries.
namespace DG.Tweening.Plugins.Options
{
    public struct NoOptions { }

    public struct FloatOptions
    {
        public bool snapping;
    }

    /// <summary>
    /// DOTween's VectorOptions also has an axisConstraint field, which this stub leaves out.
    /// </summary>
    public struct VectorOptions
    {
        public bool snapping;
    }

    public struct StringOptions
    {
        public bool richTextEnabled;
        public ScrambleMode scrambleMode;
    }
}
