/*
 * Keeps at most one running DOTween tween per integer key through a single shared instance,
 * holding each tween only weakly. Add stops any tween already stored under the key before storing
 * the new one. Kill, Clean and FindTween all accept entries whose tween has already been
 * collected.
 */
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using IxmeZa;

namespace ClientMV
{
    public class ActiveTweenPool
    {
        private int addedCount;
        private readonly int CLEAN_COUNT = 100;
        private Dictionary<int, WeakReference<Tween>> pool = new Dictionary<int, WeakReference<Tween>>();

        private static ActiveTweenPool instance = new ActiveTweenPool();
        public static ActiveTweenPool Instance => instance;

        /// <summary>
        /// Killing first keeps Dictionary.Add from throwing on a repeated key, and it stops the
        /// tween being replaced. Because addedCount must exceed CLEAN_COUNT, the sweep runs on
        /// every 101st add, and then the counter restarts.
        /// </summary>
        public void Add(int hashCode, Tween tween)
        {
            Kill(hashCode);

            pool.Add(hashCode, new WeakReference<Tween>(tween));

            addedCount++;

            if (addedCount > CLEAN_COUNT)
            {
                Clean();

                addedCount = 0;
            }
        }

        public void Kill(int hashCode, bool complete = false)
        {
            pool.TryGetValue(hashCode, out var tween);

            if (tween != null)
            {
                if (tween.IsAlive)
                {
                    tween.Target.Pause();
                    tween.Target.Kill(complete);
                }

                pool.Remove(hashCode);
            }
        }

        public void Clean()
        {
            foreach (var i in pool.ToArray())
            {
                if (i.Value.IsAlive == false ||
                    i.Value.Target.IsActive() == false)
                {
                    pool.Remove(i.Key);
                }
            }
        }

        public Tween FindTween(int hashCode)
        {
            pool.TryGetValue(hashCode, out var tween);

            return tween != null && tween.IsAlive ? tween.Target : null;
        }
    }
}
