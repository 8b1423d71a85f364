/*
 * The base behaviour for message-driven components. It injects dependencies and registers its
 * methods with the global dispatcher. If the object has a DispatcherNodeComponent, it also
 * registers with that node's dispatcher. It then sets up a forwarder for outgoing messages.
 * Initialize runs from both Awake and OnEnable, and the isInitialized flag makes only the first
 * call do work. Cleanup runs only on destroy, so a disabled component stays registered.
 */
using UnityEngine;

namespace Melvezo
{
  public partial class UnityComponent : MonoBehaviour
  {
    //-----------------------------------------------------------------------------
    public bool Dispatch(MessageBase msg, object filter)
    {
      // A null receiver sends without a specific target. DispatchTo passes one explicitly.
      return nodeForwarder.Dispatch(null, msg, filter);
    }

    //-----------------------------------------------------------------------------
    public bool DispatchTo(object receiver, MessageBase msg, object filter)
    {
      return nodeForwarder.Dispatch(receiver, msg, filter);
    }

    //-----------------------------------------------------------------------------
    public bool InnerDispatch(MessageBase msg, object filter)
    {
      // nodeDispatcher stays null when no DispatcherNodeComponent is on this object.
      if (nodeDispatcher == null)
      {
        Debug.LogWarning("UnityComponent.InnerDispatch(): No DispatcherNodeComponent exists: " + transform.GetFullName());
        return false;
      }

      return nodeDispatcher.Dispatch(null, msg, filter);
    }

    //-----------------------------------------------------------------------------
    protected virtual void Awake()
    {
      Initialize();
    }

    //-----------------------------------------------------------------------------
    protected virtual void OnEnable()
    {
      Initialize();
    }

    //-----------------------------------------------------------------------------
    protected virtual void OnDestroy()
    {
      Cleanup();
    }

    //-----------------------------------------------------------------------------
    void Initialize()
    {
      if (isInitialized)
        return;

      GameSystem.Inject(this);

      var node = GetComponent<DispatcherNodeComponent>();
      if (node != null)
        nodeDispatcher = node.Dispatcher;

      if (nodeDispatcher != null)
        nodeDispatcher.RegisterMethods(this, null, true);

      GameSystem.Dispatcher.RegisterMethods(this, null, false);
      nodeForwarder.Setup(this);

      isInitialized = true;
    }

    //-----------------------------------------------------------------------------
    void Cleanup()
    {
      if (!isInitialized)
        return;

      // After GameSystem has been cleaned up, for example on application quit, nothing is
      // unregistered.
      if (GameSystem.IsInitialized)
      {
        GameSystem.Dispatcher.UnregisterMethods(this, null, false);
        if (nodeDispatcher != null)
          nodeDispatcher.UnregisterMethods(this, null, true);
        GameSystem.Uninject(this);
      }

      // Resetting the flag lets a later Initialize register the component again.
      isInitialized = false;
    }
  }
}
