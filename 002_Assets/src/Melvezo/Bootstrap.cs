using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Melvezo;
using System.Reflection;
using UnityEngine.Scripting;

namespace Melvezo
{
  /// <summary>
  /// 프로젝트에서 상속해서 쓰는 Bootstrap.
  /// <remarks>아무 변경 사항이 없더라도 이 클래스는 건드리지 마시기를 바랍니다. 유니티 버전업하면서 코드를 민감하게 건드리므로....</remarks>
  /// </summary>
  [Preserve]
  public abstract class Bootstrap : IBootstrap
  {
    protected Bootstrap()
    { }

    public virtual void BeginHook()
    { }

    public virtual void EndHook()
    { }

    /// <summary>
    /// 프레임워크를 초기화합니다.
    /// </summary>
    public virtual void InitializeSystem()
    {
      // Platform is initialized before GameSystem.
      Platform.Initialize();
      GameSystem.Initialize();
    }

    /// <summary>
    /// 환경 설정 초기화를 합니다.
    /// </summary>
    public virtual void InitializeEnvironment()
    { }

    /// <summary>
    /// Assembly 캐시를 미리 캐싱합니다.
    /// </summary>
    /// <remarks>SUF가 리플렉션을 상당량 가지고 있으므로 캐싱하여 오버헤드를 줄입니다.</remarks>
    /// <seealso cref="AssemblyCatalog"/>
    public virtual void InitializeAssemblyCatalog(AssemblyCatalog catalog)
    { }

    /// <summary>
    /// Reads GameSystem.AssemblyCatalog, so GameSystem must already be initialized. An override
    /// that skips base leaves the routine types unparsed.
    /// </summary>
    public virtual void InitializeSerializer(MessageSerializer serializer)
    {
      IEnumerable<Type> tagSerializeRoutineEnum = GameSystem.AssemblyCatalog.Find<ITagSerializeRoutine>();
      // Every type the catalog returns for ITagSerializeRoutine is parsed; none is parsed if it
      // returns nothing.
      foreach (Type type in tagSerializeRoutineEnum)
        serializer.Parse(type);
    }

    /// <summary>
    /// 디버그 키워드 및 레이팅 시스템 초기화.
    /// </summary>
    public virtual void InitializeWatcher()
    {
      // Depends on GameSystem.Watcher, so it must run after GameSystem has been initialized.
      GameSystem.Watcher.RegisterDevVariableGroups();
    }

    /// <summary>
    /// 클라이언트가 동작하는데 필요한 모듈을 로드합니다. 비동기 작업중에 로딩이 일어나거나 런타임 온디맨드로 모듈을 로드할 여지를 남깁니다.
    /// </summary>
    public virtual void InitializeModule()
    { }
  }
}
