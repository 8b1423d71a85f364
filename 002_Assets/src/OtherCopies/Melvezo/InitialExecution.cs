/*
 * Boots the framework from Awake. It requires a LastExecution on the same object, creates the
 * bootstrap class by name, and runs the bootstrap's setup steps in a fixed order. Objects that
 * implement IFirstAwake are woken by priority before modules start. Lifecycle points are announced
 * by dispatching the nested message types. Each frame it opens the fixed step and update that
 * LastExecution later closes. On quit it runs the bootstrap end hook and tears the systems down.
 */
using System;
using System.Linq;

using UnityEngine;
using Object = UnityEngine.Object;

namespace Melvezo
{
  //-----------------------------------------------------------------------------
  [AddComponentMenu("SUF/InitialExecution")]
  public partial class InitialExecution : MonoBehaviour
  {
    //---------------------------------------------------------------------------
    public class Awaked : MessageBase {}
    public class Started : MessageBase {}
    /// <summary>
    /// Carries the flag Unity passes to OnApplicationPause.
    /// </summary>
    public class Paused : MessageBase { public bool Pause; }
    public class Focused : MessageBase { public bool Focus; }
    public class Quitting : MessageBase {}
    public class EditorQuitting : MessageBase {}

    //-------------------------------------------------------------------------
    // 어셈블리 카탈로그에 기본 타입들을 등록한다.
    public static void AddDefaultAssemblyEntry(AssemblyCatalog catalog)
    {
      catalog.Add<IBootstrap>();                  // 부트스트랩 스크립트
      catalog.Add<IModule>();                     // Dispatch 모듈
      catalog.Add<EntityBase>();                  // 엔티티 시스템을 이용하는 엔티티
      // Types carrying these attributes are collected as well.
      catalog.AddAttribute<DevVariableGroupAttribute>();
      catalog.AddAttribute<RegisterOnLoadAttribute>();

      catalog.Add<ITagSerializeRoutine>();        // 태그 시리얼라이즈 루틴
      catalog.Add<ITagProtocol>();                // 태그 프로토콜
    }

    //-------------------------------------------------------------------------
    void Awake()
    {
      PrintDebugMode();

      // Set before any checks, so it stays true even when a later step aborts startup.
      IsWorking = true;

      awakingTime = TimeEx.RealtimeSinceStartup;

      // Any failure returns early, so no system is initialized and Awaked is never dispatched.
      if (!InitializeExecution())
        return;
      if (!InitializeBootstrap())
        return;
      // The order matters. Bootstrap, system, environment, catalog, serializer and watcher come
      // first, then IFirstAwake objects, and modules come last.
      InitializeSystem();
      InitializeEnvironment();
      InitializeAssemblyCatalog();
      InitializeMessageSerializer();
      InitializeWatcher();

      // Runs after the catalog is parsed, so the FirstAwake handlers see a fully prepared
      // GameSystem.
      InitializeFirstAwake();
      InitializeModule();

      GameSystem.Dispatch(new Awaked());

      // The elapsed time is measured from awakingTime, taken at the start of Awake.
      if (PrintBootTime)
        Debug.LogFormat("InitialExecution.Awake(): {0}, {1:F3}s Elapsed", UnityPlatform.Backend, TimeEx.RealtimeSinceStartup - awakingTime);
    }

    //-------------------------------------------------------------------------
    void Start()
    {
      GameSystem.Dispatch(new Started());
    }

    //-------------------------------------------------------------------------
    void FixedUpdate()
    {
      GameSystem.BeginFixedUpdate();
    }

    //-------------------------------------------------------------------------
    void Update()
    {
      GameSystem.Update();
    }

    //-------------------------------------------------------------------------
    // 주의: Pause는 꺼지기 직전에도 Pause는 1번 콜되고, 다시 켜질 때 또 1번 콜된다.
    void OnApplicationPause(bool pause)
    {
      GameSystem.Dispatch(new Paused { Pause = pause });
    }

    //-------------------------------------------------------------------------
    void OnApplicationFocus(bool focus)
    {
      GameSystem.Dispatch(new Focused { Focus = focus });
    }

