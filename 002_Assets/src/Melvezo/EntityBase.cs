/*
 * Base for entities tied to the EntitySystem registry. Setup runs a Begin step that injects and an
 * End step that registers the entity and marks it initialized. Cleanup undoes both in reverse
 * order and does nothing until the End step has run. BeginSetup runs Cleanup first, so a pooled
 * instance can be set up again.
 */
using JetBrains.Annotations;
using UnityEngine;

namespace Melvezo
{
public abstract class EntityBase
{
    private static int s_id = 0;

    protected abstract void OnCleanup();


    protected EntityBase()
    {
        // Pre-increment on a shared static counter, so the first entity gets Id 1.
        Id = ++s_id;
    }

    public bool IsInitialized
    {
        get;
        protected set;
	}

    public int Id
    {
        get;
        private set;
    }

    public virtual void Update()
    {
    }

    public virtual void Cleanup()
    {
        if (!IsInitialized)
        {
            return;
        }

        OnCleanup();
        EntitySystem.Unregister(this);
        EntitySystem.Uninject(this);
        IsInitialized = false;
    }

    protected void BeginInitialize()
    {
        EntitySystem.Inject(this);
    }

    protected void EndInitialize()
    {
        EntitySystem.Register(this);
        IsInitialized = true;
    }

    protected void RevokeInitialize()
    {
        OnCleanup();
        EntitySystem.Uninject(this);
    }

    protected void BeginSetup()
    {
        Cleanup();
        EntitySystem.Inject(this);
    }

    protected void EndSetup()
    {
        EntitySystem.Register(this);
        IsInitialized = true;
    }

    protected void RevokeSetup()
    {
        OnCleanup();
        EntitySystem.Uninject(this);
    }
}

}
