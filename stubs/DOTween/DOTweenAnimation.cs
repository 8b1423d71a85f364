// Stands in for DOTween Pro (DG.Tweening.DOTweenAnimation): the inspector-made tween component; callers only switch it on and off.
using UnityEngine;

namespace DG.Tweening
{
    public class DOTweenAnimation : MonoBehaviour
    {
    }
}
