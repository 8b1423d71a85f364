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
    }
}
