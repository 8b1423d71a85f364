/*
 * Base class for the game's modules. Every hook has an empty default, so a subclass overrides only
 * the lifecycle and update callbacks it needs. The protected statics give module code Unity object
 * creation, destruction and persistence plus module lookup, by forwarding to UnityEngine.Object
 * and GameSystem.
 */
namespace Melvezo
{
    /// <summary>
    /// 모듈 클래스
    /// </summary>
    public class Module : IModule
    {
        // ------------------------------------------------------------------------
        // Lifecycle Extension Methods
        // ------------------------------------------------------------------------
        public virtual void OnRegistered() { }
        public virtual void OnUnregistering() { }
        // ------------------------------------------------------------------------
        // System Interface Extension Methods
        // ------------------------------------------------------------------------
        public virtual void Update() { }
        public virtual void FixedUpdate() { }
        // ------------------------------------------------------------------------
        // Rendering Optional Extension Methods
        // ------------------------------------------------------------------------
        public virtual void LastUpdate() { }
        // ------------------------------------------------------------------------
        // Unity Object Helpers (모듈은 MonoBehaviour 가 아니므로 UnityEngine.Object 의 것을 그대로 부릅니다)
        // ------------------------------------------------------------------------
        protected static T Instantiate<T>(T original) where T : UnityEngine.Object { return UnityEngine.Object.Instantiate(original); }
        protected static T Instantiate<T>(T original, UnityEngine.Transform parent) where T : UnityEngine.Object { return UnityEngine.Object.Instantiate(original, parent); }
        protected static void DontDestroyOnLoad(UnityEngine.Object target) { UnityEngine.Object.DontDestroyOnLoad(target); }
        protected static void Destroy(UnityEngine.Object target) { UnityEngine.Object.Destroy(target); }
        /// <summary>
        /// Forwards to GameSystem.FindModule, so the result depends on which modules GameSystem has
        /// registered.
        /// </summary>
        protected static T FindModule<T>() where T : class { return GameSystem.FindModule<T>(); }
    }
}
