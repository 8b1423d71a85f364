/*
 * Entity lifecycle contracts: resettable entities take zero to three typed arguments through
 * Setup, disposable ones take them through Initialize, and separate interfaces add first-awake,
 * update, late-update and late-destroyed hooks.
 */
namespace Melvezo
{
    public interface IEntityBase
    {
        void Cleanup();
    }

    /// <summary>
    /// The resettable variants differ only in how many arguments Setup takes, with one type
    /// parameter per argument.
    /// </summary>
    public interface IResettableEntity : IResettableEntityBase
    {
        void Setup();
    }

    public interface IResettableEntity<T1> : IResettableEntityBase
    {
        void Setup(T1 arg1);
    }

    public interface IResettableEntity<T1, T2> : IResettableEntityBase
    {
        void Setup(T1 arg1, T2 arg2);
    }

    public interface IResettableEntity<T1, T2, T3> : IResettableEntityBase
    {
        void Setup(T1 arg1, T2 arg2, T3 arg3);
    }

    /// <summary>
    /// The same pattern as the resettable set, using Initialize in place of Setup and
    /// IDisposableEntityBase as the base.
    /// </summary>
    public interface IDisposableEntity : IDisposableEntityBase
    {
        void Initialize();
    }

    public interface IDisposableEntity <T1> : IDisposableEntityBase
    {
        void Initialize(T1 arg1);
    }

    public interface IDisposableEntity<T1, T2> : IDisposableEntityBase
    {
        void Initialize(T1 arg1, T2 arg2);
    }

    public interface IDisposableEntity<T1, T2, T3> : IDisposableEntityBase
    {
        void Initialize(T1 arg1, T2 arg2, T3 arg3);
    }

    #region =====Entity Lifecycles=====
    /// <summary>
    /// A hook that carries a priority exposes it as an int property next to the method.
    /// </summary>
    public interface IFirstAwake
    {
        int FirstAwakePriority { get; }
        void FirstAwake();
    }

    /// <summary>
    /// IEntityUpdate is the only lifecycle interface here that extends IEntityBase, so its
    /// implementers must also provide Cleanup.
    /// </summary>
    public interface IEntityUpdate : IEntityBase
    {
        void Update();
    }

    public interface ILateDestroyed
    {
        void OnLateDestroyed();
    }

    public interface ILateUpdate
    {
        int LateUpdatePriority { get; }
        void LateUpdate();
    }
    #endregion
}
