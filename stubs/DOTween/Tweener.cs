// Stands in for DOTween (DG.Tweening.Tweener): a tween that moves one value from a start to an end.
namespace DG.Tweening
{
    public abstract class Tweener : Tween
    {
        // Starts the tween from this value instead of the one read when it starts; a new duration if given.
        public abstract Tweener ChangeStartValue(object newStartValue, float newDuration = -1f);

        // Makes the tween go from the given end value to the value the target has now, applied at once.
        internal abstract void SetFrom(bool relative);
    }
}
