// Stands in for DOTween (DG.Tweening.Core.DOTweenComponent): the hidden object whose Update plays every tween each frame.
using UnityEngine;

namespace DG.Tweening.Core
{
    public class DOTweenComponent : MonoBehaviour
    {
        void Update()
        {
            DOTween.Update(Time.deltaTime, Time.unscaledDeltaTime);
        }
    }
}
