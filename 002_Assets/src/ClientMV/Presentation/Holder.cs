using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

namespace ClientMV.Presentation
{
    /// <summary>
    /// 연출이 쓰는 트윈, 이펙트, 파티클 등을 끝날 때까지 잡아 둡니다.
    /// 끝난 트윈과 파괴된 오브젝트는 다음 Add 때 놓습니다.
    /// </summary>
    public static class Holder
    {
        static readonly List<object> held = new List<object>();

        public static void Add(object obj)
        {
            if (obj == null)
                return;

            held.RemoveAll(IsFinished);
            if (held.Contains(obj) == false)
                held.Add(obj);
        }

        public static void Remove(object obj)
        {
            held.Remove(obj);
        }

        static bool IsFinished(object obj)
        {
            var tween = obj as Tween;
            if (tween != null)
                return tween.IsActive() == false;

            var unityObject = obj as Object;
            if (ReferenceEquals(unityObject, null) == false)
                return unityObject == null;

            return false;
        }
    }
}
