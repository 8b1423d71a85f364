// Stands in for DOTween (DG.Tweening): the enums callers name (Ease, LoopType, RotateMode, UpdateType, ScrambleMode).
namespace DG.Tweening
{
    public enum Ease
    {
        Unset, Linear,
        InSine, OutSine, InOutSine,
        InQuad, OutQuad, InOutQuad,
        InCubic, OutCubic, InOutCubic,
        InQuart, OutQuart, InOutQuart,
        InQuint, OutQuint, InOutQuint,
        InExpo, OutExpo, InOutExpo,
        InCirc, OutCirc, InOutCirc,
        InElastic, OutElastic, InOutElastic,
        InBack, OutBack, InOutBack,
        InBounce, OutBounce, InOutBounce,
        Flash, InFlash, OutFlash, InOutFlash,
        INTERNAL_Zero, INTERNAL_Custom
    }

    public enum LoopType { Restart, Yoyo, Incremental }

    public enum RotateMode { Fast, FastBeyond360, WorldAxisAdd, LocalAxisAdd }

    public enum UpdateType { Normal, Late, Fixed, Manual }

    public enum ScrambleMode { None, All, Uppercase, Lowercase, Numerals, Custom }

    public delegate void TweenCallback();
}

namespace DG.Tweening.Core
{
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);
}

namespace DG.Tweening.Core.Enums
{
    // How a tween is moved to a position: by the frame update, or by a Goto/Complete call (no OnUpdate then).
    public enum UpdateMode { Update, Goto, IgnoreOnUpdate }
}
