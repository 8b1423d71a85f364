using UnityEngine;

namespace Melvezo
{
  /// <summary>
  /// 0 인자 혹은 클래스 default 생성자 동작을 하는 오브젝트가 필요할 경우 사용합니다. 단 클래스가 다른 클래스를 생성하여 필드로 들고 있을 경우 반드시 Cleanup()을 해줘야 합니다.
  /// </summary>
  public abstract class PoolableEntity<T> : PoolableEntityBase 
      where T : EntityBase, new()
  {
    /// <summary>
    /// EntityBase 정리 오브젝트 생성자. 
    /// 단 Spawn()을 하여 실제로 사용을 할 경우 OnSetup()가 호출되지 않으면 OnCleanup()이 호출되기 때문에 일부 오브젝트의 경우 정리할 오브젝트가 남아있을 수 있습니다.
    /// </summary>
    protected PoolableEntity()
    { }

    /// <summary>
    /// EntityBase 정리 오브젝트를 가져옵니다. Spawn()을 할 경우 OnSetup()이 반드시 호출되야합니다.
    /// </summary>
    /// <returns>EntityBase 포인터</returns>
    public static T Spawn()
    {
      // T must derive from this PoolableEntity<T>. Otherwise the as cast yields null and Setup
      // throws NullReferenceException.
      T entity = PoolableEntityBase.Pool.Spawn<T>();
      PoolableEntity<T> poolableEntity = entity as PoolableEntity<T>;
      poolableEntity.Setup();
      // The entity is returned even when OnSetup fails; it is then neither registered nor marked
      // initialized.
      return entity;
    }

    private void Setup()
    {
      // Raising the flag lets the guarded Cleanup below reset a reused pooled object instead of
      // logging an error. Cleanup clears the flag again.
      IsDespawning = true;
      this.Cleanup();

      // Injecting first makes the injected members available inside OnSetup.
      EntitySystem.Inject(this);

      if (!this.OnSetup())
      {
        // OnCleanup runs before Uninject, so injected members are still set while it runs.
        this.OnCleanup();
        EntitySystem.Uninject(this);
      }
      else
      {
        EntitySystem.Register(this);
        IsInitialized = true;
      }
    }

    protected abstract bool OnSetup();
  }
  /// <summary>
  /// 인자가 1개 들어가는 오브젝트가 필요할 경우 사용합니다. 단 클래스가 다른 클래스를 생성하여 필드로 들고 있을 경우 반드시 Cleanup()을 해줘야 합니다.
  /// </summary>
  public abstract class PoolableEntity<T, T1> : PoolableEntityBase
      where T : EntityBase, new()
  {
    /// <summary>
    /// EntityBase 정리 오브젝트 생성자. 
    /// 단 Spawn()을 하여 실제로 사용을 할 경우 OnSetup()가 호출되지 않으면 OnCleanup()이 호출되기 때문에 일부 오브젝트의 경우 정리할 오브젝트가 남아있을 수 있습니다.
    /// </summary>
    protected PoolableEntity()
    { }

    /// <summary>
    /// EntityBase 정리 오브젝트를 가져옵니다. Spawn()을 할 경우 OnSetup()이 반드시 호출되야합니다.
    /// </summary>
    /// <returns>EntityBase 포인터</returns>
    public static T Spawn(T1 arg1)
    {
      T entity = PoolableEntityBase.Pool.Spawn<T>();
      PoolableEntity<T, T1> poolableEntity = entity as PoolableEntity<T, T1>;
      poolableEntity.Setup(arg1);
      return entity;
    }

    /// <summary>
    /// Same sequence as the parameterless Setup, with the argument passed to OnSetup.
    /// </summary>
    private void Setup(T1 arg1)
    {
      IsDespawning = true;
      this.Cleanup();

      EntitySystem.Inject(this);

      if (!this.OnSetup(arg1))
      {
        this.OnCleanup();
        EntitySystem.Uninject(this);
      }
      else
      {
        EntitySystem.Register(this);
        IsInitialized = true;
      }
    }

    protected abstract bool OnSetup(T1 arg1);
  }
  /// <summary>
  /// 인자가 2개 들어가는 오브젝트가 필요할 경우 사용합니다. 단 클래스가 다른 클래스를 생성하여 필드로 들고 있을 경우 반드시 Cleanup()을 해줘야 합니다.
  /// </summary>
  public abstract class PoolableEntity<T, T1, T2> : PoolableEntityBase
      where T : EntityBase, new()
  {
    /// <summary>
    /// EntityBase 정리 오브젝트 생성자. 
    /// 단 Spawn()을 하여 실제로 사용을 할 경우 OnSetup()가 호출되지 않으면 OnCleanup()이 호출되기 때문에 일부 오브젝트의 경우 정리할 오브젝트가 남아있을 수 있습니다.
    /// </summary>
    protected PoolableEntity()
    { }

    /// <summary>
    /// EntityBase 정리 오브젝트를 가져옵니다. Spawn()을 할 경우 OnSetup()이 반드시 호출되야합니다.
    /// </summary>
    /// <returns>EntityBase 포인터</returns>
    public static T Spawn(T1 arg1, T2 arg2)
    {
      T entity = PoolableEntityBase.Pool.Spawn<T>();
      PoolableEntity<T, T1, T2> poolableEntity = entity as PoolableEntity<T, T1, T2>;
      poolableEntity.Setup(arg1, arg2);
      return entity;
    }

    /// <summary>
    /// Same sequence as the parameterless Setup, with both arguments passed to OnSetup.
    /// </summary>
    private void Setup(T1 arg1, T2 arg2)
    {
      IsDespawning = true;
      this.Cleanup();

      EntitySystem.Inject(this);

      if (!this.OnSetup(arg1, arg2))
      {
        this.OnCleanup();
        EntitySystem.Uninject(this);
      }
      else
      {
        EntitySystem.Register(this);
        IsInitialized = true;
      }
    }

    protected abstract bool OnSetup(T1 arg1, T2 arg2);
  }
  /// <summary>
  /// 인자가 3개 들어가는 오브젝트가 필요할 경우 사용합니다. 단 클래스가 다른 클래스를 생성하여 필드로 들고 있을 경우 반드시 Cleanup()을 해줘야 합니다.
  /// </summary>
  public abstract class PoolableEntity<T, T1, T2, T3> : PoolableEntityBase
      where T : EntityBase, new()
  {
    /// <summary>
    /// EntityBase 정리 오브젝트 생성자. 
    /// 단 Spawn()을 하여 실제로 사용을 할 경우 OnSetup()가 호출되지 않으면 OnCleanup()이 호출되기 때문에 일부 오브젝트의 경우 정리할 오브젝트가 남아있을 수 있습니다.
    /// </summary>
    protected PoolableEntity()
    { }

    /// <summary>
    /// EntityBase 정리 오브젝트를 가져옵니다. Spawn()을 할 경우 OnSetup()이 반드시 호출되야합니다.
    /// </summary>
    /// <returns>EntityBase 포인터</returns>
    public static T Spawn(T1 arg1, T2 arg2, T3 arg3)
    {
      T entity = PoolableEntityBase.Pool.Spawn<T>();
      PoolableEntity<T, T1, T2, T3> poolableEntity = entity as PoolableEntity<T, T1, T2, T3>;
      poolableEntity.Setup(arg1, arg2, arg3);
      return entity;
    }

    /// <summary>
    /// Same sequence as the parameterless Setup, with all three arguments passed to OnSetup.
    /// </summary>
    private void Setup(T1 arg1, T2 arg2, T3 arg3)
    {
      IsDespawning = true;
      this.Cleanup();

      EntitySystem.Inject(this);

      if (!this.OnSetup(arg1, arg2, arg3))
      {
        this.OnCleanup();
        EntitySystem.Uninject(this);
      }
      else
      {
        EntitySystem.Register(this);
        IsInitialized = true;
      }
    }

    protected abstract bool OnSetup(T1 arg1, T2 arg2, T3 arg3);
  }

