/*
 * Wraps one effect object spawned from a prefab path under a parent transform. The constructor
 * loads it through EffectTool.PlayOnce, attaches or reuses a Canvas for sort order, and then hides
 * it until Show is called. Pause and Resume freeze and restart the child particle systems, which
 * are found on the first Pause. DestroySelf returns the object to EffectPrefabPool at most once.
 * Show, Hide, Pause, Resume and canvas setup first check for a null object, so a failed load turns
 * them into no-ops.
 */
namespace ClientMV.DuelScene
{
    using Melvezo;
    using UnityEngine;

    public class AllOutAttackEffectPrefabInstance
    {
        #region Private Fields

        private string prefabPath;
        private Transform parent;

        /// <summary>
        /// Lets Pause and Resume act only when the state actually changes, so repeated calls do
        /// nothing.
        /// </summary>
        private bool isPaused;
        /// <summary>
        /// Set after the first despawn so that later DestroySelf calls do not hand the same object
        /// to the pool again.
        /// </summary>
        private bool isKilled;
        private bool useOverrideSorting;

        private ParticleSystem[] particleSystems;
        private Canvas canvas;

        #endregion Private Fields

        #region Public Constructors

        public AllOutAttackEffectPrefabInstance(string prefabPath, Transform parent, bool useOverrideSorting = false)
        {
            this.prefabPath = prefabPath;
            this.parent = parent;
            this.useOverrideSorting = useOverrideSorting;
            // Initialize must run before Hide, because Hide works only once EffectGameObject
            // exists; as a result, every new instance starts inactive.
            Initialize();
            Hide();
        }

        #endregion Public Constructors

        #region Public Properties

        public GameObject EffectGameObject { get; private set; }

        public Transform Transform
        {
            get
            {
                return EffectGameObject.transform;
            }
        }

        /// <summary>
        /// Returns -1 when there is no canvas, which happens only if the prefab failed to load. The
        /// setter forces overrideSorting on, so a value set here takes effect even when the
        /// instance was built without useOverrideSorting.
        /// </summary>
        public int SortingOrder
        {
            get
            {
                if (canvas != null)
                {
                    return canvas.sortingOrder;
                }
                else
                {
                    return -1;
                }
            }

            set
            {
                if (canvas != null)
                {
                    canvas.overrideSorting = true;
                    canvas.sortingOrder = value;
                }
            }
        }

        #endregion Public Properties

        #region Public Methods

        public void Show()
        {
            if (!IsBroken())
            {
                EffectGameObject.SetActive(true);
            }
        }

        public void Hide()
        {
            if (!IsBroken())
            {
                EffectGameObject.SetActive(false);
            }
        }

        public void Pause()
        {
            if (IsBroken() || isPaused)
            {
                return;
            }

            // A null or empty result counts as "none found", so if no particle systems were found,
            // collection runs again on the next Pause.
            if (!HasParticleSystems())
            {
                CollectParticleSystems();
            }

            if (HasParticleSystems())
            {
                foreach (var particleSystem in particleSystems)
                {
                    particleSystem.Pause();
                }
            }

            // The flag is set even when there are no particle systems, so the matching Resume only
            // clears it.
            isPaused = true;
        }

        public void Resume()
        {
            if (IsBroken() || isPaused == false)
            {
                return;
            }

            // Resume does not collect particle systems itself; it relies on the array that Pause
            // filled.
            if (HasParticleSystems())
            {
                foreach (var particleSystem in particleSystems)
                {
                    particleSystem.Play();
                }
            }

            isPaused = false;
        }

        public void DestroySelf()
        {
            if ((EffectGameObject != null) && (isKilled == false))
            {
                var instance = EffectGameObject;
                ClientMV.Presentation.EffectPrefabPool.Despawn(instance, true);
                isKilled = true;
            }
        }

        #endregion Public Methods

        #region Private Methods

        private void Initialize()
        {
            LoadPrefab();
            AssembleComponents();
        }

        private void LoadPrefab()
        {
            EffectGameObject = CommonTools.EffectTool.PlayOnce(prefabPath, parent);
        }

        private void AssembleComponents()
        {
            if (!IsBroken())
            {
                // GetOrAddComponent reuses a Canvas that the prefab already has, instead of adding
                // a second one.
                canvas = EffectGameObject.GetOrAddComponent<Canvas>();
                if (useOverrideSorting)
                {
                    canvas.overrideSorting = true;
                }
            }
        }

        private void CollectParticleSystems()
        {
            particleSystems = EffectGameObject.GetComponentsInChildren<ParticleSystem>();
        }

        private bool IsBroken()
        {
            return EffectGameObject == null;
        }

        private bool HasParticleSystems()
        {
            // The array is null until the first Pause, so this check covers both "not yet
            // collected" and "collected but empty".
            return particleSystems.IsNullOrEmpty() == false;
        }

        #endregion Private Methods
    }
}