    //-------------------------------------------------------------------------
    // 주의: OnApplicationQuit은 윈도우에서 종료버튼을 눌러도 호출되지 않는다.
    void OnApplicationQuit()
    {
      GameSystem.Dispatch(new Quitting());

      // bootstrap is null when startup failed before it was created.
      if (bootstrap != null)
        bootstrap.EndHook();

      // Modules are unregistered before entities and GameSystem are cleaned up.
      GameSystem.UnregisterAllModules();
      EntitySystem.Cleanup(true);
      GameSystem.Cleanup();

      IsWorking = false;
    }

    //-------------------------------------------------------------------------
    // SUF_DEBUG define
    void PrintDebugMode()
    {
      if(FrameworkOption.DebugMode)
        Debug.Log("SUF_DEBUG defined.");
    }

    //-------------------------------------------------------------------------
    bool InitializeExecution()
    {
      // LastExecution supplies the end-of-frame calls that pair with this component's begin calls,
      // so startup is refused without it.
      if (GetComponent<LastExecution>() == null)
      {
        Debug.LogError("InitialExecution.InitializeExecution(): There is No LastExecution");
        return false;
      }
      return true;
    }

    //-------------------------------------------------------------------------
    /// 1. BootstrapName이 있으면 해당 이름으로
    /// 2. 없으면 ProductName 으로 시작하는 클래스로
    bool InitializeBootstrap()
    {
      var bootstrapName = BootstrapName;
      if (bootstrapName.IsNullOrEmpty())
        bootstrapName = UnityEngine.Application.productName.Replace(" ", string.Empty) + "Bootstrap";
      var bootstrapType = UnityAssembly.Script.GetType(bootstrapName);
      if (bootstrapType == null)
      {
        // The error message depends on whether the name was configured or derived from the product
        // name.
        if (BootstrapName.IsNullOrEmpty())
          Debug.LogError("InitialExecution.InitializeBootstrap(): Can't find default bootstrap: " + bootstrapName);
        else
          Debug.LogError("InitialExecution.InitializeBootstrap(): No such Bootstrap class: " + bootstrapName);
        return false;
      }

      // Activator.CreateInstance needs a public parameterless constructor. The as cast yields null
      // when the type does not implement IBootstrap.
      bootstrap = Activator.CreateInstance(bootstrapType) as IBootstrap;
      if (bootstrap == null)
      {
        Debug.LogError("InitialExecution.InitializeBootstrap(): Failed to create: " + bootstrapType.Name);
        return false;
      }

      bootstrap.BeginHook();
      return true;
    }

    //-------------------------------------------------------------------------
    void InitializeSystem()
    {
      bootstrap.InitializeSystem();
      // This behaviour becomes the host that runs GameSystem coroutines.
      GameSystem.CoroutineProcessor = this;
    }

    //-------------------------------------------------------------------------
    void InitializeEnvironment()
    {
      bootstrap.InitializeEnvironment();
    }

    //-------------------------------------------------------------------------
    void InitializeAssemblyCatalog()
    {
      bootstrap.InitializeAssemblyCatalog(GameSystem.AssemblyCatalog);
      // The bootstrap's entries are added first and the defaults after them. Parse then scans the
      // script assembly against the combined catalog.
      AddDefaultAssemblyEntry(GameSystem.AssemblyCatalog);

      GameSystem.AssemblyCatalog.Parse(UnityAssembly.Script);
    }

    //-------------------------------------------------------------------------
    void InitializeMessageSerializer()
    {
      bootstrap.InitializeSerializer(GameSystem.MessageSerializer);
    }

    //-------------------------------------------------------------------------
    void InitializeWatcher()
    {
      bootstrap.InitializeWatcher();
    }

    //-------------------------------------------------------------------------
    // IFirstAwake 인터페이스 구현 객체들을 초기화 우선순위대로 초기화한다.
    void InitializeFirstAwake()
    {
      // Only loaded, active MonoBehaviours are found, so inactive objects never receive
      // FirstAwake.
      var firstAwakes = FindObjectsOfType(typeof(MonoBehaviour))
        .SelectCastable<IFirstAwake>()
        .ToList();

      // Sorts in ascending priority. A main Repository (3000) wakes before a combining one (3001).
      // List.Sort is unstable, so the order among equal priorities is not fixed.
      firstAwakes.Sort((IFirstAwake a, IFirstAwake b) => (a.FirstAwakePriority - b.FirstAwakePriority));

      for (int i = 0; i < firstAwakes.Count; ++i)
        firstAwakes[i].FirstAwake();
    }

    //-------------------------------------------------------------------------
    void InitializeModule()
    {
      bootstrap.InitializeModule();
    }
  }
}