  /// <summary>
  /// Poolable한 Entity의 기본 오브젝트 입니다. 상속받아 사용하세요.
  /// </summary>
  public abstract class PoolableEntityBase : EntityBase
  {
    /// <summary>
    /// One static flag shared by every poolable type. It is set just before each permitted Cleanup
    /// call and cleared by that call.
    /// </summary>
    protected static bool IsDespawning = false;
    /// <summary>
    /// A single Pool shared by all PoolableEntityBase subclasses.
    /// </summary>
    protected static Pool Pool = new Pool();
    protected PoolableEntityBase() 
    { }

    /// <summary>
    /// 단순히 Cleanup()을 호출하지 못하게 방호하는 함수입니다. 하위 오브젝트에서 Cleanup()을 호출해야할 경우 base.Cleanup()을 호출하되 내부적으로 이상동작이 없음을 확인하고 쓰세요.
    /// </summary>
    public override void Cleanup()
    {
      // A direct Cleanup call without the flag only logs an error, and base.Cleanup is skipped.
      if (!IsDespawning)
      {
        Debug.LogError("PoolableEntity.Cleanup(): Use Despawn() instead of Cleanup(). This is PoolableEntity: " + this.GetType().FullName);
        IsDespawning = false;
      }
      else
      {
        IsDespawning = false;
        base.Cleanup();
      }
    }

    /// <summary>
    /// PoolableEntity 사용을 끝냈을 경우 반드시 해줘야하는 정리 루틴입니다. Pool에 다시 집어넣는 역할을 합니다. Despawn()에 사용되는 오브젝트는 null로 초기화합니다.
    /// </summary>
    /// <typeparam name="T">자신이 속한 클래스</typeparam>
    /// <param name="e">Despawn할 PoolableEntity 오브젝트</param>
    public static void Despawn<T>(ref T e) where T : PoolableEntityBase
    {
      // A null reference does nothing.
      if (e == null)
        return;

      // Order matters: set the flag, run Cleanup, return the object to the pool, then null the
      // caller's variable so it no longer holds the pooled instance.
      IsDespawning = true;
      e.Cleanup();
      PoolableEntityBase.Pool.Despawn(e);
      e = null;
    }

    public static void DespawnThis(PoolableEntityBase e)
    {
      // Same as Despawn, but it cannot clear the caller's reference; use it to despawn from inside
      // an instance.
      if (e == null)
        return;

      IsDespawning = true;
      e.Cleanup();
      PoolableEntityBase.Pool.Despawn(e);
    }
  }
}
