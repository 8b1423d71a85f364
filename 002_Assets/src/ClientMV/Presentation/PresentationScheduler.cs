/// <summary>
///     Control or check the presentation scheduler message process.
/// </summary>
namespace ClientMV.Presentation
{
  using System;
  using System.Collections.Generic;
  using Melvezo;

  /// <summary>
  /// Wraps one main SchedulerContext and any number of named channel SchedulerContexts. Each
  /// channel is added to Handlers when it is created, while the main one is added only through
  /// Register.
  /// </summary>
  public static class Scheduler
  {
    public static void Register()
    {
      Handlers.Add<SchedulerContext>(mainScheduler);
    }

    public static void Unregister()
    {
      Handlers.Remove<SchedulerContext>(mainScheduler);
    }

    /// <summary>
    /// Empties the main scheduler and every list, but calls no Handlers.Remove, and leaves
    /// timeScale as it is.
    /// </summary>
    public static void Clear()
    {
      mainScheduler.Clear();
      removeReservedNames.Clear();
      channelNames.Clear();
      channelSchedulers.Clear();
      remainSchedulers.Clear();
    }


    /// <summary>
    /// channelNames and channelSchedulers are parallel lists, so the same index pairs a name with
    /// its scheduler. A new channel is appended, so with two channels it gets index 2. A name
    /// queued by DestroyChannel stays in both lists until the next Update, and until then this
    /// still returns its old scheduler.
    /// </summary>
    public static IScheduler CreateOrFindChannel(string name)
    {
      var index = channelNames.IndexOf(name);
      if (index == -1)
      {
        var scheduler = new SchedulerContext();
        index = channelNames.Count;
        channelNames.Add(name);
        channelSchedulers.Add(scheduler);
        Handlers.Add<SchedulerContext>(scheduler);
      }
      return channelSchedulers[index];
    }

    /// <summary>
    /// Removal is deferred: the name is queued, and Update later drops it from both lists. An
    /// unknown name returns at once with no effect.
    /// </summary>
    public static void DestroyChannel(string name, bool preserveReserved = false)
    {
      var index = channelNames.IndexOf(name);
      if (index == -1)
      {
        return;
      }

      var scheduler = channelSchedulers[index];
      if (preserveReserved)
      {
        // With preserveReserved, an interrupted channel is resumed and stepped once with zero
        // elapsed time. After NoMoreAdd it moves to remainSchedulers, which keeps updating it
        // until it is empty.
        if (scheduler.IsInterrupted())
        {
          scheduler.EndInterrupt();
          scheduler.Update(0);
        }
        scheduler.NoMoreAdd();
        remainSchedulers.Add(scheduler);
      }
      else
      {
        // Without preserveReserved, the channel leaves Handlers at once, although it still updates
        // until the next Update prunes the lists.
        Handlers.Remove<SchedulerContext>(scheduler);

      }
      removeReservedNames.Add(name);
    }

    public static void Add(IPresentationShot shot)
    {
      mainScheduler.AddShot(shot);
    }

    /// <summary>
    /// Order per tick: the main scheduler runs first, then queued channel names are pruned. The
    /// live channels update next, and the drained schedulers come last.
    /// </summary>
    public static void Update(float deltaSeconds)
    {
      mainScheduler.Update(deltaSeconds);
      foreach (var name in removeReservedNames)
      {
        var index = channelNames.IndexOf(name);
        if (index == -1)
        {
          continue;
        }
        // The same index is removed from both lists, which keeps them paired.
        channelNames.SwitchingRemoveAt(index);
        channelSchedulers.SwitchingRemoveAt(index);
      }
      removeReservedNames.Clear();

      for (var i = 0; i < channelSchedulers.Count; i++)
      {
        channelSchedulers[i].Update(deltaSeconds);
      }

      for (var i = 0; i < remainSchedulers.Count; i++)
      {
        var context = remainSchedulers[i];
        context.Update(deltaSeconds);
        // A drained scheduler that is empty after this update leaves Handlers and the list. --i
        // makes the loop check index i again, since an entry was just removed there.
        if (context.IsEmpty())
        {
          Handlers.Remove<SchedulerContext>(context);
          remainSchedulers.SwitchingRemoveAt(i);
          --i;
        }
      }
    }

    /// <summary>
    ///     Every presentation message not processed.
    /// </summary>
    public static void BeginInterrupt()
    {
      mainScheduler.BeginInterrupt();
    }

    /// <summary>
    ///     Release a message not processed.
    /// </summary>
    public static void EndInterrupt()
    {
      mainScheduler.EndInterrupt();
    }

    /// <summary>
    ///     every presentation message not processed.
    /// </summary>
    public static bool IsInterrupted()
    {
      return mainScheduler.IsInterrupted();
    }

    /// <summary>
    ///     every presentation shot and message played.
    /// </summary>
    public static bool IsEmpty()
    {
      return mainScheduler.IsEmpty();
    }

    /// <summary>
    ///     skip for a moment.
    /// </summary>
    public static void Skip(float seconds)
    {
      // Touches no scheduler directly; the jump is sent as a dispatched message.
      var message = new PresentationTimeJumpMessage();
      message.JumpSeconds = seconds;
      message.Dispatch();
    }

    public static void MultiplySpeed(float scale)
    {
      // The scale compounds: from 1.0, MultiplySpeed(2) sends 2.0, and a later MultiplySpeed(0.5)
      // sends 1.0.
      timeScale *= scale;
      var message = new PresentationChangeTimeScaleMessage();
      message.TimeScale = timeScale;
      message.Dispatch();
    }

    public static void ResetSpeed()
    {
      timeScale = 1.0f;
      var message = new PresentationChangeTimeScaleMessage();
      message.TimeScale = 1.0f;
      message.Dispatch();
    }

    /// <summary>
    ///     Speed for the presentation process
    /// </summary>
    private static float timeScale = 1.0f;

    /// <summary>
    ///     Scheduler for the presentation process
    ///     Controlled by the message handler
    /// </summary>
    private static SchedulerContext mainScheduler = new SchedulerContext();

    /// <summary>
    ///     Named sub scheduler for the presentation
    ///     It has channel name and scheduler
    /// </summary>
    private static List<string> channelNames = new List<string>();
    private static List<SchedulerContext> channelSchedulers = new List<SchedulerContext>();
    private static List<SchedulerContext> remainSchedulers = new List<SchedulerContext>();
    private static List<string> removeReservedNames = new List<string>();
  }
}
