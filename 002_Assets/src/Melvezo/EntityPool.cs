/*
 * Pools entities, running Setup on spawn and Cleanup on despawn. Spawn picks the Setup overload by
 * argument count, matching the entity against the IResettableEntity variant with the same type
 * arguments. All closed EntityPool<T> types share one Pool held in the non-generic base.
 */
namespace Melvezo
{
public class EntityPool
{
    protected static Pool Pool = new Pool();
}

public class EntityPool<T> : EntityPool where T : class, IResettableEntityBase, new()
{
    public static T Spawn()
    {
        T entity = Pool.Spawn<T>();

        var rEntity = entity as IResettableEntity;
        if (rEntity == null)
        {
            UnityEngine.Debug.LogError("EntityPool.Spawn(): Can't spawn with 0 argument: " + typeof(T));
            return null;
        }

        rEntity.Setup();

        return entity;
    }

    public static T Spawn<T1>(T1 arg1)
    {
        T entity = Pool.Spawn<T>();

        // If T lacks the matching variant, the cast gives null and Spawn logs and returns null.
        // For example, Spawn<int>(5) needs T to implement IResettableEntity<int>.
        var rEntity = entity as IResettableEntity<T1>;
        if (rEntity == null)
        {
            UnityEngine.Debug.LogError("EntityPool.Spawn(): Can't spawn with 1 argument: " + typeof(T));
            return null;
        }

        rEntity.Setup(arg1);

        return entity;
    }

    public static T Spawn<T1, T2>(T1 arg1, T2 arg2)
    {
        T entity = Pool.Spawn<T>();

        var rEntity = entity as IResettableEntity<T1, T2>;
        if (rEntity == null)
        {
            UnityEngine.Debug.LogError("EntityPool.Spawn(): Can't spawn with 2 argument: " + typeof(T));
            return null;
        }

        rEntity.Setup(arg1, arg2);

        return entity;
    }

    public static T Spawn<T1, T2, T3>(T1 arg1, T2 arg2, T3 arg3)
    {
        T entity = Pool.Spawn<T>();

        var rEntity = entity as IResettableEntity<T1, T2, T3>;
        if (rEntity == null)
        {
            UnityEngine.Debug.LogError("EntityPool.Spawn(): Can't spawn with 3 argument: " + typeof(T));
            return null;
        }

        rEntity.Setup(arg1, arg2, arg3);

        return entity;
    }

    public static void Despawn(T e)
    {
        if (e == null)
        {
            return;
        }

        // Cleanup runs before the instance returns to the pool, so it is unregistered before it
        // can be handed out again.
        e.Cleanup();
        Pool.Despawn(e);
    }

    public static void Despawn(ref T e)
    {
        if (e == null)
        {
            return;
        }

        e.Cleanup();
        Pool.Despawn(e);
        // Clears the caller's variable so it cannot keep using the pooled instance.
        e = null;
    }
}

}
