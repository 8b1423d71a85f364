using UnityEngine;

namespace Melvezo
{
  /// <summary>
  /// 0 인자 혹은 클래스 default 생성자 동작을 하는 오브젝트가 필요할 경우 사용합니다. 단 클래스가 다른 클래스를 생성하여 필드로 들고 있을 경우 반드시 Cleanup()을 해줘야 합니다.
  /// </summary>
  public abstract class ResettableEntity : EntityBase, IResettableEntity
  {
    /// <summary>
    /// EntityBase 정리 오브젝트 생성자. 
    /// 단 Setup()을 하여 실제로 사용을 할 경우 OnSetup()가 호출되지 않으면 OnCleanup()이 호출되기 때문에 일부 오브젝트의 경우 정리할 오브젝트가 남아있을 수 있습니다.
    /// </summary>
    protected ResettableEntity()
    { }

    /// <summary>
    /// 리셋가능한 정리 오브젝트를 세팅합니다. 반드시 호출해야 합니다.
    /// </summary>
    public new void Setup()
    {
      // Cleanup runs first, so calling Setup again resets an entity that was set up before it is
      // reinjected.
      this.Cleanup();

      // Inject runs before OnSetup, so auto-constructed [Part] fields already exist when OnSetup
      // runs.
      EntitySystem.Inject(this);

      // On failure the entity is rolled back with OnCleanup and Uninject. It is not registered,
      // and IsInitialized is not set here.
      if (!this.OnSetup())
      {
        this.OnCleanup();
        EntitySystem.Uninject(this);
      }
      else
      {
        // The entity is registered and marked initialized only after OnSetup returns true.
        EntitySystem.Register(this);
        IsInitialized = true;
      }
    }

    protected abstract bool OnSetup();
  }

  /// <summary>
  /// 인자가 1개 들어가는 오브젝트가 필요할 경우 사용합니다. 단 클래스가 다른 클래스를 생성하여 필드로 들고 있을 경우 반드시 Cleanup()을 해줘야 합니다.
  /// </summary>
  public abstract class ResettableEntity<T1> : EntityBase, IResettableEntity<T1>
  {
    /// <summary>
    /// EntityBase 정리 오브젝트 생성자. 
    /// 단 Setup()을 하여 실제로 사용을 할 경우 OnSetup()가 호출되지 않으면 OnCleanup()이 호출되기 때문에 일부 오브젝트의 경우 정리할 오브젝트가 남아있을 수 있습니다.
    /// </summary>
    protected ResettableEntity()
    { }

    /// <summary>
    /// 리셋가능한 정리 오브젝트를 세팅합니다. 반드시 호출해야 합니다.
    /// </summary>
    /// <param name="arg1">첫번째 인자</param>
    public void Setup(T1 arg1)
    {
      // Same order as the parameterless Setup: cleanup, inject, OnSetup, then register or roll
      // back.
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
  public abstract class ResettableEntity<T1, T2> : EntityBase, IResettableEntity<T1, T2>
  {
    /// <summary>
    /// EntityBase 정리 오브젝트 생성자. 
    /// 단 Setup()을 하여 실제로 사용을 할 경우 OnSetup()가 호출되지 않으면 OnCleanup()이 호출되기 때문에 일부 오브젝트의 경우 정리할 오브젝트가 남아있을 수 있습니다.
    /// </summary>
    protected ResettableEntity()
    { }

    /// <summary>
    /// 리셋가능한 정리 오브젝트를 세팅합니다. 반드시 호출해야 합니다.
    /// </summary>
    /// <param name="arg1">첫번째 인자</param>
    /// <param name="arg2">두번째 인자</param>
    public void Setup(T1 arg1, T2 arg2)
    {
      // Same order as the parameterless Setup: cleanup, inject, OnSetup, then register or roll
      // back.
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
  public abstract class ResettableEntity<T1, T2, T3> : EntityBase, IResettableEntity<T1, T2, T3>
  {
    /// <summary>
    /// EntityBase 정리 오브젝트 생성자. 
    /// 단 Setup()을 하여 실제로 사용을 할 경우 OnSetup()가 호출되지 않으면 OnCleanup()이 호출되기 때문에 일부 오브젝트의 경우 정리할 오브젝트가 남아있을 수 있습니다.
    /// </summary>
    protected ResettableEntity()
    { }

    /// <summary>
    /// 리셋가능한 정리 오브젝트를 세팅합니다. 반드시 호출해야 합니다.
    /// </summary>
    /// <param name="arg1">첫번째 인자</param>
    /// <param name="arg2">두번째 인자</param>
    /// <param name="arg3">세번째 인자</param>
    public void Setup(T1 arg1, T2 arg2, T3 arg3)
    {
      // Same order as the parameterless Setup: cleanup, inject, OnSetup, then register or roll
      // back.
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
}
