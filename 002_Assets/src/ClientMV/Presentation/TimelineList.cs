// Sequence seconds of act
namespace ClientMV.Presentation
{
  using System.Collections.Generic;
  using Sirenix.OdinInspector;
  using UnityEngine;

  /// <summary>
  /// Entries stay sorted by ascending seconds. An entry with an equal key goes after the ones
  /// already there, because Add inserts only before a strictly greater key.
  /// </summary>
  public class TimelineList<T> : IEnumerable<KeyValuePair<float, T>>
  {
    // Example: (["1s", 20],["3s",30],...)
    //          (['1s', [1,2,3,4]],['3s',[1,2,3,4]],...)
    private readonly LinkedList<KeyValuePair<float, T>> values = new LinkedList<KeyValuePair<float, T>>();

    public void Clear()
    {
      values.Clear();
    }

    public void Add(float seconds, T value)
    {
      // Linear scan for the first later key. With keys 1 and 3, Add(2, y) lands between them, and
      // Add(3, x) lands after the existing 3.
      for (var node = values.First; node != null; node = node.Next)
      {
        if (node.Value.Key > seconds)
        {
          values.AddBefore(node, new KeyValuePair<float, T>(seconds, value));
          return;
        }
      }

      values.AddLast(new KeyValuePair<float, T>(seconds, value));
    }

    /// <summary>
    /// The node must come from this list, reached through First or Last; LinkedList.Remove throws
    /// InvalidOperationException for a node from another list.
    /// </summary>
    public void Remove(LinkedListNode<KeyValuePair<float, T>> node)
    {
      values.Remove(node);
    }

    public LinkedListNode<KeyValuePair<float, T>> First
    {
      get
      {
        return values.First;
      }
    }

    public LinkedListNode<KeyValuePair<float, T>> Last
    {
      get
      {
        return values.Last;
      }
    }

    public IEnumerator<KeyValuePair<float, T>> GetEnumerator()
    {
      // Yields pairs in ascending time order by walking the nodes directly.
      for (var it = values.First; it != null; it = it.Next)
      {
        yield return it.Value;
      }
    }

    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
    {
      return GetEnumerator();
    }

    /// <summary>
    ///     Status
    /// </summary>
    public int Count
    {
      get
      {
        return values.Count;
      }
    }
  }
}
